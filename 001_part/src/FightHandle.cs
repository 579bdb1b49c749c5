using System;
using System.Collections.Generic;
using System.Linq;
using NordeRen.Scripts.FightHandler;
using UnityEngine;

/// <summary>
/// Runs a fight on the main loop. The server's answer to elite_fight_begin (fight_id, (is_pvp),
/// attackers and defenders {"1".. : hero}, the attackers being the player's side) starts it; it
/// ticks once per FightConfig.TickSecs of game time, and once it is over endCallback gets the
/// result (1: won), the fight id, the damage the player's side dealt, its special skills
/// ("tick:skill id" joined by '|') and the fight.
/// </summary>
public class FightHandle : MonoBehaviour
{
    public static Action<int, int, int, string, FightController> endCallback;

    private FightController _controller;
    private int _fightID;
    private float _elapsed;

    /// <summary>The answer to elite_fight_begin (registered by the start); it ends the sender's wait.</summary>
    public static void OnFightBegin(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop(false);
        if (msg["response_type"].ToInt() == 0)
        {
            StartFight(msg);
        }
    }

    public static FightController StartFight(Dictionary<string, object> msg)
    {
        FightController controller = new FightController();
        controller.IsPvP = msg.ContainsKey("is_pvp") && msg["is_pvp"].ToBool();
        AddHeroes(controller, msg["attackers"].ToMsg(), true);
        AddHeroes(controller, msg["defenders"].ToMsg(), false);
        FightHandle handle = new GameObject("Fight").AddComponent<FightHandle>();
        handle._controller = controller;
        handle._fightID = msg["fight_id"].ToInt();
        Debug.Log("fight " + handle._fightID + ": " + controller.Attackers.Count + " against " + controller.Defenders.Count);
        return controller;
    }

    private static void AddHeroes(FightController controller, Dictionary<string, object> heroes, bool attacker)
    {
        foreach (KeyValuePair<string, object> kv in heroes.OrderBy(kv => kv.Key.ToInt()))
        {
            controller.AddHero(HeroController.FromMsg(kv.Value.ToMsg()), attacker);
        }
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        while (_elapsed >= FightConfig.TickSecs)
        {
            _elapsed -= FightConfig.TickSecs;
            _controller.Tick();
            if (_controller.IsOver)
            {
                End();
                return;
            }
        }
    }

    private void End()
    {
        Destroy(gameObject);
        Debug.Log("fight " + _fightID + " over after " + _controller.LogicTick + " ticks, result " + _controller.Result);
        if (endCallback != null)
        {
            endCallback(_controller.Result, _fightID, _controller.TotalDamage, string.Join("|", _controller.SkillSeries), _controller);
        }
    }
}
