/*
 * Follows the currently selected hero and its unique weapon id. The constructor subscribes to hero
 * changes. Each change stores the actor id, looks up the weapon id and raises HeroChangeEvent with
 * the value from GetUniqueWeapon. DisposeSubscribe ends the subscription.
 */
using System;
using UnityEngine;
using LitJson;

public class UniqueEquipBiz : CatBizBase
{
    private IDisposable subscribe;


    int actorId;
    int uniqueEquipId;
    int herolevel;

    public delegate void UniqueEquipHandler(int _value);
    public event UniqueEquipHandler HeroChangeEvent;

    public UniqueEquipBiz()
    {
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
    }


    public int Herolevel
    {
        get
        {
            // Read live from the hero data each time, using the last actor id received.
            return HeroModule.BizHero.GetBoHero(actorId).level.Value;
        }
    }

    public int UniqueEquiLevel
    {
        get
        {
            return HeroModule.BizHero.GetUniqueWeapon();
        }
    }

    public int ActorId
    {
        get { return actorId; }
    }


    public int UniqueEquipId
    {
        get { return uniqueEquipId; }
    }

    //释放监听
    public void DisposeSubscribe()
    {
        // Calling this twice calls Dispose twice on the same subscription.
        if (subscribe != null)
            subscribe.Dispose();
    }

    void OnCurrentHeroChange(int _actorId)
    {
        actorId = _actorId;
        uniqueEquipId = RefUniqueWeaponConf.HeroGetQueWeaponID(actorId);
        if (HeroChangeEvent != null)
            HeroChangeEvent(UniqueEquiLevel);
    }
}
