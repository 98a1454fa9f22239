/*
 * A trap that spawns a stationed defender hero 4 units toward negative z from itself, announces it
 * once, updates it each frame and kills it when the temple dies.
 */
using UnityEngine;
public class NewUGCTrapHeroTemple : NewUGCTrap
{

    private bool __has_create_hero_icon;

    public NewUGCTrapHeroTemple(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent){

        //产生英雄.
        if (_baseBuildingInfo.stationHeroId != 0) {
            stationHero = new NewUGCStationHero(_baseBuildingInfo.stationHeroId, Position + new Vector3(0,0,-4f));
        }
    }


    /// <summary>
    /// This runs only when the base Update reaches ProcessUpdate, so the hero also pauses while the
    /// temple is in a frost or electromagnetic area.
    /// </summary>
    protected override void ProcessUpdate() {
        base.ProcessUpdate();

        if (stationHero != null) {
            if (!__has_create_hero_icon) {
                MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorDefPlayer, stationHero.ActorData);
                __has_create_hero_icon = true;
            }
            stationHero.Update();
        }
    } 

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
    }

    protected override void OnDeadHandler() {
        base.OnDeadHandler();

        if (stationHero != null) {
            stationHero.Hurt(int.MaxValue);
        }
    }
}
