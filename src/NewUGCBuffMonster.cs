/*
 * Spawns a defender actor that stands idle until it is first hit and then fights. When it dies, it
 * grants the main hero a random buff set taken from the battle's base map info. The constructor
 * creates the actor, registers it with the battle manager and hooks the death and before-hurt
 * callbacks. Update, which the owner calls each frame, keeps the AI in line with __phase.
 */
using UnityEngine;
using System;

public class NewUGCBuffMonster
{
    ActorInfo __actor_info_cache;
    Actor __actor_cache;
    /// <summary>
    /// 0 while untouched, with the model shown and the AI held off; 1 after the first incoming hit,
    /// with the AI on. Nothing sets it back to 0.
    /// </summary>
    int __phase;
    NewUGCBattleManager __battle_manager;
    public ActorInfo ActorData { get { return __actor_info_cache; } }
    public NewUGCBuffMonster(int _actor_id, Vector3 _born_pos, NewUGCDungeonStage _stage, NewUGCBattleManager _battl_manager)
    {
        __actor_info_cache = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actor_id, true, true, 1, ActorMatType.InGame);
        __actor_cache = __actor_info_cache.Actor;
        __actor_info_cache.FighterType = EFighterType.Defencer;
        __actor_cache.ActorData.ActionCallBack_OnDead.Add(DeadCallBack);
        __actor_info_cache.ActionCallBack_BeforeHurt.Add(BeforeHurt);
        __actor_info_cache.Position = _born_pos;                        //出生坐标
        __actor_info_cache.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);     //初始化战斗数据
        __actor_cache.SwitchMatByType(ActorMatType.UGCDefend, __actor_info_cache.Refdata);

        _battl_manager.AddActor(__actor_info_cache, 2, EFighterType.Defencer);

        // The AI starts off, and Update keeps it off until BeforeHurt moves the phase to 1.
        __actor_cache.EnableAIControl(false);

        __battle_manager = _battl_manager;

        __phase = 0;
    }

    public void Update()
    {
        switch (__phase)
        {
            case 0:
                __actor_cache.ShowModel(true, false);
                if (__actor_cache.AI.enabled)
                {
                    __actor_cache.EnableAIControl(false);
                }
                break;
            case 1:
                if (!__actor_cache.AI.enabled)
                {
                    __actor_cache.EnableAIControl(true);
                }
                break;
        }
    }

    void BeforeHurt(AttackInfo _attack_info)
    {
        __phase = 1;
    }

    void DeadCallBack()
    {
        // Random.Range with ints excludes the upper bound, so a randomBuff array of 3 entries
        // yields index 0, 1 or 2.
        var rand_index = UnityEngine.Random.Range(0, __battle_manager.BaseMapInfo.randomBuff.Length);
        var buffInfo = __battle_manager.BaseMapInfo.randomBuff[rand_index];
        var hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // If the main hero is missing or already dead, the buff is not applied and no message is
        // sent.
        if (hero != null && hero.ActorData != null && !hero.ActorData.IsDead())
        {
            for (int i = 0; i < buffInfo.buffIds.Length; i++)
			{
                hero.ActorData.BuffMgr.AddBuff(buffInfo.buffIds[i]);
			}
            MsgSender.SendMsg(SendType.UGCBuffGained, new object[] { buffInfo.iconId, buffInfo.descript});
        }
    }
}
