/*
 * Spawns a defending hero at a fixed station point, registers it with the current stage's battle
 * manager as a group 2 defender, and drives it with a small per-frame state machine. With no live
 * target it walks back to its station, or stands there facing backward, with AI control off, and
 * scans for an enemy within a configured range of the station. Once a target is found, AI control
 * is turned on. If the hero strays farther than the scan range from its station, the target is
 * dropped and the next Update pulls it home. The owner must call Update every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewUGCStationHero
{
    private Actor __actor_cache;
    private ActorInfo __actor_info_cache;
    /// <summary>
    /// Enemy picked by the scan in Update; null means idle, and a dead or dataless target is
    /// treated the same way.
    /// </summary>
    private Actor __attack_target;
    private NewUGCDungeonStage __stage_cache;
    private NewUGCBattleManager __batter_mgr_cache;
    /// <summary>
    /// Home point the hero returns to and stands on; it is also the centre of the enemy scan, not
    /// the hero's current position.
    /// </summary>
    private Vector3 __station_pos;
    /// <summary>
    /// Scan range squared, so it can be compared with SqrMagnitude results without a square root.
    /// </summary>
    private float __check_range_square;
    private int __inst_id;
    
    /// <summary>
    /// Builds the hero from the station hero id stored in the serialized grid data.
    /// </summary>
    public NewUGCStationHero(UGCGridSerilizeData _buildingData, Vector3 _born_pos)
    :this(_buildingData.mStationHeroId,_born_pos)
    {
    }

    /// <summary>
    /// Creates the actor through ActorInfo.CreateActor. Outside unit tests, it then overwrites the
    /// actor's battle stats with the opponent defender form entry that has the same hero id; with
    /// no match, the values from the earlier InitBattleProperties(-1, ...) call stay. The current
    /// stage must be a NewUGCDungeonStage, because its battle manager is cast and used here.
    /// </summary>
    public NewUGCStationHero(int _actor_id, Vector3 _born_pos)
    {
        UGCMapModel _model = PersistentMgr.Instance.GetInterface<UGCMapModel>();

        OppoDefenderForm _form = _model.GetCurOpponentDefenderForm();

        __stage_cache = StageMgr.Instance.Stage as NewUGCDungeonStage;
        __batter_mgr_cache = __stage_cache.BattleMgr as NewUGCBattleManager;

        __inst_id = __stage_cache.GenerateActorInstId();
        __actor_info_cache = ActorInfo.CreateActor(__inst_id, _actor_id, true, true, 1f, ActorMatType.InGame);
        __actor_info_cache.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

        if (!CatGame.IsUnitTest() && _form != null) {
            for (int i = 0; i < _form.mHeroInfoList.Count; i++) {
                if (_form.mHeroInfoList[i].mHeroId == _actor_id) {
                    InitBattleProperties(_form.mHeroInfoList[i]);
                    break;
                }
            }
        }

    // Places the actor on its station facing Vector3.back and shows it before the AI is attached.
    __actor_info_cache.Actor.Position = _born_pos;
    __actor_info_cache.Actor.Direction = Vector3.back;
    __actor_info_cache.Actor.gameObject.SetActive(true);

    // Makes sure the actor has a ControledActorAI and initialises it; Update later switches this
    // AI on and off.
    UGUITool.AddMissingComponent<ControledActorAI>(__actor_info_cache.Actor).InitAICtrl();
        __actor_info_cache.Actor.AI.IsNonecaptain = true;
        __actor_cache = __actor_info_cache.Actor;
        // The configured radius is squared here, so a value of 6 is stored as 36. If the lookup
        // returns 0, no enemy ever passes the strict less-than test in Update.
        __check_range_square = RefGeneral.GetFloatValue("UGCStationHeroScanRange", 0f);
        __check_range_square *= __check_range_square;
        __station_pos = _born_pos;

        // Registers the hero in group 2 as a defender, so actors of other groups treat it as an
        // enemy.
        __batter_mgr_cache.AddActor(__actor_info_cache, 2, EFighterType.Defencer);
    }

    public ActorInfo ActorData {
        get {
            return __actor_info_cache;
        }
    }

    public int InstId {
        get {
            return __inst_id;
        }
    }

    /// <summary>
    /// Hp and MaxHp get the same value, as do SuperArmor and its max, so the hero starts at full
    /// health and armor.
    /// </summary>
    public void InitBattleProperties(OppoDefenderForm.HeroInfo heroInfo) {
        __actor_info_cache.Properties.Hp.Value = __actor_info_cache.Properties.MaxHp.Value = heroInfo.mHpMax;
        __actor_info_cache.Properties.SuperArmor.Value = __actor_info_cache.Properties.MaxSuperArmor.Value = heroInfo.mSarmMax;
        __actor_info_cache.Properties.Get(ActorPropertyType.PhysAtk).Value = heroInfo.mPhyAtk;
        __actor_info_cache.Properties.Get(ActorPropertyType.MagicAtk).Value = heroInfo.mMagAtk;
        __actor_info_cache.Properties.Get(ActorPropertyType.PhysDef).Value = heroInfo.mPhyDef;
        __actor_info_cache.Properties.Get(ActorPropertyType.MagicDef).Value = heroInfo.mMagDef;
        __actor_info_cache.Properties.Get(ActorPropertyType.Crit).Value = heroInfo.mCrit;
        __actor_info_cache.Properties.Get(ActorPropertyType.CritDmg).Value = heroInfo.mCritDmg;
        __actor_info_cache.Properties.Get(ActorPropertyType.PhysDefIgnore).Value = heroInfo.mPhyDefIgnore;
        __actor_info_cache.Properties.Get(ActorPropertyType.MagicDefIgnore).Value = heroInfo.mMagDefIgnore;
        __actor_info_cache.Properties.Get(ActorPropertyType.AtkSpeedBounus).Value = heroInfo.mAtkSpdBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.MovementSpeedBounus).Value = heroInfo.mMvSpdBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.CoolDown).Value = heroInfo.mCoolDown;
        __actor_info_cache.Properties.Get(ActorPropertyType.NormalAtkDmgBounus).Value = heroInfo.mNAtkDmgBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.SkillDmgBounus).Value = heroInfo.mSkDmgBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.PhysDmgBounus).Value = heroInfo.mPhyDmgBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.MagicDmgBounus).Value = heroInfo.mMagDmgBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.SuperArmorDmgBounus).Value = heroInfo.mSarmDmgBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.TeamSkillEnergeBounus).Value = heroInfo.mTeamSkengBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.NormalAtkLeech).Value = heroInfo.mNAtkLeech;
        __actor_info_cache.Properties.Get(ActorPropertyType.CureBounus).Value = heroInfo.mCureBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.CureFix).Value = heroInfo.mCureFix;
        __actor_info_cache.Properties.Get(ActorPropertyType.CritResist).Value = heroInfo.mCritRes;
        __actor_info_cache.Properties.Get(ActorPropertyType.CritDmgResist).Value = heroInfo.mCritDmgRes;
        __actor_info_cache.Properties.Get(ActorPropertyType.HPRegen).Value = heroInfo.mHpRegen;
        __actor_info_cache.Properties.Get(ActorPropertyType.DmgRefelect).Value = heroInfo.mDmgRfl;
        __actor_info_cache.Properties.Get(ActorPropertyType.NormalAtkDmgReduction).Value = heroInfo.mNAtkDmgRdu;
        __actor_info_cache.Properties.Get(ActorPropertyType.SkillDmgReduction).Value = heroInfo.mSkDmgRdu;
        __actor_info_cache.Properties.Get(ActorPropertyType.PhysDmgReduction).Value = heroInfo.mPhyDmgRdu;
        __actor_info_cache.Properties.Get(ActorPropertyType.MagicDmgReduction).Value = heroInfo.mMagDmgRdu;
        __actor_info_cache.Properties.Get(ActorPropertyType.SuperArmorDmgReduction).Value = heroInfo.mSarmDmgRdu;
        __actor_info_cache.Properties.Get(ActorPropertyType.AngerBounus).Value = heroInfo.mAngerBonus;
        __actor_info_cache.Properties.Get(ActorPropertyType.PoisonReduce).Value = heroInfo.mPoisonRes;
        __actor_info_cache.Properties.Get(ActorPropertyType.BurnReduce).Value = heroInfo.mBurnRes;
        __actor_info_cache.Properties.Get(ActorPropertyType.BleedReduce).Value = heroInfo.mBleedRes;
        __actor_info_cache.Properties.Get(ActorPropertyType.PlagueReduce).Value = heroInfo.mPlagueRes;
    }



    public void Update()
    {
        // Nothing runs once the hero is gone or dead, so a dead hero stays where it fell.
        if (__actor_cache == null || __actor_info_cache == null || __actor_info_cache.IsDead()) {
            return;
        }

        // Idle branch: taken when there is no target or the target died since the last frame.
        if (__attack_target == null || __attack_target.ActorData == null || __attack_target.ActorData.IsDead()) {
            float _dis = Vector3.SqrMagnitude(__station_pos - __actor_cache.Position);
            // Being within one body radius of the station counts as home; for example, a radius of
            // 0.5 allows a squared distance up to 0.25.
            if (_dis > __actor_cache.GetRadius() * __actor_cache.GetRadius()) {
                //need move back.
                __actor_cache.PushAct(ActionCmd.TrackingPosition(__station_pos));
                __actor_cache.UsePathFinding = true;
            }
            else {
                //set to stand mode
                __actor_cache.PushAct(ActionCmd.Stand());
                __actor_cache.FaceDirection(Vector3.back);
                // Snaps the actor exactly onto the station so small drift does not build up over
                // frames.
                __actor_info_cache.Actor.Position = __station_pos;
                __actor_cache.UsePathFinding = false;
            }

            __attack_target = null;
            // AI is turned off while idle so it does not chase enemies on its own, and path
            // finding is turned back on for the next walk home.
            if (__actor_cache.AI.enabled) {
                __actor_cache.EnableAIControl(false);
                __actor_cache.UsePathFinding = true;
            }

            // Takes the first enemy, walking the list from the end, whose squared distance to the
            // station is strictly below the scan range. The branch returns right after, so the new
            // target is only acted on next frame.
            List<ActorInfo> _can_attack_list = __batter_mgr_cache.GetOtherGroupActorList(__actor_info_cache.GroupID, false);
            for (int i = _can_attack_list.Count - 1; i >= 0; i--) {
                _dis = Vector3.SqrMagnitude(_can_attack_list[i].Position - __station_pos);
                if (_dis < __check_range_square) {
                    __attack_target = _can_attack_list[i].Actor;
                    break;
                }
            }

            return;
        }

        // With a live target, control goes to the AI; __attack_target itself is not handed to the
        // AI here.
        if (!__actor_cache.AI.enabled) {
            __actor_cache.EnableAIControl(true);
        }


        // Leash check: past the scan range from the station, the target is cleared, so the idle
        // branch walks the hero back next frame.
        float _dis2 = Vector3.SqrMagnitude(__station_pos - __actor_cache.Position);
        if (_dis2 > __check_range_square) {
            //自动找目标.
            __attack_target = null;
            return;
        }

    }

    /// <summary>
    /// A hero with no actor info counts as dead.
    /// </summary>
    public bool IsDead() {
        return __actor_info_cache == null || __actor_info_cache.IsDead();
    }


    /// <summary>
    /// Damage to a dead hero is ignored; the hero temple passes int.MaxValue here to kill its hero.
    /// </summary>
    public void Hurt(int _damge) {
        if (__actor_info_cache != null && !__actor_info_cache.IsDead()) {
            __actor_info_cache.HurtBySelf(_damge);
        }
    }
}
