/*
 * A trap that summons monsters instead of attacking. Every __interval seconds it builds a monster
 * from the configured monster card at its own position on the middle lane. It then adds the
 * monster to the battle manager's attacker or defender lane list, matching its own fight type.
 */
using UnityEngine;

public class NewUGCTrapBarrack : NewUGCTrap
{
    private int m_SummonActorID;
    public NewUGCTrapBarrack(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent)
    {
        m_SummonActorID = _baseBuildingInfo.stationHeroId;
        // A zero id is logged here and later makes ProcessUpdate do nothing.
        if (m_SummonActorID == 0)
        {
            CatDebugger.LogError("(m_SummonActorID == 0) => 召唤塔配置的卡牌id有错.");
        }
        // Starting the timer now delays the first summon by one full interval.
        __began_time = Time.time;
    }
    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        if (m_SummonActorID == 0)
        {
            return;
        }
        if (Time.time - __began_time > __interval)
        {
            __began_time = Time.time;
            RefMosterCard _card_data = RefMosterCard.GetRefData(m_SummonActorID);
            NewUGCMonster _monster = new NewUGCMonster(UGCWayType.Middle, _card_data, FightType, Position, __stage,__battle_manager);
            if (FightType == EFighterType.Attacker) {
                __battle_manager.attackWayMonsterDict[UGCWayType.Middle].Add(_monster);
            }
            else
            {
                __battle_manager.defendWayMonsterDict[UGCWayType.Middle].Add(_monster);
            }
        }
    }

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
    }

    protected override void OnDeadHandler() {
        base.OnDeadHandler();
    }
}
