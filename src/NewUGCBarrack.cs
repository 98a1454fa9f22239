/*
 * A defending barrack that owns a station hero, traps and turrets, and updates them from its own
 * Update. The first time a station hero is present, it announces it once. When the barrack dies,
 * it kills every owned unit with a maximal hit and disables its collider and a child object. It
 * then removes itself from the parent defend headquarters' Barracks queue. Depending on whether
 * barracks remain, it may lengthen the monster round time and switches the music track.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewUGCBarrack : NewUGCBuilding
{
    private List<NewUGCBuilding> __traps = new List<NewUGCBuilding>();
    public List<NewUGCBuilding> Traps
    {
        get { return __traps; }
    }
    private List<NewUGCBuilding> __turrents = new List<NewUGCBuilding>();
    public List<NewUGCBuilding> Turrents
    {
        get { return __turrents; }
    }
    public NewUGCStationHero stationHero;
    /// <summary>
    /// Guards the hero-created message so it is sent only once, even though Update runs every
    /// frame.
    /// </summary>
    private bool __has_create_hero_icon;
    public NewUGCBarrack(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
        : base(_baseBuildingInfo, _group)
    {
        parent = _parent as NewUGCDefendHq;
        // MaxMp becomes half of MaxHp by integer division (1001 gives 500), and Hp starts full.
        actorInfoCache.Properties.Set(ActorPropertyType.MaxMp, actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value / 2, 0, 0);
        actorInfoCache.Properties.Set(ActorPropertyType.Hp, actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value, 0, 0);
    }

    public override void Update()
    {
        base.Update();
        if (stationHero != null)
        {
            if (!__has_create_hero_icon)
            {
                MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorDefPlayer, stationHero.ActorData);
                __has_create_hero_icon = true;
            }

            stationHero.Update();
        }
        // Iterating from the end keeps indices valid if an entry is removed from its list during
        // the loop.
        for (int i = __traps.Count - 1; i >= 0; --i)
        {
            __traps[i].Update();
        }
        for (int i = __turrents.Count - 1; i >= 0; --i)
        {
            __turrents[i].Update();
        }
    }

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
        actorCache.Animator.Play("Hurt_2");
    }

    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();
        for (int i = __traps.Count - 1; i >= 0; --i)
        {
            // Hurting with int.MaxValue is used to destroy each owned trap, turret and the hero
            // along with the barrack.
            __traps[i].Hurt(int.MaxValue);
        }
        for (int i = __turrents.Count - 1; i >= 0; --i)
        {
            __turrents[i].Hurt(int.MaxValue);
        }
        if (stationHero != null)
        {
            stationHero.Hurt(int.MaxValue);
        }
        actorCache.GetComponent<CapsuleCollider>().enabled = false;
        actorCache.transform.FindChild("NewEmpty").gameObject.SetActive(false);

        Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Heikuang", 1, true, true);

        (parent as NewUGCDefendHq).Barracks.Dequeue();

        // A non-empty queue means other barracks remain and round time moves to the second
        // setting. After the last barrack it moves to the third. Each change applies only if the
        // new value is larger than the previous stage's.
        if ((parent as NewUGCDefendHq).Barracks.Count > 0)
        {
            if (__battle_manager.UgcConfigs.roundPerSecond_2 > __battle_manager.UgcConfigs.roundPerSecond_1)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200, 1);
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_2);
            }

            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_3t@@tower@@1", true, -1f);

        }
        else
        {
            if (__battle_manager.UgcConfigs.roundPerSecond_3 > __battle_manager.UgcConfigs.roundPerSecond_2)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RoundsTips"), 200, 1);
                __battle_manager.MonsterCardManager.SetRoundTime(__battle_manager.UgcConfigs.roundPerSecond_3);
            }

            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_3t@@tower@@2", true, -1f);
        }
    }
}
