/*
 * Selects which calculation yields a damage, heal or bonus value.
 */
namespace NordeRen.Scripts.FightHandler
{
    public enum ValueCalculate
    {
        None,
        CalDamage,
        CaoCaoSkill,
        PhysicalAttackDamage,
        SpecialAttackDamage,
        GuanYuAttackDamage,
        BeheadDamage,
        SlayAttackDamage,
        BossDamage2,
        PhysicalHeal,
        PowerBonus,
        LevelHeal,
        DoctorHeal,
        SrcHpHeal,
        HealByCalDamage,
        /// <summary>
        /// Highest member, numbered 15, since values run unbroken from 0.
        /// </summary>
        MaxHpDamage
    }
}
