using System;

namespace NordeRen.Scripts.FightHandler
{
    /// <summary>A hero's movement: walks it towards a target, one step of MoveSpeed per logic tick, until the target is in its attack range.</summary>
    public class Behavior
    {
        private readonly HeroController _hero;
        private HeroController _moveTarget;

        public Behavior(HeroController hero)
        {
            _hero = hero;
        }

        public void MoveTo(HeroController target)
        {
            _moveTarget = target;
        }

        public void StopMove()
        {
            _moveTarget = null;
        }

        public void Tick()
        {
            if (_moveTarget == null) return;
            float dis = _moveTarget.GamePos - _hero.GamePos;
            float step = Math.Min(_hero.MoveSpeed, Math.Abs(dis) - _hero.AttackRange);
            if (step > 0) _hero.GamePos += Math.Sign(dis) * step;
        }
    }
}
