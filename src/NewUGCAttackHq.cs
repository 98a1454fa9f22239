/*
 * The attacking side's headquarters periodically heals the main hero while the hero stands near
 * the attack strong hold. The heal is a percentage of max HP and plays a restore effect. Until the
 * guide is finished, it sets its five damage-reduction properties to 10000. Each time it is hurt,
 * it copies its current HP into a shared battle-manager value.
 */
using UnityEngine;

public class NewUGCAttackHq : NewUGCHq
{
    private float m_RecoverStartTime;
    private float m_RecoverRange;

    public NewUGCAttackHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group)
        : base(_baseBuildingInfo, _group)
    { 
        m_RecoverStartTime = Time.time;
        // The range is stored squared so it can be compared with SqrMagnitude without a square
        // root; a check range of 5 gives 25.
        m_RecoverRange = __battle_manager.UgcConfigs.springRecoverChkRange * __battle_manager.UgcConfigs.springRecoverChkRange;

        UGCMapModel __ugc_mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

        if(!__ugc_mapModel.IsGuideFinished)
        {
            actorInfoCache.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 10000f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.PhysDmgReduction, 10000f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.MagicDmgReduction, 10000f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.SkillDmgReduction, 10000f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 10000f, 0, 0);
        }
    }

    public override void Update()
    {
        base.Update();
        // The timer resets only when the hero has data and is alive. Otherwise this check repeats
        // every frame once the interval has passed.
        if (Time.time - m_RecoverStartTime > __battle_manager.UgcConfigs.springRecoverInterval)
        {
            var heroPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (heroPlayer.ActorData != null && !heroPlayer.ActorData.IsDead())
            {
                int hp = heroPlayer.ActorData.Properties.Get(ActorPropertyType.Hp).Value;
                int maxhp = heroPlayer.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;
                if (hp < maxhp)
                {
                    float dis = Vector3.SqrMagnitude(heroPlayer.Position - __battle_manager.attackStrongHold);
                    if (dis < m_RecoverRange)
                    {
                        // The heal is max HP times the configured fraction, truncated; 1000 max HP
                        // at 0.1 heals 100.
                        heroPlayer.ActorData.HealBySelf((int)(maxhp * __battle_manager.UgcConfigs.springRecoverPercnet));
                        Singleton<SFXPlay>.Instance.Play(heroPlayer.gameObject, "E_UGC_Restore_01", 1, true, false);
                    }
                }
                // The reset happens even at full HP or out of range, so the next heal always waits
                // a full interval.
                m_RecoverStartTime = Time.time;
            }
        }
    }

    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
        // Runs after the base handling so the value copied is the HP left after this hit.
        __battle_manager.attackHeadsquartsHpPerMaxHp.Value = actorInfoCache.Properties.Hp.Value;
    }
}
