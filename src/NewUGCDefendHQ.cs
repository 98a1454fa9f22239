/*
 * Defend headquarters that, on top of its own building logic, drives the defending side in stages.
 * While barrack buildings remain queued, only the front one updates. Once the queue is empty, the
 * station hero, the traps and the turrets update each frame. The properties hand out the live
 * collections, not copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewUGCDefendHq : NewUGCHq
{
    public NewUGCStationHero stationHero;
    Queue<NewUGCBuilding> __barracks = new Queue<NewUGCBuilding>();     //小兵
    List<NewUGCBuilding> __traps = new List<NewUGCBuilding>();       //陷阱
    List<NewUGCBuilding> __turrents = new List<NewUGCBuilding>();      //箭塔

    bool __has_create_hero_icon = false;

    //大本营构造函数
    public NewUGCDefendHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group) : base(_baseBuildingInfo, _group)
    {
        UGCMapModel mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // Runs after the base constructor, so these fixed HP values for guide steps 0 and 1
        // replace whatever the base setup computed; later steps keep the base values.
        if (mapModel.CurrentGuideStep == 0)
        {
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 2000);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 2000);
        }
        else if (mapModel.CurrentGuideStep == 1)
        {
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 3000);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 3000);
        }
    }

    public Queue<NewUGCBuilding> Barracks
    {
        get
        {
            return __barracks;
        }
    }
    public List<NewUGCBuilding> Turrents
    {
        get
        {
            return __turrents;
        }
    }
    public List<NewUGCBuilding> Traps
    {
        get
        {
            return __traps;
        }
    }

    public override void Update()
    {
        base.Update();
        if (__barracks.Count > 0)
        {
            // Peek does not dequeue, and nothing in this class removes barracks, so the same front
            // barrack updates every frame until it leaves the queue.
            __barracks.Peek().Update();
        }
        else
        {
            if (stationHero != null)
            {
                // The UGCActorCreated message for the hero icon is sent once, on the first frame
                // the hero updates.
                if (!__has_create_hero_icon)
                {
                    MsgSender.SendMsg(SendType.UGCActorCreated, new object[] { UGCActorType.UGCActorDefPlayer, stationHero.ActorData });
                    __has_create_hero_icon = true;
                }
                stationHero.Update();
            }
            for (int i = __traps.Count - 1; i >= 0; i--)
            {
                __traps[i].Update();
            }
            for (int i = __turrents.Count - 1; i >= 0; i--)
            {
                __turrents[i].Update();
            }
        }
    }

    /// <summary>
    /// Both handlers only defer to NewUGCHq.
    /// </summary>
    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();
    }

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
    }
}
