/*
 * Holds an actor's combat stats as a fixed table of 60 reactive integer slots indexed by
 * ActorPropertyType, plus six resist flags. After construction, one of two init methods fills the
 * table. AsyncPvpActorInitProperties uses server-sent PVP fight data. InitProperties uses the hero
 * stat dictionary, or monster reference data scaled by dungeon multipliers. Both then hook the
 * super armor slot to recovery calls on the actor and copy every slot into OrigonProperties, and
 * the typed accessors below all wrap Get, so the enum value is the only link between a stat name
 * and its slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
public class ActorPropertiesInfo
{
    /// <summary>
    /// Actor whose Refdata supplies base stats and resist flags and whose Actor receives the super
    /// armor recovery calls; set once by the constructor.
    /// </summary>
    protected ActorInfo parent = null;
    /// <summary>
    /// Copy of every slot's value taken near the end of initialisation; stays null until an init
    /// method reaches the snapshot step.
    /// </summary>
    private int[] origon_properties = null;

    /// <summary>
    /// One slot per ActorPropertyType value, indexed by casting the enum to int; the array is sized
    /// once to 60, so an enum value of 60 or more makes Get, Set and Add throw
    /// IndexOutOfRangeException.
    /// </summary>
    protected ActorReactiveProperty[] properties;

    /// <summary>
    /// Resist flags in fixed order: 0 stagger, 1 knock back, 2 knock down, 3 knock fly, 4 knock
    /// juggled, 5 black hole; the named resist properties near the end of the class read and write
    /// these same indices.
    /// </summary>
    protected bool[] propertiesBool = new bool[6];

	/// <summary>
	/// Stat dictionary for player actors only; it stays null for every other actor type, and
	/// InitProperties uses that null to choose the reference-data path.
	/// </summary>
	private Dictionary<ActorPropertyType,float> heroProperties;
    /// <summary>
    /// Creates all 60 slots up front so Get never returns null, then loads the hero dictionary for
    /// players, taking the UGC source when the current dungeon is in UGC mode.
    /// </summary>
    public ActorPropertiesInfo(ActorInfo _parent) {
        parent = _parent;
        properties = new ActorReactiveProperty[60];
        for( int i = 0; i < properties.Length; i++ ) {
            properties[i] = new ActorReactiveProperty( 0 ,0 );
        }
        if (_parent.Refdata.ActorType == EActorType.Player)
		{
			if (Singleton <DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
			{
				heroProperties = HeroModule.BizHero.GetUGCPropertyDict(_parent.Refdata.Id);
			}
			else
			{
				heroProperties = HeroModule.BizHero.GetPropertyDict(_parent.Refdata.Id);
			}
        }
    }

    /// <summary>
    /// Exposes the snapshot array itself, not a copy, so writes through it change the stored
    /// baseline.
    /// </summary>
    public int[] OrigonProperties {
        get { return origon_properties; }
        private set { origon_properties = value; }
    }

    /// <summary>
    /// Returns the live slot array, so callers share the same slots that Get and the accessors
    /// read.
    /// </summary>
    public ActorReactiveProperty[] Properties {
        get { return properties; }
    }

    /// <summary>
    /// Fills the slots from the PVP fight data entry whose hero id equals this actor's Refdata id.
    /// With no match the stats keep their earlier values (zero after construction), yet the
    /// subscription and snapshot still run; if several entries match, each is applied in turn and
    /// the last wins.
    /// </summary>
    public void AsyncPvpActorInitProperties(int _hp = -1, int _maxHp = -1, int _superArmor = -1, int _maxSuperArmor = -1)
    {
        IAsyncBattleHeroData heroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        List<ArenaHeroFightData> heroFightDatas = heroData.GetPVPFightDataList();
     
     
        for (int i = 0; i < heroFightDatas.Count; i++)
        {
            
            if (parent.Refdata.Id == heroFightDatas[i]._hero_id)
            {
				CatDebugger.Log("英雄ID"+ heroFightDatas[i]._hero_id);
                ArenaHeroFightData heroFightData = heroFightDatas[i];
                // A non-positive max HP from the server is only logged; it is still written below,
                // so the actor can start at zero HP.
                if (heroFightData._hp_max <= 0)
                    CatDebugger.LogError("服务端下发血量小于等于0" + heroFightDatas[i]._hero_id);
                Set(ActorPropertyType.MaxHp, heroFightDatas[i]._hp_max);    
                // Hp starts full, with its Max set to the same server max HP.
                Set(ActorPropertyType.Hp, heroFightDatas[i]._hp_max, heroFightDatas[i]._hp_max);    
                Set(ActorPropertyType.Crit, heroFightDatas[i]._crit);     
                Set(ActorPropertyType.CritResist, heroFightDatas[i]._crit_dmg_res);
                Set(ActorPropertyType.CritDmg, heroFightDatas[i]._crit_dmG);
                Set(ActorPropertyType.SuperArmor, heroFightDatas[i]._sarm_max, heroFightDatas[i]._sarm_max);
                Set(ActorPropertyType.MaxSuperArmor, heroFightDatas[i]._sarm_max);
                Set(ActorPropertyType.PhysAtk, heroFightDatas[i]._phy_atk);
                Set(ActorPropertyType.MagicAtk, heroFightDatas[i]._mag_atk);
                Set(ActorPropertyType.PhysDef, heroFightDatas[i]._phy_def);
                Set(ActorPropertyType.MagicDef, heroFightDatas[i]._mag_def);
                Set(ActorPropertyType.Intelligence, heroFightDatas[i]._int);
                Set(ActorPropertyType.Constitution, heroFightDatas[i]._con);
                Set(ActorPropertyType.Strength, heroFightDatas[i]._str);
                Set(ActorPropertyType.Dexterity, heroFightDatas[i]._dex);
                Set(ActorPropertyType.PhysDefIgnore, heroFightDatas[i]._phy_def_ignore);
                Set(ActorPropertyType.MagicDefIgnore, heroFightDatas[i]._mag_def_ignore);
                // The bonus, reduction, leech and regen stats pass int.MaxValue and int.MinValue
                // as Max and Min, the widest bounds an int allows.
                Set(ActorPropertyType.AtkSpeedBounus, heroFightDatas[i]._atk_spd_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MovementSpeedBounus, heroFightDatas[i]._mv_spd_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CoolDown, heroFightDatas[i]._cool_down, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.NormalAtkDmgBounus, heroFightDatas[i]._natk_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SkillDmgBounus, heroFightDatas[i]._sk_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.PhysDmgBounus, heroFightDatas[i]._phy_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MagicDmgBounus, heroFightDatas[i]._mag_dmg_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgBounus, heroFightDatas[i]._sarm_dmg_bonuS, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.TeamSkillEnergeBounus, heroFightDatas[i]._team_sk_eng_bonus, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.NormalAtkLeech, heroFightDatas[i]._natk_leech, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SkillLeech, heroFightDatas[i]._sk_leech, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CritDmgResist, heroFightDatas[i]._crit_dmg_res, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.HPRegen, heroFightDatas[i]._hp_regen, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.CureBounus, heroFightDatas[i]._cure_bonus, int.MaxValue, int.MinValue);    
                Set(ActorPropertyType.DmgRefelect, heroFightDatas[i]._dmg_rfl, int.MaxValue, int.MinValue);   
                Set(ActorPropertyType.NormalAtkDmgReduction, heroFightDatas[i]._natk_dmg_rdu, int.MaxValue, int.MinValue);   
                Set(ActorPropertyType.SkillDmgReduction, heroFightDatas[i]._sk_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.PhysDmgReduction, heroFightDatas[i]._phy_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MagicDmgReduction, heroFightDatas[i]._mag_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.SuperArmorDmgReduction, heroFightDatas[i]._sarm_dmg_rdu, int.MaxValue, int.MinValue);
                Set(ActorPropertyType.MonstetLevel, heroFightDatas[i]._level);  
                // Resist flags come from the actor's reference data, not from the fight data.
                propertiesBool[0] = parent.Refdata.StaggerResist;
                propertiesBool[1] = parent.Refdata.KnockBackResist;
                propertiesBool[2] = parent.Refdata.KnockDownResist;
                propertiesBool[3] = parent.Refdata.KnockFlyResist;
                propertiesBool[4] = parent.Refdata.KnockJuggledResist;
                propertiesBool[5] = parent.Refdata.BlackHoleResist;

                // In async battles HP is scaled by the PVPADDHP config factor after the server
                // values are written, and the cast truncates: max HP 1001 with factor 1.5 gives
                // 1501.5, stored as 1501. This runs before the snapshot, so here OrigonProperties
                // holds the scaled HP.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
                {
                    Set(ActorPropertyType.MaxHp, (int)(MaxHp.Value * RefGeneral.GetFloatValue("PVPADDHP", 0)));
                    Set(ActorPropertyType.Hp, (int)(Hp.Value * RefGeneral.GetFloatValue("PVPADDHP", 0)));
                }

            }
        }

        SuperArmor = Get(ActorPropertyType.SuperArmor);
        // Reacts to each super armor change. The clamp only changes the local copy, so a value of
        // -50 is treated as empty while the slot itself keeps -50. When empty, the message goes
        // out and full recovery is requested; in this method the step recovery then runs as well.
        // The subscription is not stored, so every call adds one more handler.
        Get(ActorPropertyType.SuperArmor).Subscribe(superArmor => {
            superArmor = Mathf.Clamp(superArmor, 0, MaxSuperArmor.Value);
            if (superArmor < MaxSuperArmor.Value)
            {
                if (superArmor == 0)
                {
                    MsgSender.SendMsg(SendType.ActorSuperArmorEmpty, parent);

                    parent.Actor.RecoverSuperArmor();
                }

                parent.Actor.RecoverSuperArmorStep();
            }
        });

        if (parent == null)
        {
            CatDebugger.Log("parent == null");
            return;
        }
        // Without a BuffMgr the method returns before the snapshot, so OrigonProperties keeps its
        // earlier contents or stays null.
        if (parent.BuffMgr == null)
        {
            CatDebugger.Log("parent.BuffMgr == null");
            return;
        }

        // The snapshot array is made once and reused by later calls, which overwrite every entry.
        if (origon_properties == null)
        {
            origon_properties = new int[properties.Length];
        }

        for (int i = 0; i < properties.Length; i++)
        {
            origon_properties[i] = properties[i].Value;
        }
    }


    /// <summary>
    /// Fills the slots from the hero dictionary for player actors, or from Refdata with dungeon
    /// multipliers for all others. It then wires super armor and snapshots, and after the snapshot
    /// applies async-battle HP scaling or trial additions. A -1 argument means use the data value.
    /// </summary>
    public void InitProperties(
        int _hp = -1, 
        int _maxHp = -1, 
        int _superArmor = -1, 
        int _maxSuperArmor = -1) {
        // Starts from Refdata's max HP; both branches replace it before it is used.
        int MaxHpValue = parent.Refdata.MaxHP;

		if (heroProperties != null)
		{
			// Every key read from heroProperties must be present, since the Dictionary indexer
			// throws KeyNotFoundException otherwise; Set then truncates each float toward zero, so
			// 12.9 becomes 12.
			MaxHpValue = (int)heroProperties[ActorPropertyType.MaxHp];
			Set(ActorPropertyType.MaxHp, _maxHp == -1 ? MaxHpValue: _maxHp);
			// Hp starts equal to max HP, whether that came from the dictionary or from _maxHp, and
			// uses it as its Max.
			Set(ActorPropertyType.Hp, Get(ActorPropertyType.MaxHp).Value, Get(ActorPropertyType.MaxHp).Value);
			Set(ActorPropertyType.Crit, heroProperties[ActorPropertyType.Crit]);
			Set(ActorPropertyType.CritResist, heroProperties[ActorPropertyType.CritDmgResist]);
			Set(ActorPropertyType.CritDmg, heroProperties[ActorPropertyType.CritDmg]);
			Set(ActorPropertyType.MaxSuperArmor, _maxSuperArmor == -1 ? (int)heroProperties[ActorPropertyType.MaxSuperArmor] : _maxSuperArmor);
			Set(ActorPropertyType.SuperArmor, _superArmor == -1 ? (int)heroProperties[ActorPropertyType.MaxSuperArmor] : _superArmor, _maxSuperArmor);
			Set(ActorPropertyType.PhysAtk, heroProperties[ActorPropertyType.PhysAtk]);
			Set(ActorPropertyType.MagicAtk, heroProperties[ActorPropertyType.MagicAtk]);
			Set(ActorPropertyType.PhysDef, heroProperties[ActorPropertyType.PhysDef]);
			Set(ActorPropertyType.MagicDef, heroProperties[ActorPropertyType.MagicDef]);
			Set(ActorPropertyType.Strength, heroProperties[ActorPropertyType.Strength]);
			Set(ActorPropertyType.Dexterity, heroProperties[ActorPropertyType.Dexterity]);
			Set(ActorPropertyType.Intelligence, heroProperties[ActorPropertyType.Intelligence]);
			Set(ActorPropertyType.Constitution, heroProperties[ActorPropertyType.Constitution]);
			Set(ActorPropertyType.PhysDefIgnore, heroProperties[ActorPropertyType.PhysDefIgnore]);
			Set(ActorPropertyType.MagicDefIgnore, heroProperties[ActorPropertyType.MagicDefIgnore]);
			// From here most stats are written with Max 0 and Min int.MinValue, unlike the PVP
			// path, which uses int.MaxValue as Max.
			Set(ActorPropertyType.AtkSpeedBounus, heroProperties[ActorPropertyType.AtkSpeedBounus],0,int.MinValue);
			Set(ActorPropertyType.MovementSpeedBounus, heroProperties[ActorPropertyType.MovementSpeedBounus], 0,int.MinValue);
			Set(ActorPropertyType.CoolDown, heroProperties[ActorPropertyType.CoolDown], 0,int.MinValue);
			Set(ActorPropertyType.NormalAtkDmgBounus, heroProperties[ActorPropertyType.NormalAtkDmgBounus], 0,int.MinValue);
			Set(ActorPropertyType.SkillDmgBounus, heroProperties[ActorPropertyType.SkillDmgBounus], 0,int.MinValue);        
			Set(ActorPropertyType.PhysDmgBounus, heroProperties[ActorPropertyType.PhysDmgBounus], 0,int.MinValue);
			Set(ActorPropertyType.MagicDmgBounus, heroProperties[ActorPropertyType.MagicDmgBounus], 0,int.MinValue);
			Set(ActorPropertyType.SuperArmorDmgBounus, heroProperties[ActorPropertyType.SuperArmorDmgBounus], 0,int.MinValue);
			Set(ActorPropertyType.TeamSkillEnergeBounus, heroProperties[ActorPropertyType.TeamSkillEnergeBounus], 0,int.MinValue);
			Set(ActorPropertyType.NormalAtkLeech, heroProperties[ActorPropertyType.NormalAtkLeech], 0,int.MinValue);
			Set(ActorPropertyType.SkillLeech, heroProperties[ActorPropertyType.SkillLeech], 0,int.MinValue);
			Set(ActorPropertyType.CritDmgResist, heroProperties[ActorPropertyType.CritDmgResist], 0,int.MinValue);        
			Set(ActorPropertyType.HPRegen, heroProperties[ActorPropertyType.HPRegen], 0,int.MinValue);
			Set(ActorPropertyType.CureBounus, heroProperties[ActorPropertyType.CureBounus], 0,int.MinValue);
			Set(ActorPropertyType.CureFix, heroProperties[ActorPropertyType.CureFix], 0,int.MinValue);
			Set(ActorPropertyType.DmgRefelect, heroProperties[ActorPropertyType.DmgRefelect], 0,int.MinValue);
			Set(ActorPropertyType.NormalAtkDmgReduction, heroProperties[ActorPropertyType.NormalAtkDmgReduction], 0,int.MinValue);
			Set(ActorPropertyType.SkillDmgReduction, heroProperties[ActorPropertyType.SkillDmgReduction], 0,int.MinValue);        
			Set(ActorPropertyType.PhysDmgReduction, heroProperties[ActorPropertyType.PhysDmgReduction], 0,int.MinValue);
			Set(ActorPropertyType.MagicDmgReduction, heroProperties[ActorPropertyType.MagicDmgReduction], 0,int.MinValue);
			Set(ActorPropertyType.SuperArmorDmgReduction, heroProperties[ActorPropertyType.SuperArmorDmgReduction], 0,int.MinValue);
			// The level comes from the hero module rather than from the dictionary.
			Set(ActorPropertyType.MonstetLevel,HeroModule.BizHero.GetLevel(parent.Refdata.Id));    
			Set(ActorPropertyType.BodyChage,0);   
			Set(ActorPropertyType.AngerBounus,heroProperties[ActorPropertyType.AngerBounus],0,int.MinValue);   

			//新手副本属性临时修改
			if (Singleton <DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice)
			{
				// These fixed values are written after the dictionary values, so in the novice
				// dungeon they replace them; Hp is written without a Max argument.
				Set(ActorPropertyType.MaxHp, 100000);
				Set(ActorPropertyType.Hp, 100000);
				Set(ActorPropertyType.PhysAtk, 200);
				Set(ActorPropertyType.MagicAtk, 200);
				Set(ActorPropertyType.PhysDef, 500);
				Set(ActorPropertyType.MagicDef, 500);
				Set(ActorPropertyType.MaxSuperArmor, 1500);
				Set(ActorPropertyType.SuperArmor, 1500);
			}
		}
		else
		{
        // Multipliers default to 1, so outside challenge, tower and trial dungeons, and in unit
        // tests, monster stats come straight from Refdata.
        float PhysAtkFix = 1;
        float MagicAtkFix = 1;
        float PhysDefFix = 1;
        float MagicDefFix = 1;
        float HpFix = 1;
		RefTower tower = null;
		// The unit-test check guards the whole challenge/tower/trial chain below, because that
		// chain is the single statement under this if.
		if (!CatGame.IsUnitTest())
			if (Singleton <DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
			{
				RefChallenge challenge = Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
				// Each source holds three multiplier sets: boss, elite, and one for every other
				// actor type.
				if (parent.ActorType == EActorType.Boss)
				{
					PhysAtkFix = challenge.bossPhyAtkFix;
					MagicAtkFix = challenge.bossMagAtkFix;
					PhysDefFix = challenge.bossPhyDefFix;
					MagicDefFix = challenge.bossMagDefFix;
					HpFix = challenge.bossHpFix;
				}
				else
				if (parent.ActorType == EActorType.Elite)
				{
					PhysAtkFix = challenge.elitePhyAtkFix;
					MagicAtkFix = challenge.eliteMagAtkFix;
					PhysDefFix = challenge.elitePhyDefFix;
					MagicDefFix = challenge.eliteMagDefFix;
					HpFix = challenge.eliteHpFix;
				}
				else
				{
					PhysAtkFix = challenge.phyAtkFix;
					MagicAtkFix = challenge.magAtkFix;
					PhysDefFix = challenge.phyDefFix;
					MagicDefFix = challenge.magDefFix;
					HpFix = challenge.hpFix;
				}
			}
			else
			if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
			{
				// The tower row is looked up from the id of the tower currently being fought.
				ITowerModel model = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
				tower = RefTower.GetRefdata(model.GetCurrentFightTowerId());
				if (parent.ActorType == EActorType.Boss)
				{
					PhysAtkFix = tower.bossPhyAtkFix;
					MagicAtkFix = tower.bossMagAtkFix;
					PhysDefFix = tower.bossPhyDefFix;
					MagicDefFix = tower.bossMagDefFix;
					HpFix = tower.bossHpFix;
				}
				else
				if (parent.ActorType == EActorType.Elite)
				{
					PhysAtkFix = tower.elitePhyAtkFix;
					MagicAtkFix = tower.eliteMagAtkFix;
					PhysDefFix = tower.elitePhyDefFix;
					MagicDefFix = tower.eliteMagDefFix;
					HpFix = tower.eliteHpFix;
				}
				else
				{
					PhysAtkFix = tower.phyAtkFix;
					MagicAtkFix = tower.magAtkFix;
					PhysDefFix = tower.phyDefFix;
					MagicDefFix = tower.magDefFix;
					HpFix = tower.hpFix;
				}
			}
				else
			if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
			{
				ITrialModel model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
				RefTrial trial = RefTrial.GetRefdata(model.GetCurTrialId());
				if (parent.ActorType == EActorType.Boss)
				{
					PhysAtkFix = trial.bossPhyAtkFix;
					MagicAtkFix = trial.bossMagAtkFix;
					PhysDefFix = trial.bossPhyDefFix;
					MagicDefFix = trial.bossMagDefFix;
					HpFix = trial.bossHpFix;
				}
				else
				if (parent.ActorType == EActorType.Elite)
				{
					PhysAtkFix = trial.elitePhyAtkFix;
					MagicAtkFix = trial.eliteMagAtkFix;
					PhysDefFix = trial.elitePhyDefFix;
					MagicDefFix = trial.eliteMagDefFix;
					HpFix = trial.eliteHpFix;
				}
				else
				{
					PhysAtkFix = trial.phyAtkFix;
					MagicAtkFix = trial.magAtkFix;
					PhysDefFix = trial.phyDefFix;
					MagicDefFix = trial.magDefFix;
					HpFix = trial.hpFix;
				}
			}

        // Primary stats are written unscaled; only HP, attack and defence take the multipliers.
        Set(ActorPropertyType.Strength, parent.Refdata.Strength);
        Set(ActorPropertyType.Dexterity, parent.Refdata.Dexterity);
        Set(ActorPropertyType.Intelligence, parent.Refdata.Intelligence);
        Set(ActorPropertyType.Constitution, parent.Refdata.Constitution);

        // Max HP is rounded up after scaling: MaxHP 1001 with HpFix 1.1 gives 1101.1, stored as
        // 1102.
        MaxHpValue = Mathf.CeilToInt(parent.Refdata.MaxHP * HpFix);
        Set(ActorPropertyType.MaxHp, _maxHp == -1 ? MaxHpValue : _maxHp);
        // Hp falls back to the scaled Refdata value, not to _maxHp, so passing only _maxHp starts
        // Hp at the data value; its Max is the max HP just written.
        Set(ActorPropertyType.Hp, _hp == -1 ? MaxHpValue : _hp, Get(ActorPropertyType.MaxHp).Value);
        Set(ActorPropertyType.PhysAtk, parent.Refdata.PhysAtk);
        Set(ActorPropertyType.MagicAtk, parent.Refdata.MagicAtk);
        Set(ActorPropertyType.PhysDef, parent.Refdata.PhysDef);
        Set(ActorPropertyType.MagicDef, parent.Refdata.MagicDef);
        // Attack and defence are written raw and then rescaled in place, rounding up: PhysAtk 101
        // with PhysAtkFix 0.5 gives 50.5, stored as 51.
        Set(ActorPropertyType.PhysAtk, Mathf.CeilToInt(Get(ActorPropertyType.PhysAtk).Value * PhysAtkFix));
        Set(ActorPropertyType.MagicAtk, Mathf.CeilToInt(Get(ActorPropertyType.MagicAtk).Value * MagicAtkFix));
        Set(ActorPropertyType.PhysDef, Mathf.CeilToInt(Get(ActorPropertyType.PhysDef).Value * PhysDefFix));
        Set(ActorPropertyType.MagicDef, Mathf.CeilToInt(Get(ActorPropertyType.MagicDef).Value * MagicDefFix));
        Set(ActorPropertyType.Crit, parent.Refdata.Crit);
        Set(ActorPropertyType.CritResist, parent.Refdata.CritResist);
        Set(ActorPropertyType.CritDmg, parent.Refdata.CritDmg);
        // Super armor is written before its max; when neither argument is given, both take
        // Refdata.SuperArmor.
        Set(ActorPropertyType.SuperArmor, _superArmor == -1 ? parent.Refdata.SuperArmor : _superArmor);
        Set(ActorPropertyType.MaxSuperArmor, _maxSuperArmor == -1 ? parent.Refdata.SuperArmor : _maxSuperArmor);
        Set(ActorPropertyType.PhysDefIgnore, parent.Refdata.PhysDefIgnore);
        Set(ActorPropertyType.MagicDefIgnore, parent.Refdata.MagicDefIgnore);
        Set(ActorPropertyType.AtkSpeedBounus, parent.Refdata.AtkSpeedBounus, 0, int.MinValue);
        Set(ActorPropertyType.MovementSpeedBounus, parent.Refdata.MovementSpeedBounus, 0, int.MinValue);
        Set(ActorPropertyType.CoolDown, parent.Refdata.CoolDown);
        Set(ActorPropertyType.NormalAtkDmgBounus, parent.Refdata.NormalAtkDmgBounus, 0, int.MinValue);
        Set(ActorPropertyType.SkillDmgBounus, parent.Refdata.SkillDmgBounus, 0, int.MinValue);
        Set(ActorPropertyType.PhysDmgBounus, parent.Refdata.PhysDmgBounus, 0, int.MinValue);
        Set(ActorPropertyType.MagicDmgBounus, parent.Refdata.MagicDmgBounus, 0, int.MinValue);
        Set(ActorPropertyType.SuperArmorDmgBounus, parent.Refdata.SuperArmorDmgBounus, 0, int.MinValue);
        Set(ActorPropertyType.TeamSkillEnergeBounus, parent.Refdata.TeamSkillEnergeBounus, 0, int.MinValue);
        Set(ActorPropertyType.NormalAtkLeech, parent.Refdata.NormalAtkLeech, 0, int.MinValue);
        Set(ActorPropertyType.SkillLeech, parent.Refdata.SkillLeech, 0, int.MinValue);
        Set(ActorPropertyType.CritDmgResist, parent.Refdata.CritDmgResist, 0, int.MinValue);
        Set(ActorPropertyType.HPRegen, parent.Refdata.HPRegen, 0, int.MinValue);
        Set(ActorPropertyType.CureBounus, parent.Refdata.CureBounus, 0, int.MinValue);
        Set(ActorPropertyType.CureFix, parent.Refdata.CureFix, 0, int.MinValue);
        Set(ActorPropertyType.DmgRefelect, parent.Refdata.DmgRefelect, 0, int.MinValue);
        Set(ActorPropertyType.NormalAtkDmgReduction, parent.Refdata.NormalAtkDmgReduction, 0, int.MinValue);
        Set(ActorPropertyType.SkillDmgReduction, parent.Refdata.SkillDmgReduction, 0, int.MinValue);
        Set(ActorPropertyType.PhysDmgReduction, parent.Refdata.PhysDmgReduction, 0, int.MinValue);
        Set(ActorPropertyType.MagicDmgReduction, parent.Refdata.MagicDmgReduction, 0, int.MinValue);
        Set(ActorPropertyType.SuperArmorDmgReduction, parent.Refdata.SuperArmorDmgReduction, 0, int.MinValue);
        Set(ActorPropertyType.MonstetLevel, parent.Refdata.MonstetLevel);      
        Set(ActorPropertyType.BodyChage,0);
        Set(ActorPropertyType.AngerBounus, parent.Refdata.AngerBounus,int.MaxValue,int.MinValue);

         // The four damage-over-time reductions are set only on this path; for heroes these slots
         // keep what they held before, zero after construction.
         Set(ActorPropertyType.PoisonReduce, parent.Refdata.poisonReduce,int.MaxValue,int.MinValue);
         Set(ActorPropertyType.BurnReduce, parent.Refdata.burnReduce,int.MaxValue,int.MinValue);
         Set(ActorPropertyType.BleedReduce, parent.Refdata.bleedReduce,int.MaxValue,int.MinValue);
         Set(ActorPropertyType.PlagueReduce, parent.Refdata.plagueReduce,int.MaxValue,int.MinValue);
	     }
        // Resist flags are copied from Refdata on both paths.
        propertiesBool[0] = parent.Refdata.StaggerResist;
        propertiesBool[1] = parent.Refdata.KnockBackResist;
        propertiesBool[2] = parent.Refdata.KnockDownResist;
        propertiesBool[3] = parent.Refdata.KnockFlyResist;
        propertiesBool[4] = parent.Refdata.KnockJuggledResist;
        propertiesBool[5] = parent.Refdata.BlackHoleResist;

        SuperArmor = Get(ActorPropertyType.SuperArmor);
        // Same super armor handler as the PVP init, except that the step recovery runs only while
        // armor is above zero; at zero only full recovery is requested. It also sees only the
        // clamped local copy, and repeated calls stack handlers.
        Get(ActorPropertyType.SuperArmor).Subscribe(superArmor => {
            superArmor = Mathf.Clamp(superArmor, 0, MaxSuperArmor.Value);
            if (superArmor < MaxSuperArmor.Value)
            {
                if (superArmor == 0)
                {
                    MsgSender.SendMsg(SendType.ActorSuperArmorEmpty, parent);

                    parent.Actor.RecoverSuperArmor();
                    
                }
                else
                {
                    parent.Actor.RecoverSuperArmorStep();
                }
            }
        });

        if (parent == null)
        {
            CatDebugger.Log("parent == null");
            return;
        }
        if (parent.BuffMgr == null)
        {
            CatDebugger.Log("parent.BuffMgr == null");
            return;
        }

        // The snapshot is taken before the async-battle HP scaling and trial additions below, so
        // OrigonProperties holds values without them.
        if (origon_properties == null)
        {
            origon_properties = new int[properties.Length];
        }
         
        for (int i = 0; i < properties.Length; i++)
        {
            origon_properties[i] = properties[i].Value;
        }
        // Same truncating PVPADDHP scaling as the PVP init, here applied after the snapshot to
        // every actor that reaches this point.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            Set(ActorPropertyType.MaxHp, (int)(MaxHp.Value * RefGeneral.GetFloatValue("PVPADDHP", 0)));
            Set(ActorPropertyType.Hp, (int)(Hp.Value * RefGeneral.GetFloatValue("PVPADDHP", 0)));
        }
        else if (Singleton <DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
		{
			// Trial additions apply to heroes and monsters alike, on top of the multipliers
			// already used for monsters. typeFix and valueFix are read as parallel lists, so
			// valueFix needs at least as many entries as typeFix; Add leaves each slot's Max and
			// Min unchanged.
			ITrialModel model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
			RefTrial trial = RefTrial.GetRefdata(model.GetCurTrialId());
			for (int i = 0;i < trial.typeFix.Count;i++)
			{
				Add(trial.typeFix[i],trial.valueFix[i]);
			}
		}
    }

    /// <summary>
    /// Refills Hp, Mp and super armor from their max slots; other stats are untouched.
    /// </summary>
    public void Reset() {
        Hp.Value = MaxHp.Value;
        Mp.Value = MaxMp.Value;
        SuperArmor.Value = MaxSuperArmor.Value;
    }

    /// <summary>
    /// Zeroes Hp and Mp only; super armor keeps its value.
    /// </summary>
    public void Clear() {
        Hp.Value = 0;
        Mp.Value = 0;
    }
    
    /// <summary>
    /// Returns the slot typed as ReactiveProperty&lt;int&gt;, so callers can read, write and
    /// subscribe but do not see its Max or Min.
    /// </summary>
    public ReactiveProperty<int> Get(ActorPropertyType _type) {
        return properties[(int)_type];
    }
    
    /// <summary>
    /// Max and Min are written before Value, so the new bounds are already in place when the value
    /// lands. The float is truncated toward zero, so -2.7 becomes -2, and omitting the last two
    /// arguments sets both bounds to 0.
    /// </summary>
    public void Set(ActorPropertyType _type, float _value, int _max = 0, int _min = 0) {
        properties[(int)_type].Max = _max;
        properties[(int)_type].Min = _min;
        properties[(int)_type].Value = (int)_value;
    }

    /// <summary>
    /// The delta is truncated before adding, so 0.9 adds nothing and -1.5 subtracts 1; bounds stay
    /// as they were.
    /// </summary>
    public void Add(ActorPropertyType _type, float _value) {
        properties[(int)_type].Value += (int)_value;
    }

    /// <summary>
    /// Each accessor is a fixed view of one slot; the private setters do nothing, so the slot is
    /// reached only through Get.
    /// </summary>
    public ReactiveProperty<int> Atk { get { return Get(ActorPropertyType.PhysAtk); } private set {} }
    public ReactiveProperty<int> Def { get { return Get(ActorPropertyType.PhysDef); } private set {} }
    public ReactiveProperty<int> Crit { get { return Get(ActorPropertyType.Crit); } private set {} }
    public ReactiveProperty<int> CritResist { get { return Get(ActorPropertyType.CritResist); } private set {} }
    public ReactiveProperty<int> CritDamage { get { return Get(ActorPropertyType.CritDmg); } private set {} }
    
    public ReactiveProperty<int> MaxHp { get { return Get(ActorPropertyType.MaxHp); } private set {} }
    public ReactiveProperty<int> BodyChage { get { return Get(ActorPropertyType.BodyChage); } private set {} }
    public ReactiveProperty<int> Hp { get { return Get(ActorPropertyType.Hp); } private set {} }
    public ReactiveProperty<int> MaxMp { get { return Get(ActorPropertyType.MaxMp); } private set {} }
    public ReactiveProperty<int> Mp { get { return Get(ActorPropertyType.Mp); } private set {} }
    public ReactiveProperty<int> MaxSuperArmor { get { return Get(ActorPropertyType.MaxSuperArmor); } private set {} }
    public ReactiveProperty<int> SuperArmor { get { return Get(ActorPropertyType.SuperArmor); } private set {} }
   
    public int PhysAtk { get { return Get(ActorPropertyType.PhysAtk).Value; } }
    public int MagicAtk { get { return Get(ActorPropertyType.MagicAtk).Value; } }
    public int PhysDef { get { return Get(ActorPropertyType.PhysDef).Value; } }
    public int MagicDef { get { return Get(ActorPropertyType.MagicDef).Value; } }
    public int Strength { get { return Get(ActorPropertyType.Strength).Value; } }
    public int Intelligence { get { return Get(ActorPropertyType.Intelligence).Value; } }
    public int Constitution { get { return Get(ActorPropertyType.Constitution).Value; } }
    public int Dexterity { get { return Get(ActorPropertyType.Dexterity).Value; } }
    public int PhyDefIgnore { get { return Get(ActorPropertyType.PhysDefIgnore).Value; } }
    public int MagicDefIgnore { get { return Get(ActorPropertyType.MagicDefIgnore).Value; } }
    public int AtkSpeedBounus { get { return Get(ActorPropertyType.AtkSpeedBounus).Value; } }
    public int MovementSpeedBounus { get { return Get(ActorPropertyType.MovementSpeedBounus).Value; } }  
    /// <summary>
    /// Reading returns the slot, but assigning adds: the new value is the current one plus the
    /// assigned amount, capped at 10000. With 9500 stored, assigning 200 gives 9700 and assigning
    /// 800 gives 10000. There is no lower cap, and the Set call resets the slot's Max and Min to 0.
    /// </summary>
    public int CoolDown {
        get { return Get(ActorPropertyType.CoolDown).Value; }
        set {
            Set(
                ActorPropertyType.CoolDown,               
                value+ Get(ActorPropertyType.CoolDown).Value <= 10000 ? value + Get(ActorPropertyType.CoolDown).Value : 10000);
        }
    }
    public int NormalAtkDmgBounus { get { return Get(ActorPropertyType.NormalAtkDmgBounus).Value; } }
    public int SkillDmgBounus { get { return Get(ActorPropertyType.SkillDmgBounus).Value; } } 
    public int PhysDmgBounus { get { return Get(ActorPropertyType.PhysDmgBounus).Value; } }
    public int MagicDmgBounus { get { return Get(ActorPropertyType.MagicDmgBounus).Value; } }
    public int SuperArmorDmgBounus { get { return Get(ActorPropertyType.SuperArmorDmgBounus).Value; } }
    public int TeamSkillEnergeBounus { get { return Get(ActorPropertyType.TeamSkillEnergeBounus).Value; } }
    public int AngerBounus { get { return Get(ActorPropertyType.AngerBounus).Value; } }
    public int NormalAtkLeech { get { return Get(ActorPropertyType.NormalAtkLeech).Value; } }
    public int SkillLeech { get { return Get(ActorPropertyType.SkillLeech).Value; } }
    public int CritDmgResist { get { return Get(ActorPropertyType.CritDmgResist).Value; } }
    public int HPRegen { get { return Get(ActorPropertyType.HPRegen).Value; } }
    public int CureBounus { get { return Get(ActorPropertyType.CureBounus).Value; } }
    public int CureFix { get { return Get(ActorPropertyType.CureFix).Value; } }
    public int DmgRefelect { get { return Get(ActorPropertyType.DmgRefelect).Value; } }
    public int NormalAtkDmgReduction { get { return Get(ActorPropertyType.NormalAtkDmgReduction).Value; } }
    public int SkillDmgReduction { get { return Get(ActorPropertyType.SkillDmgReduction).Value; } }
    public int PhysDmgReduction { get { return Get(ActorPropertyType.PhysDmgReduction).Value; } }
    public int MagicDmgReduction { get { return Get(ActorPropertyType.MagicDmgReduction).Value; } }
    public int SuperArmorDmgReduction { get { return Get(ActorPropertyType.SuperArmorDmgReduction).Value; } }
    /// <summary>
    /// The growth stats are stored as ints; these only widen them to float.
    /// </summary>
    public float StrengthGrowth { get { return Get(ActorPropertyType.StrengthGrowth).Value; } }
    public float IntelligenceGrowth { get { return Get(ActorPropertyType.IntelligenceGrowth).Value; } }
    public float ConstitutionGrowth { get { return Get(ActorPropertyType.ConstitutionGrowth).Value; } }
    public int MonstetLevel { get { return Get(ActorPropertyType.MonstetLevel).Value; } }
    /// <summary>
    /// Scales the base run speed by the bonus in ten-thousandths and truncates: a bonus of 2500 on
    /// a base of 400 gives 400 * 1.25 = 500.
    /// </summary>
    public int RunSpeed_f { get { return (int)(parent.Refdata.RunSpeed_f * (1 + MovementSpeedBounus / 10000f)); } }
    /// <summary>
    /// Returns the flag array itself, so changes made through it are seen by the named resist
    /// properties below.
    /// </summary>
    public bool[] PropertiesBool { get { return propertiesBool; } }
    public bool StaggerResist
    {
        set { propertiesBool[0] = value; }
        get { return propertiesBool[0]; }
    }

    public bool KnockBackResist
    {
        set { propertiesBool[1] = value; }
        get { return propertiesBool[1]; }
    }

    public bool KnockDownResist
    {
        set { propertiesBool[2] = value; }
        get { return propertiesBool[2]; }
    }

    public bool KnockFlyResist
    {
        set { propertiesBool[3] = value; }
        get { return propertiesBool[3]; }
    }

    public bool KnockJuggledResist
    {
        set { propertiesBool[4] = value; }
        get { return propertiesBool[4]; }
    }

    public bool BlackHoleResist
    {
        set { propertiesBool[5] = value; }
        get { return propertiesBool[5]; }
    }

    /// <summary>
    /// Returns the conversion value that Refdata lists for the pair, scanning the parallel type and
    /// value lists of the chosen primary stat. The loop has no break, so if a type appears twice
    /// the last match wins. A first attribute outside the four cases, or no match, gives 0.
    /// </summary>
    public float AttributeConvertValue(ActorPropertyType FirstAttribute, ActorPropertyType SecondAttribute)
    {
        float result = 0;
        switch (FirstAttribute)
        {
            case ActorPropertyType.Dexterity:
                for (int i = 0; i < parent.Refdata.DexConvertType.Count; i++)
                {
                    if (parent.Refdata.DexConvertType[i] == SecondAttribute)
                    {
                        result = parent.Refdata.DexConvertValue[i];
                    }
                }
                break;
            case ActorPropertyType.Intelligence:
                for (int i = 0; i < parent.Refdata.IntConvertType.Count; i++)
                {
                    if (parent.Refdata.IntConvertType[i] == SecondAttribute)
                    {
                        result = parent.Refdata.IntConvertValue[i];
                    }
                }
                break;
            case ActorPropertyType.Constitution:
                for (int i = 0; i < parent.Refdata.ConConvertType.Count; i++)
                {
                    if (parent.Refdata.ConConvertType[i] == SecondAttribute)
                    {
                        result = parent.Refdata.ConConvertValue[i];
                    }
                }
                break;
            case ActorPropertyType.Strength:
                for (int i = 0; i < parent.Refdata.StrConvertType.Count; i++)
                {
                    if (parent.Refdata.StrConvertType[i] == SecondAttribute)
                    {
                        result = parent.Refdata.StrConvertValue[i];
                    }
                }
                break;
        }
        return result;
    }


  

}
