/*
 * Keeps the client's copy of every hero in shared static storage and works out each hero's final
 * stats from configuration tables, equipment, runes, training, breakthroughs, buildings and
 * affinities. DataHero holds one hero's reactive values and its stat layers. Its
 * CalculateProperties rebuilds those layers in a fixed order and finishes by recomputing fight
 * power. The OnRecv handlers apply server replies and then ask for that recalculation. BizHero and
 * BizRune are static entry points: they find heroes by id or through the current-hero property,
 * forward requests, and answer interface queries. The Bo classes are view objects that either
 * follow DataHero through subscriptions or hold a snapshot.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Groups the hero storage, the per-hero data, the static business helpers and the view objects.
/// HeroPersistent and DataHero are private nested types, so code outside this class reaches hero
/// data only through the static members of BizHero and BizRune and the Bo view objects they return.
/// </summary>
public class HeroModule
{
    /// <summary>
    /// Static storage shared by every DataHero instance and every Biz method. It lasts as long as
    /// the process. BizHero.Initialize clears and refills the list and the dictionary, and
    /// SetCurrentHero replaces the current hero.
    /// </summary>
    private class HeroPersistent
    {
        /// <summary>
        /// Hero ids in display order. SortOriginalHeroList reorders this list in place, so anything
        /// that reads it by index, such as GetHeroPower or GetTopThreeHeroIdList, depends on the
        /// most recent sort.
        /// </summary>
        public static List<int> HeroList = new List<int>();
        /// <summary>
        /// Map from hero id to that hero's data. Initialize fills it together with HeroList, so
        /// both hold the same ids. Several methods index it directly, and those throw for an id
        /// that Initialize did not create.
        /// </summary>
        public static Dictionary<int, DataHero> HeroDict = new Dictionary<int, DataHero>();

        /// <summary>
        /// The hero selected in the interface, or null. Many BizHero and BizRune methods act on it
        /// and return -1, 0, false or null when nothing is selected. Subscribers through
        /// SubscribeCurrentHeroId receive -1 for null.
        /// </summary>
        public static ReactiveProperty<DataHero> CurrentHero = new ReactiveProperty<DataHero>();
    }
    /// <summary>
    /// One hero's state. Stats are kept as several layers, each a map from ActorPropertyType to a
    /// value, plus the combined _properties total. CalculateProperties zeroes the layers and adds
    /// every source back through helpers that write both a layer and the total. The reply handlers
    /// change the reactive fields first and then request that recalculation.
    /// </summary>
    private class DataHero
    {
        public int hero_id;
        /// <summary>
        /// Equipment slots the hero wears. InitServerHero rebuilds the list, DataHeroWearEquip adds
        /// to it and DataHeroUnfixEquip removes from it. Both calculation methods read it, and the
        /// suit and pyx affinity steps read each slot's Equip.Value.
        /// </summary>
        public List<HeroEquipSlot> HeroEquipSlotList = new List<HeroEquipSlot>();
        /// <summary>
        /// Levels of the six skills, used only by CalculateHeroCombatPower. They are set from
        /// comma-separated server text and clamped to at least 1, so a skill at level 1 adds no
        /// power.
        /// </summary>
        public SkillTrainData skillTrainData;
        /// <summary>
        /// Pending training roll text from the server. InitServerHero uses a non-empty value to
        /// mark a roll that still waits for HeroTrainSave.
        /// </summary>
        public string heroTrainTempString = string.Empty;
        /// <summary>
        /// Gate for HeroTrainSave. A successful refresh or a pending roll at login sets it. A
        /// failed refresh or a successful save clears it.
        /// </summary>
        public bool waitForSaveTrainResult = false;
        private ReactiveProperty<int> uniqueWeaponLevel;
        private ReactiveProperty<bool> _actived;
        private ReactiveProperty<int> _exp;
        private ReactiveProperty<int> _level;
        private ReactiveProperty<int> _starLevel;
        private ReactiveProperty<int> _phase;
        private ReactiveProperty<int> _rankLevel;
        /// <summary>
        /// Affinity level for each of the five affinity rows, written by CalculateProperties.
        /// Entries start at -1. Hero-type rows store 0 when their condition fails, and pyx-type
        /// rows store -1. GetHeroAffinityCount counts entries from these values.
        /// </summary>
        private int[] heroAffinityLevelArray = new int[] { -1, -1, -1, -1, -1 };
        /// <summary>
        /// Combined stat totals. CalculateProperties writes the base values here and every later
        /// source adds on top. Interface code watches its replace events through
        /// SubscribeProperties and GetHeroInfo.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> _properties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> _effect_properties = new ReactiveDictionary<ActorPropertyType, float>();

        /// <summary>
        /// Base stats plus the sources that later percentage bonuses build on. Level conversions,
        /// rank runes, equipped runes and training add into it. Rank advance, break, talent, pyx
        /// special and affinity bonuses are then computed as percentages of it and do not add back
        /// into it.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> basicProperties = new ReactiveDictionary<ActorPropertyType, float>();
        /// <summary>
        /// Separate total made of base stats plus level conversions only. GetUGCPropertyDict
        /// returns it, and no rune, equipment or other bonus reaches it.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> ugcProperties = new ReactiveDictionary<ActorPropertyType, float>();
        /// <summary>
        /// Layer for level conversions and fixed rank rune or uncommon bonuses.
        /// CalculateInternalProperties also adds each value into basicProperties and _properties.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> internalProperties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> runeProperties = new ReactiveDictionary<ActorPropertyType, float>();
        /// <summary>
        /// Layer for rank advance bonuses. These are percentages of basicProperties and reach only
        /// this layer and the total.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> runeRankProperties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> trainProperties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> breakProperties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> talentProperties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> _equip_properties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> building_properties = new ReactiveDictionary<ActorPropertyType, float>();
        private ReactiveDictionary<ActorPropertyType, float> affinityProperties = new ReactiveDictionary<ActorPropertyType, float>();
        /// <summary>
        /// Flat bonuses set by BizHero.CalculateUGCCardRateTrap and CalculateUGCCardRateCard.
        /// CalculateProperties does not reset this layer. It adds the layer onto _properties near
        /// its end, so every key here must already exist in _properties.
        /// </summary>
        private ReactiveDictionary<ActorPropertyType, float> ugcCardRate = new ReactiveDictionary<ActorPropertyType, float>();

        /// <summary>
        /// Rune id inlaid in each of six slots, with 0 for an empty slot. The constructor creates
        /// all six entries, so the handlers and InitServerHero can write by index without adding.
        /// </summary>
        private ReactiveCollection<int> _runeIds = new ReactiveCollection<int>();
        /// <summary>
        /// Number of card shards owned. The BizHero shard methods set it, add to it and floor it at
        /// zero. The sorting code uses it to order inactive heroes.
        /// </summary>
        private ReactiveProperty<int> _shardCount = new ReactiveProperty<int>();
        /// <summary>
        /// Fight power. Only CalculateHeroCombatPower writes it. Views mirror it, and the sorting
        /// code orders active heroes by it.
        /// </summary>
        private ReactiveProperty<int> __fight_power = new ReactiveProperty<int>();

        /// <summary>
        /// Starts a hero inactive at level 1, star 1, with phase, rank, break, exp and weapon level
        /// 0, six empty rune slots and zero training. It also creates the keys of the combined and
        /// effect property maps, so later reads of those keys by indexer succeed.
        /// </summary>
        public DataHero(int _hero_id)
        {
            hero_id = _hero_id;
            _starLevel = new ReactiveProperty<int>(1);
            BreakLevel = new ReactiveProperty<int>(0);
            _phase = new ReactiveProperty<int>(0);
            _rankLevel = new ReactiveProperty<int>(0);
            _exp = new ReactiveProperty<int>(0);
            _actived = new ReactiveProperty<bool>(false);
            _level = new ReactiveProperty<int>(1);
            uniqueWeaponLevel = new ReactiveProperty<int>(0);
            for (int i = 0; i < 6; i++)
            {
                _runeIds.Add(0);
            }
            // Creates enum values 6 to 59, except 10 to 13, as keys. SuperArmor is added
            // separately below. Any key outside this set is created only when one of the
            // Calculate*Properties helpers first adds to it.
            for (int i = 6; i < 60; ++i)
            {
                if (i >= 10 && i <= 13)
                {
                    continue;
                }
                _properties.Add((ActorPropertyType)i, 0);
                _effect_properties.Add((ActorPropertyType)i, 0);
            }
            _properties.Add(ActorPropertyType.SuperArmor, 0);
            _effect_properties.Add(ActorPropertyType.SuperArmor, 0);
            MaxHpTrainData = new ReactiveProperty<int>(0);
            PhyAttTrainData = new ReactiveProperty<int>(0);
            MagicAttTrainData = new ReactiveProperty<int>(0);
            PhyDefTrainData = new ReactiveProperty<int>(0);
            MagicDefTrainData = new ReactiveProperty<int>(0);
            // Reset is called on the field itself. InitServerHero later assigns all six skill
            // levels, either parsed from the server or set to 1.
            skillTrainData.Reset();
        }

        public ReactiveProperty<int> UniqueWeaponLevel
        {
            get { return uniqueWeaponLevel;  }
        }

        public ReactiveDictionary<ActorPropertyType, float> Properties
        {
            get { return _properties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> EffectProperties
        {
            get { return _effect_properties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> BasicProperties
        {
            get { return basicProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> UGCProperties
        {
            get { return ugcProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> InternalProperties
        {
            get { return internalProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> RuneProperties
        {
            get { return runeProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> RuneRankProperties
        {
            get { return runeRankProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> TrainProperties
        {
            get { return trainProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> BreakProperties
        {
            get { return breakProperties; }
        } 

        public ReactiveDictionary<ActorPropertyType, float> TalentProperties
        {
            get { return talentProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> EquipProperties
        {
            get { return _equip_properties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> BuildingProperties
        {
            get { return building_properties; }
        }    
        
        public ReactiveDictionary<ActorPropertyType, float> AffinityProperties
        {
            get { return affinityProperties; }
        }

        public ReactiveDictionary<ActorPropertyType, float> UGCCardRate
        {
            get { return ugcCardRate; }
        }

        public ReactiveProperty<bool> Actived
        {
            get { return _actived; }
        }

        public ReactiveProperty<int> Exp
        {
            get { return _exp; }
        }

        public ReactiveProperty<int> Level
        {
            get { return _level; }
        }

        /// <summary>
        /// Breakthrough level. CalculateProperties applies one breach row for this level, and one
        /// talent row for each level from 1 up to it.
        /// </summary>
        public ReactiveProperty<int> BreakLevel
        {
            get; private set;
        }

        public ReactiveProperty<int> StarLevel
        {
            get { return _starLevel; }
        }

        public ReactiveProperty<int> Phase
        {
            get { return _phase; }
        }

        public ReactiveProperty<int> RankLevel
        {
            get { return _rankLevel; }
        }

        public ReactiveCollection<int> RuneIds
        {
            get { return _runeIds; }
        }

        public ReactiveProperty<int> ShardCount
        {
            get { return _shardCount; }
        }

        public ReactiveProperty<int> FightPower
        {
            get { return __fight_power; }
        }

        /// <summary>
        /// Training bonus for one of five core stats. It is set from the server's saved text and
        /// increased by BizHero.AddHeroTrainData. CalculateProperties adds it into the basic layer,
        /// and the preview method adds the current value whatever parameters it is given.
        /// </summary>
        public ReactiveProperty<int> MaxHpTrainData
        {
            get; private set;
        }

        public ReactiveProperty<int> PhyAttTrainData
        {
            get; private set;
        }

        public ReactiveProperty<int> MagicAttTrainData
        {
            get; private set;
        }

        public ReactiveProperty<int> PhyDefTrainData
        {
            get; private set;
        }

        public ReactiveProperty<int> MagicDefTrainData
        {
            get; private set;
        }

        /// <summary>
        /// The array itself is returned, so callers read the live affinity levels. The next
        /// CalculateProperties overwrites them.
        /// </summary>
        public int[] HeroAffinityLevelArray
        {
            get { return heroAffinityLevelArray; }
        }

        /// <summary>
        /// Previews one stat for a given star, phase and level from configuration alone: the core
        /// base value plus attribute conversions. No runes, equipment, training or other bonuses
        /// are included, and no layer is changed.
        /// BizHero.CalculateCurHeroDetailedPropertiesByWelkin calls it for the current hero.
        /// </summary>
        public int CalculateCurHeroDetailedPropertiesByWelkin(ActorPropertyType _type,int _starLv,int _phase,int _lv)
        {
            float propertyValue = 0;
            RefActor refActor = RefActor.GetRefData(hero_id);
            RefStarLevel refStarLevel = RefStarLevel.GetRefData(hero_id, _starLv, _phase);
            // Each primary attribute is the configured value times the star row's growth factor,
            // rounded up. For example, Strength 20 with MainGrowthFix 1.05 gives 21.
            int strLv = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);
            int dexLv = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);
            int intLv = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);
            int conLv = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);
            // Only the five core stats have a base value. Any other type starts at 0 and can rise
            // only through the conversion loops below.
            switch (_type)
            {
                case ActorPropertyType.MaxHp:
                    propertyValue = Mathf.CeilToInt(refActor.MaxHP * refStarLevel.PhaseToHpFix);
                    break;
                case ActorPropertyType.PhysAtk:
                    propertyValue = Mathf.CeilToInt(refActor.PhysAtk * refStarLevel.PhaseToPaFix);
                    break;
                case ActorPropertyType.PhysDef:
                    propertyValue = Mathf.CeilToInt(refActor.PhysDef * refStarLevel.PhaseToDfFix);
                    break;
                case ActorPropertyType.MagicAtk:
                    propertyValue = Mathf.CeilToInt(refActor.MagicAtk * refStarLevel.PhaseToMaFix);
                    break;
                case ActorPropertyType.MagicDef:
                    propertyValue = Mathf.CeilToInt(refActor.MagicDef * refStarLevel.PhaseToMfFix);
                    break;
            }
            // Each conversion entry adds (level - 1) times the attribute times the rate, truncated
            // for each entry, so level 1 adds nothing. For example, level 10, strLv 21 and rate
            // 0.35 give 9 * 21 * 0.35 = 66.15, added as 66. The next three loops do the same for
            // Dexterity, Intelligence and Constitution.
            for (int i = 0; i < refActor.StrConvertType.Count; i++)
            {
                if (_type == refActor.StrConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (strLv * refActor.StrConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.DexConvertType.Count; i++)
            {
                if (_type == refActor.DexConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (dexLv * refActor.DexConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.IntConvertType.Count; i++)
            {
                if (_type == refActor.IntConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (intLv * refActor.IntConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.ConConvertType.Count; i++)
            {
                if (_type == refActor.ConConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (conLv * refActor.ConConvertValue[i]));
                }
            }
            return (int)propertyValue;
        }
        /// <summary>
        /// Predicts one stat for a given star, phase, level, rank and unique weapon level by
        /// replaying the steps of CalculateProperties for a single type, without changing any
        /// layer. The parameters drive the base, conversion, rank and weapon steps. Runes,
        /// training, equipment, suits, affinity and card rate come from the hero's current state.
        /// The pyx and affinity steps also subtract the equipment layer left by the last
        /// CalculateProperties, so that call should have run first.
        /// </summary>
        public int CalculateCurHeroDetailedProperties(ActorPropertyType _type, int _starLv, int _phase, int _lv,int _ranklevel,int _uniWeaponlevel)
        {
            float propertyValue = 0;
			RefActor refActor = RefActor.GetRefData(hero_id);
            RefStarLevel refStarLevel = RefStarLevel.GetRefData(hero_id, _starLv, _phase);
            RefRankInfo refRank = RefRankInfo.GetRefData(hero_id, _ranklevel);
            RefRune refRune;


            int strLv = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);
            int dexLv = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);
            int intLv = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);
            int conLv = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);

            switch (_type)
            {
                case ActorPropertyType.MaxHp:
                    propertyValue = Mathf.CeilToInt(refActor.MaxHP * refStarLevel.PhaseToHpFix);
                    break;
                case ActorPropertyType.PhysAtk:
                    propertyValue = Mathf.CeilToInt(refActor.PhysAtk * refStarLevel.PhaseToPaFix);
                    break;
                case ActorPropertyType.PhysDef:
                    propertyValue = Mathf.CeilToInt(refActor.PhysDef * refStarLevel.PhaseToDfFix);
                    break;
                case ActorPropertyType.MagicAtk:
                    propertyValue = Mathf.CeilToInt(refActor.MagicAtk * refStarLevel.PhaseToMaFix);
                    break;
                case ActorPropertyType.MagicDef:
                    propertyValue = Mathf.CeilToInt(refActor.MagicDef * refStarLevel.PhaseToMfFix);
                    break;
            }
            for (int i = 0; i < refActor.StrConvertType.Count; i++)
            {
                if (_type == refActor.StrConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (strLv * refActor.StrConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.DexConvertType.Count; i++)
            {
                if (_type == refActor.DexConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (dexLv * refActor.DexConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.IntConvertType.Count; i++)
            {
                if (_type == refActor.IntConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (intLv * refActor.IntConvertValue[i]));
                }
            }
            for (int i = 0; i < refActor.ConConvertType.Count; i++)
            {
                if (_type == refActor.ConConvertType[i])
                {
                    propertyValue += (int)((_lv - 1) * (conLv * refActor.ConConvertValue[i]));
                }
            }
            // Each rank below _ranklevel adds its fixed rune bonuses, its advance percentage and
            // its uncommon flat value. After this loop, refRank holds the row for _ranklevel - 1,
            // or the row for _ranklevel when _ranklevel is 0.
            for (int rank = 0; rank < _ranklevel; rank++)
            {
                refRank = RefRankInfo.GetRefData(hero_id, rank);
                for (int j = 0; j < refRank.RuneID.Count; j++)
                {
                    // A rune id of 0 marks an unused slot in the rank table, so no RefRune lookup
                    // is made for it.
                    if (refRank.RuneID[j] == 0)
                        continue;

                    refRune = RefRune.GetRefData(refRank.RuneID[j]);
                    for (int i = 0; i < refRune.AttributeType.Count; i++)
                    {
                        if (_type == refRune.AttributeType[i])
                        {
                            propertyValue += refRune.AttributeValue[i];
                        }
                    }
                }
                for (int i = 0; i < refRank.AdvanceAttributeType.Count; i++)
                {
                    // Reads the basic layer from the last CalculateProperties, not from the
                    // preview parameters. It must already hold the key.
                    float addtionValue = basicProperties[refRank.AdvanceAttributeType[i]] * refRank.AdvanceAttributePercentage / 10000;
                    // Advance bonuses are in ten-thousandths of the basic value. For example,
                    // basic 500 with percentage 300 gives 500 * 300 / 10000 = 15, truncated before
                    // it is added.
                    if (_type == refRank.AdvanceAttributeType[i])
                    {
                        propertyValue += (int)addtionValue;
                    }
                }
                // Every uncommon attribute type listed for the rank shares one
                // UnCommonAttributeValue.
                for (int i = 0; i < refRank.UnCommonAttributeType.Count; i++)
                {
                    if (_type == refRank.UnCommonAttributeType[i])
                    {
                        propertyValue += refRank.UnCommonAttributeValue;
                    }
                }
            }
            // Equipped runes count only for slot indexes below the RuneID count of the row left in
            // refRank. Empty slots, stored as 0, are skipped.
            for (int j = 0; j < _runeIds.Count; j++)
            {
                if (j < refRank.RuneID.Count)
                {
                    if (_runeIds[j] == 0)
                        continue;
                    refRune = RefRune.GetRefData(_runeIds[j]);
                    for (int i = 0; i < refRune.AttributeType.Count; i++)
                    {
                        if (_type == refRune.AttributeType[i])
                        {
                            propertyValue += refRune.AttributeValue[i];
                        }
                    }
                }
            }
            
            // Training bonuses exist only for the five core stats, so other types fall through
            // with nothing added.
            switch (_type)
            {
                case ActorPropertyType.MaxHp:
                    propertyValue += MaxHpTrainData.Value;
                    break;
                case ActorPropertyType.PhysAtk:
                    propertyValue += PhyAttTrainData.Value;
                    break;
                case ActorPropertyType.PhysDef:
                    propertyValue += PhyDefTrainData.Value;
                    break;
                case ActorPropertyType.MagicAtk:
                    propertyValue += MagicAttTrainData.Value;
                    break;
                case ActorPropertyType.MagicDef:
                    propertyValue += MagicDefTrainData.Value;
                    break;
                default:
                    break;
            }
            // Sums the weapon rows for levels 1 up to, but not including, _uniWeaponlevel. A row
            // with isPercent 1 adds attrValue * 0.01, truncated, so 250 adds 2. Any other row adds
            // attrValue as it is.
            for (int i = 1; i < _uniWeaponlevel; i++)
            {
                var refUg = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(hero_id, i));

                for (int k = 0; k < refUg.attributeList.Count; k++)
                {
                    if (refUg.attributeList[k] == _type)
                    {
                        int addNum = 0;
                        addNum = refUg.isPercent == 1 ? (int)(refUg.attrValue * 0.01f) : refUg.attrValue;
                        propertyValue += addNum;
                    }
                }
            }
            // Slots without equipment, where Equip.Value is null, are dropped before the per-item
            // passes.
            List<HeroEquip> heroEquipList = new List<HeroEquip>();
            for (int j = 0; j < HeroEquipSlotList.Count; j++)
            {
                if (HeroEquipSlotList[j].Equip.Value != null)
                {
                    heroEquipList.Add(HeroEquipSlotList[j].Equip.Value);
                }
            }
            for (int j = 0; j < heroEquipList.Count; j++)
            {
                // Items in slots 4 and 5 use the pyx value formula, which depends on enchant and
                // pyx break level. Every other slot uses the standard formula with enchant,
                // refine, star, star phase and unlock levels.
                if (heroEquipList[j].refEquipData.Slot == 4 || heroEquipList[j].refEquipData.Slot == 5)
                {
                    for (int i = 0; i < heroEquipList[j].refEquipData.BaseAttributeType.Count; i++)
                    {
                        if (heroEquipList[j].refEquipData.BaseAttributeType[i] == _type)
                        {
                            propertyValue += (int)heroEquipList[j].refEquipData.GetPyxBasePropertyValue(i, heroEquipList[j].EnchantLvl.Value, heroEquipList[j].PyxBreakLv.Value);
                        }
                    }
                    // Special attributes apply only from pyx break level 1 on an item of quality 4
                    // or higher. The bonus is SpecialAttributeValue times the break coefficient
                    // times the current total minus the equipment layer, truncated. It depends on
                    // everything added so far, so moving this step changes its result.
                    if (heroEquipList[j].PyxBreakLv.Value > 0 && heroEquipList[j].Item.UniformRefdata.Quality >= 4)
                    {
                        for (int i = 0; i < heroEquipList[j].refEquipData.SpecialAttributeType.Count; i++)
                        {
                            if (heroEquipList[j].refEquipData.SpecialAttributeType[i] == _type)
                            {
                                RefPyxBreak pyxBreak = RefPyxBreak.GetRefData(heroEquipList[j].Item.UniformRefdata.Quality, heroEquipList[j].PyxBreakLv.Value);
                                float value = 0;
                                if (_equip_properties.ContainsKey(heroEquipList[j].refEquipData.SpecialAttributeType[i]))
                                {
                                    value = _equip_properties[heroEquipList[j].refEquipData.SpecialAttributeType[i]];
                                }
                                propertyValue += (int)(heroEquipList[j].refEquipData.SpecialAttributeValue[i] * pyxBreak.coefficient * (propertyValue - value));
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < heroEquipList[j].refEquipData.BaseAttributeType.Count; i++)
                    {
                        if (heroEquipList[j].refEquipData.BaseAttributeType[i] == _type)
                        {
                            propertyValue += (int)heroEquipList[j].refEquipData.GetBasePropertyValue(i, heroEquipList[j].EnchantLvl.Value, heroEquipList[j].RefineLv.Value, heroEquipList[j].StarLv.Value, heroEquipList[j].StarPhase.Value, heroEquipList[j].UnlockSlotLevel);
                        }
                    }
                    // Refinement from level 1 adds one special attribute, chosen by quality, slot
                    // and refine level. It counts only when that attribute is the requested type.
                    if (heroEquipList[j].RefineLv.Value > 0)
                    {
                        RefEqurefine refEqurefine = RefEqurefine.GetRefData(heroEquipList[j].Item.UniformRefdata.Quality, heroEquipList[j].refEquipData.Slot, heroEquipList[j].RefineLv.Value);
                        if (refEqurefine.specialAttributeType == _type)
                        {
                            propertyValue += refEqurefine.specialAttributeValue;
                        }
                    }
                    // Glyphs count only on items of quality 4 or higher, and only in sockets with
                    // a non-zero item id. The upgrade row id is glyph quality * 100 + glyph level,
                    // so quality 3 at level 5 reads row 305.
                    if(heroEquipList[j].Item.UniformRefdata.Quality >= 4)
                    {
                        for (int l = 0; l < heroEquipList[j].EquipGlyphs.Count; l++)
                            {
                                if(heroEquipList[j].EquipGlyphs[l].SlotItemID != 0)
                                {
                                    RefGlyphs refGlyphs = RefGlyphs.GetRefData(heroEquipList[j].EquipGlyphs[l].SlotItemID);
                                    RefGlyphsUp refGlyphsUp = RefGlyphsUp.GetRefData(refGlyphs.quality * 100 + heroEquipList[j].EquipGlyphs[l].Level);

                                    int value;

                                    // A percentage glyph rounds its value to two places, scales it
                                    // by 1 + growth, then multiplies by 10000. For example, 0.123
                                    // with growth 0.5 gives 0.12 * 1.5 * 10000 = 1800. A flat
                                    // glyph adds value * (1 + growth), truncated to an int.
                                    value = refGlyphs.ifPer != 0 ? (int)(System.Math.Round(refGlyphs.value, 2) * (1 + refGlyphsUp.growth) * 10000) : (int) (refGlyphs.value * (1 + refGlyphsUp.growth));
                                    
                                    if (refGlyphs.attr == _type)
                                        propertyValue += value;
                                }
                            }
    
                    }
                }
            }

            // Counts the equipped items in each suit id. Two pieces give the two-piece bonus,
            // three add the three-piece bonus, and four give all three tiers. A count of 1 or
            // above 4 gives nothing.
            Dictionary<int, int> heroSuit = new Dictionary<int, int>();

            for (int i = 0; i < HeroEquipSlotList.Count; i++)
            {
                if (HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID != 0)
                {
                    RefEquipSuit refEqS = RefEquipSuit.GetRefData(HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID);
                    if (refEqS != null)
                    {
                        if (heroSuit.ContainsKey(refEqS.suitId))
                            heroSuit[refEqS.suitId]++;
                        else
                            heroSuit.Add(refEqS.suitId, 1);
                    }
                }
            }

            List<int> suitNum = new List<int>(heroSuit.Keys);

            for (int i = 0; i < suitNum.Count; i++)
            {
                RefEquipSuit refEqS = RefEquipSuit.GetRefData(suitNum[i]);
                if (refEqS != null)
                {
                    if (heroSuit[suitNum[i]] == 2)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            if (refEqS.twoSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.twoSuitItem[j];
                            }
                        }
                    }
                    else if (heroSuit[suitNum[i]] == 3)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            if (refEqS.twoSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.twoSuitItem[j];
                            }
                        }
                        for (int j = 0; j < refEqS.threeSuitKey.Count; j++)
                        {
                            if (refEqS.threeSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.threeSuitItem[j];
                            }
                        }
                    }
                    else if (heroSuit[suitNum[i]] == 4)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            if (refEqS.twoSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.twoSuitItem[j];
                            }                            
                        }
                        for (int j = 0; j < refEqS.threeSuitKey.Count; j++)
                        {
                            if (refEqS.threeSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.threeSuitItem[j];
                            }
                        }
                        for (int j = 0; j < refEqS.fourSuitKey.Count; j++)
                        {
                            if (refEqS.fourSuitKey[j] == _type)
                            {
                                propertyValue += refEqS.fourSuitItem[j];
                            }
                        }
                    }
                }
            }
            // Reads affinity rows hero_id * 100 + 1 to + 5, so hero 12 reads rows 1201 to 1205.
            // The level starts at 99. For hero rows it drops to the lowest star among linked
            // active heroes, an inactive linked hero sets it to 0, and a linked id missing from
            // HeroDict is ignored. For pyx rows it drops to the lowest pyx break level + 1 among
            // matching items in the current hero's slots, and a target that is not worn sets it to
            // 0.
            for (int k = 1; k <= 5; k++)
            {
                int affinityKeyID = hero_id * 100 + k;
                RefHeroAffinity refHeroAffinity = RefHeroAffinity.GetRefData(affinityKeyID);
                int affinityLevel = 99;
                if (refHeroAffinity.type == HeroAffinityType.hero)
                {
                    for (int i = 0; i < refHeroAffinity.toId.Count; i++)
                    {
                        DataHero otherHero;
                        if (HeroPersistent.HeroDict.TryGetValue(refHeroAffinity.toId[i], out otherHero))
                        {
                            if (otherHero._actived.Value)
                            {
                                if (affinityLevel > otherHero._starLevel.Value)
                                {
                                    affinityLevel = otherHero._starLevel.Value;
                                }
                            }
                            else
                            {
                                affinityLevel = 0;
                            }
                        }
                    }
                }
                else if (refHeroAffinity.type == HeroAffinityType.pyx)
                {
                    for (int i = 0; i < refHeroAffinity.toId.Count; i++)
                    {
                        List<HeroEquipSlot> slotList = HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetCurrentHero());
                        bool conditionReach = false;
                        for (int j = 0; j < slotList.Count; j++)
                        {
                            if (slotList[j].Equip.Value.Item.UniformRefdata.ItemID == refHeroAffinity.toId[i])
                            {
                                conditionReach  = true;
                                if (affinityLevel > slotList[j].Equip.Value.PyxBreakLv.Value + 1)
                                {
                                    affinityLevel = slotList[j].Equip.Value.PyxBreakLv.Value + 1;
                                }
                            }
                        }
                        if (!conditionReach)
                        {
                            affinityLevel = 0;
                        }
                    }
                }
                // A level of 0 means a condition failed. A level of 99 means no target lowered it.
                // Both cases add nothing.
                if (affinityLevel == 0 || affinityLevel == 99)
                {
                    continue;
                }
                // For any level of 1 or more, the clamp yields level - 1, so the factor is (level
                // - 1) * LvFix + Base. The factor multiplies the current total minus the equipment
                // layer, the result is truncated, and it is added only when the row's attribute is
                // the requested type.
                float valueFactor = Mathf.Clamp(affinityLevel - 1, 0, affinityLevel - 1) * refHeroAffinity.LvFix + refHeroAffinity.Base;
                float propertyBase = 0;
                if (_equip_properties.ContainsKey(refHeroAffinity.attributeType))
                {
                    propertyBase = _equip_properties[refHeroAffinity.attributeType];
                }
                int affinityValue = (int)(valueFactor * (propertyValue - propertyBase));
                if (refHeroAffinity.attributeType == _type)
                {
                    propertyValue += affinityValue;
                }
            }
            // Card-rate bonuses are added last, as stored, with no scaling.
            if (ugcCardRate.ContainsKey(_type))
            {
                propertyValue += ugcCardRate[_type];
            }
            return (int)propertyValue;
        }
        /// <summary>
        /// Scratch lists shared by all heroes. CalculateProperties copies each layer's keys into
        /// them first, so it can assign values while walking the copy rather than the dictionary's
        /// live key collection.
        /// </summary>
        private static List<ActorPropertyType> basicKeys = new List<ActorPropertyType>();
        private static List<ActorPropertyType> ugcKeys = new List<ActorPropertyType>();
        private static List<ActorPropertyType> internalKeys = new List<ActorPropertyType>();
        private static List<ActorPropertyType> heroTrainKeys = new List<ActorPropertyType>();
        private static List<ActorPropertyType> keys_equip = new List<ActorPropertyType>();
        private static List<ActorPropertyType> keys_affinity = new List<ActorPropertyType>();
        private static List<ActorPropertyType> keys_rune = new List<ActorPropertyType>();
        private static List<ActorPropertyType> keys_runeRank = new List<ActorPropertyType>();
        private static List<ActorPropertyType> buildingPropertyKeys = new List<ActorPropertyType>();
        private static List<ActorPropertyType> heroBreakProertyKeys = new List<ActorPropertyType>();

        private void testFunction()
        {

        }

        /// <summary>
        /// Rebuilds every property layer and the combined total, then recomputes fight power and
        /// refills Hp to MaxHp. Inactive heroes are skipped unless forceCalculate is set. Order
        /// matters. Conversions, rank runes, equipped runes and training add into basicProperties
        /// before the rank advance, break, talent, pyx special and affinity steps read it as a
        /// percentage base.
        /// </summary>
        public void CalculateProperties(bool forceCalculate = false)
        {
            if (!_actived.Value && !forceCalculate)
            {
                return;
            }
            RefActor refActor = RefActor.GetRefData(hero_id);
            RefStarLevel refStarLevel = RefStarLevel.GetRefData(hero_id, _starLevel.Value, _phase.Value);
            RefRankInfo refRank = RefRankInfo.GetRefData(hero_id, RankLevel.Value);
            // Each layer is zeroed by assigning 0 to every existing key instead of clearing it.
            // The keys stay in place, and subscribers see replace events rather than removals.
            basicKeys.Clear();
            basicKeys.AddRange(basicProperties.Keys);
            for (int i = 0; i < basicKeys.Count; i++)
            {
                basicProperties[basicKeys[i]] = 0;
            }

            ugcKeys.Clear();
            ugcKeys.AddRange(ugcProperties.Keys);
            for (int i = 0; i < ugcKeys.Count; i++)
            {
                ugcProperties[ugcKeys[i]] = 0;
            }

            internalKeys.Clear();
            internalKeys.AddRange(internalProperties.Keys);
            for (int i = 0; i < internalKeys.Count; i++)
            {
                internalProperties[internalKeys[i]] = 0;
            }

            heroTrainKeys.Clear();
            heroTrainKeys.AddRange(trainProperties.Keys);
            for (int i = 0; i < heroTrainKeys.Count; i++)
            {
                trainProperties[heroTrainKeys[i]] = 0;
            }

            keys_equip.Clear();
            keys_equip.AddRange(_equip_properties.Keys);
            for (int i = 0; i < keys_equip.Count; i++)
            {
                _equip_properties[keys_equip[i]] = 0;
            }

            keys_affinity.Clear();
            keys_affinity.AddRange(affinityProperties.Keys);
            for (int i = 0; i < keys_affinity.Count; i++)
            {
                affinityProperties[keys_affinity[i]] = 0;
            }

            keys_rune.Clear();
            keys_rune.AddRange(runeProperties.Keys);
            for (int i = 0; i < keys_rune.Count; i++)
            {
                runeProperties[keys_rune[i]] = 0;
            }
            keys_runeRank.Clear();
            keys_runeRank.AddRange(runeRankProperties.Keys);
            for (int i = 0; i < keys_runeRank.Count; i++)
            {
                runeRankProperties[keys_runeRank[i]] = 0;
            }
            buildingPropertyKeys.Clear();
            buildingPropertyKeys.AddRange(building_properties.Keys);
            for (int i = 0; i < building_properties.Count; i++)
            {
                building_properties[buildingPropertyKeys[i]] = 0;
            }
            heroBreakProertyKeys.Clear();
            heroBreakProertyKeys.AddRange(breakProperties.Keys);
            for (int i = 0; i < heroBreakProertyKeys.Count; i++)
            {
                breakProperties[heroBreakProertyKeys[i]] = 0;
            }

            // Each base key of _properties is overwritten here rather than added to. Every later
            // step adds onto these values.
            basicProperties[ActorPropertyType.Strength] = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);
            _properties[ActorPropertyType.Strength] = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);

            basicProperties[ActorPropertyType.Dexterity] = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);
            _properties[ActorPropertyType.Dexterity] = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);

            basicProperties[ActorPropertyType.Intelligence] = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);
            _properties[ActorPropertyType.Intelligence] = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);

            basicProperties[ActorPropertyType.Constitution] = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);
            _properties[ActorPropertyType.Constitution] = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);

            basicProperties[ActorPropertyType.MaxHp] = Mathf.CeilToInt(refActor.MaxHP * refStarLevel.PhaseToHpFix);
            _properties[ActorPropertyType.MaxHp] = Mathf.CeilToInt(refActor.MaxHP * refStarLevel.PhaseToHpFix);

            basicProperties[ActorPropertyType.PhysAtk] = Mathf.CeilToInt(refActor.PhysAtk * refStarLevel.PhaseToPaFix);
            _properties[ActorPropertyType.PhysAtk] = Mathf.CeilToInt(refActor.PhysAtk * refStarLevel.PhaseToPaFix);

            basicProperties[ActorPropertyType.MagicAtk] = Mathf.CeilToInt(refActor.MagicAtk * refStarLevel.PhaseToMaFix);
            _properties[ActorPropertyType.MagicAtk] = Mathf.CeilToInt(refActor.MagicAtk * refStarLevel.PhaseToMaFix);
            basicProperties[ActorPropertyType.PhysDef] = Mathf.CeilToInt(refActor.PhysDef * refStarLevel.PhaseToDfFix);
            _properties[ActorPropertyType.PhysDef] = Mathf.CeilToInt(refActor.PhysDef * refStarLevel.PhaseToDfFix);

            basicProperties[ActorPropertyType.MagicDef] = Mathf.CeilToInt(refActor.MagicDef * refStarLevel.PhaseToMfFix);
            _properties[ActorPropertyType.MagicDef] = Mathf.CeilToInt(refActor.MagicDef * refStarLevel.PhaseToMfFix);

            basicProperties[ActorPropertyType.MovementSpeed] = refActor.RunSpeed_f / 10000;
            _properties[ActorPropertyType.MovementSpeed] = refActor.RunSpeed_f / 10000;

            basicProperties[ActorPropertyType.MaxSuperArmor] = refActor.SuperArmor;
            _properties[ActorPropertyType.MaxSuperArmor] = refActor.SuperArmor;

            basicProperties[ActorPropertyType.Crit] = refActor.Crit;
            _properties[ActorPropertyType.Crit] = refActor.Crit;

            basicProperties[ActorPropertyType.CritDmg] = refActor.CritDmg;
            _properties[ActorPropertyType.CritDmg] = refActor.CritDmg;

            basicProperties[ActorPropertyType.PhysDefIgnore] = refActor.PhysDefIgnore;
            _properties[ActorPropertyType.PhysDefIgnore] = refActor.PhysDefIgnore;

            basicProperties[ActorPropertyType.MagicDefIgnore] = refActor.MagicDefIgnore;
            _properties[ActorPropertyType.MagicDefIgnore] = refActor.MagicDefIgnore;

            basicProperties[ActorPropertyType.AtkSpeedBounus] = refActor.AtkSpeedBounus;
            _properties[ActorPropertyType.AtkSpeedBounus] = refActor.AtkSpeedBounus;

            basicProperties[ActorPropertyType.MovementSpeedBounus] = refActor.MovementSpeedBounus;
            _properties[ActorPropertyType.MovementSpeedBounus] = refActor.MovementSpeedBounus;

            basicProperties[ActorPropertyType.CoolDown] = refActor.CoolDown;
            _properties[ActorPropertyType.CoolDown] = refActor.CoolDown;

            basicProperties[ActorPropertyType.NormalAtkDmgBounus] = refActor.NormalAtkDmgBounus;
            _properties[ActorPropertyType.NormalAtkDmgBounus] = refActor.NormalAtkDmgBounus;

            basicProperties[ActorPropertyType.SkillDmgBounus] = refActor.SkillDmgBounus;
            _properties[ActorPropertyType.SkillDmgBounus] = refActor.SkillDmgBounus;

            basicProperties[ActorPropertyType.PhysDmgBounus] = refActor.PhysDmgBounus;
            _properties[ActorPropertyType.PhysDmgBounus] = refActor.PhysDmgBounus;

            basicProperties[ActorPropertyType.MagicDmgBounus] = refActor.MagicDmgBounus;
            _properties[ActorPropertyType.MagicDmgBounus] = refActor.MagicDmgBounus;

            basicProperties[ActorPropertyType.SuperArmorDmgBounus] = refActor.SuperArmorDmgBounus;
            _properties[ActorPropertyType.SuperArmorDmgBounus] = refActor.SuperArmorDmgBounus;

            basicProperties[ActorPropertyType.TeamSkillEnergeBounus] = refActor.TeamSkillEnergeBounus;
            _properties[ActorPropertyType.TeamSkillEnergeBounus] = refActor.TeamSkillEnergeBounus;

            basicProperties[ActorPropertyType.NormalAtkLeech] = refActor.NormalAtkLeech;
            _properties[ActorPropertyType.NormalAtkLeech] = refActor.NormalAtkLeech;

            basicProperties[ActorPropertyType.SkillLeech] = refActor.SkillLeech;
            _properties[ActorPropertyType.SkillLeech] = refActor.SkillLeech;

            basicProperties[ActorPropertyType.CritResist] = refActor.CritResist;
            _properties[ActorPropertyType.CritResist] = refActor.CritResist;

            basicProperties[ActorPropertyType.CritDmgResist] = refActor.CritDmgResist;
            _properties[ActorPropertyType.CritDmgResist] = refActor.CritDmgResist;

            basicProperties[ActorPropertyType.HPRegen] = refActor.HPRegen;
            _properties[ActorPropertyType.HPRegen] = refActor.HPRegen;

            basicProperties[ActorPropertyType.CureBounus] = refActor.CureBounus;
            _properties[ActorPropertyType.CureBounus] = refActor.CureBounus;

            basicProperties[ActorPropertyType.CureFix] = refActor.CureFix;
            _properties[ActorPropertyType.CureFix] = refActor.CureFix;

            basicProperties[ActorPropertyType.DmgRefelect] = refActor.DmgRefelect;
            _properties[ActorPropertyType.DmgRefelect] = refActor.DmgRefelect;

            basicProperties[ActorPropertyType.NormalAtkDmgReduction] = refActor.NormalAtkDmgReduction;
            _properties[ActorPropertyType.NormalAtkDmgReduction] = refActor.NormalAtkDmgReduction;

            basicProperties[ActorPropertyType.SkillDmgReduction] = refActor.SkillDmgReduction;
            _properties[ActorPropertyType.SkillDmgReduction] = refActor.SkillDmgReduction;

            basicProperties[ActorPropertyType.PhysDmgReduction] = refActor.PhysDmgReduction;
            _properties[ActorPropertyType.PhysDmgReduction] = refActor.PhysDmgReduction;

            basicProperties[ActorPropertyType.MagicDmgReduction] = refActor.MagicDmgReduction;
            _properties[ActorPropertyType.MagicDmgReduction] = refActor.MagicDmgReduction;

            basicProperties[ActorPropertyType.SuperArmorDmgReduction] = refActor.SuperArmorDmgReduction;
            _properties[ActorPropertyType.SuperArmorDmgReduction] = refActor.SuperArmorDmgReduction;

            basicProperties[ActorPropertyType.SuperArmor] = refActor.SuperArmor;
            _properties[ActorPropertyType.SuperArmor] = refActor.SuperArmor;

            basicProperties[ActorPropertyType.AngerBounus] = refActor.AngerBounus;
            _properties[ActorPropertyType.AngerBounus] = refActor.AngerBounus;

            basicProperties[ActorPropertyType.PoisonReduce] = refActor.poisonReduce;
            _properties[ActorPropertyType.PoisonReduce] = refActor.poisonReduce;

            basicProperties[ActorPropertyType.BurnReduce] = refActor.burnReduce;
            _properties[ActorPropertyType.BurnReduce] = refActor.burnReduce;

            basicProperties[ActorPropertyType.BleedReduce] = refActor.bleedReduce;
            _properties[ActorPropertyType.BleedReduce] = refActor.bleedReduce;

            basicProperties[ActorPropertyType.PlagueReduce] = refActor.plagueReduce;
            _properties[ActorPropertyType.PlagueReduce] = refActor.plagueReduce;

            // The UGC layer repeats the base values. After this point only the level conversions
            // below add to it.
            ugcProperties[ActorPropertyType.Strength] = Mathf.CeilToInt(refActor.Strength * refStarLevel.MainGrowthFix);
            ugcProperties[ActorPropertyType.Dexterity] = Mathf.CeilToInt(refActor.Dexterity * refStarLevel.MainGrowthFix);
            ugcProperties[ActorPropertyType.Intelligence] = Mathf.CeilToInt(refActor.Intelligence * refStarLevel.MainGrowthFix);
            ugcProperties[ActorPropertyType.Constitution] = Mathf.CeilToInt(refActor.Constitution * refStarLevel.MainGrowthFix);
            ugcProperties[ActorPropertyType.MaxHp] = Mathf.CeilToInt(refActor.MaxHP * refStarLevel.PhaseToHpFix);
            ugcProperties[ActorPropertyType.PhysAtk] = Mathf.CeilToInt(refActor.PhysAtk * refStarLevel.PhaseToPaFix);
            ugcProperties[ActorPropertyType.MagicAtk] = Mathf.CeilToInt(refActor.MagicAtk * refStarLevel.PhaseToMaFix);
            ugcProperties[ActorPropertyType.PhysDef] = Mathf.CeilToInt(refActor.PhysDef * refStarLevel.PhaseToDfFix);
            ugcProperties[ActorPropertyType.MagicDef] = Mathf.CeilToInt(refActor.MagicDef * refStarLevel.PhaseToMfFix);
            ugcProperties[ActorPropertyType.MovementSpeed] = refActor.RunSpeed_f / 10000;
            ugcProperties[ActorPropertyType.MaxSuperArmor] = refActor.SuperArmor;
            ugcProperties[ActorPropertyType.Crit] = refActor.Crit;
            ugcProperties[ActorPropertyType.CritDmg] = refActor.CritDmg;
            ugcProperties[ActorPropertyType.PhysDefIgnore] = refActor.PhysDefIgnore;
            ugcProperties[ActorPropertyType.MagicDefIgnore] = refActor.MagicDefIgnore;
            ugcProperties[ActorPropertyType.AtkSpeedBounus] = refActor.AtkSpeedBounus;
            ugcProperties[ActorPropertyType.MovementSpeedBounus] = refActor.MovementSpeedBounus;
            ugcProperties[ActorPropertyType.CoolDown] = refActor.CoolDown;
            ugcProperties[ActorPropertyType.NormalAtkDmgBounus] = refActor.NormalAtkDmgBounus;
            ugcProperties[ActorPropertyType.SkillDmgBounus] = refActor.SkillDmgBounus;
            ugcProperties[ActorPropertyType.PhysDmgBounus] = refActor.PhysDmgBounus;
            ugcProperties[ActorPropertyType.MagicDmgBounus] = refActor.MagicDmgBounus;
            ugcProperties[ActorPropertyType.SuperArmorDmgBounus] = refActor.SuperArmorDmgBounus;
            ugcProperties[ActorPropertyType.TeamSkillEnergeBounus] = refActor.TeamSkillEnergeBounus;
            ugcProperties[ActorPropertyType.NormalAtkLeech] = refActor.NormalAtkLeech;
            ugcProperties[ActorPropertyType.SkillLeech] = refActor.SkillLeech;
            ugcProperties[ActorPropertyType.CritResist] = refActor.CritResist;
            ugcProperties[ActorPropertyType.CritDmgResist] = refActor.CritDmgResist;
            ugcProperties[ActorPropertyType.HPRegen] = refActor.HPRegen;
            ugcProperties[ActorPropertyType.CureBounus] = refActor.CureBounus;
            ugcProperties[ActorPropertyType.CureFix] = refActor.CureFix;
            ugcProperties[ActorPropertyType.DmgRefelect] = refActor.DmgRefelect;
            ugcProperties[ActorPropertyType.NormalAtkDmgReduction] = refActor.NormalAtkDmgReduction;
            ugcProperties[ActorPropertyType.SkillDmgReduction] = refActor.SkillDmgReduction;
            ugcProperties[ActorPropertyType.PhysDmgReduction] = refActor.PhysDmgReduction;
            ugcProperties[ActorPropertyType.MagicDmgReduction] = refActor.MagicDmgReduction;
            ugcProperties[ActorPropertyType.SuperArmorDmgReduction] = refActor.SuperArmorDmgReduction;
            ugcProperties[ActorPropertyType.SuperArmor] = refActor.SuperArmor;
            ugcProperties[ActorPropertyType.AngerBounus] = refActor.AngerBounus;
            ugcProperties[ActorPropertyType.PoisonReduce] = refActor.poisonReduce;
            ugcProperties[ActorPropertyType.BurnReduce] = refActor.burnReduce;
            ugcProperties[ActorPropertyType.BleedReduce] = refActor.bleedReduce;
            ugcProperties[ActorPropertyType.PlagueReduce] = refActor.plagueReduce;
            testFunction();

            // Each conversion reads the attribute held in _properties at that moment, which is the
            // base value written above unless an earlier conversion targets that attribute. For
            // example, level 10, Strength 21 and rate 2 give 9 * 21 * 2 = 378, added untruncated
            // to the internal, basic, total and UGC layers.
            for (int i = 0; i < refActor.StrConvertType.Count; i++)
            {
                float value = (_level.Value - 1) * (_properties[ActorPropertyType.Strength] * refActor.StrConvertValue[i]);
                CalculateInternalProperties(refActor.StrConvertType[i], value);
                CalculateUGCProperties(refActor.StrConvertType[i], value);
            }

            for (int i = 0; i < refActor.DexConvertType.Count; i++)
            {
                float value = (_level.Value - 1) * (_properties[ActorPropertyType.Dexterity] * refActor.DexConvertValue[i]);
                CalculateInternalProperties(refActor.DexConvertType[i], value);
                CalculateUGCProperties(refActor.DexConvertType[i], value);
            }

            for (int i = 0; i < refActor.IntConvertType.Count; i++)
            {
                float value = (_level.Value - 1) * (_properties[ActorPropertyType.Intelligence] * refActor.IntConvertValue[i]);
                CalculateInternalProperties(refActor.IntConvertType[i], value);
                CalculateUGCProperties(refActor.IntConvertType[i], value);
            }

            for (int i = 0; i < refActor.ConConvertType.Count; i++)
            {
                float value = (_level.Value - 1) * (_properties[ActorPropertyType.Constitution] * refActor.ConConvertValue[i]);
                CalculateInternalProperties(refActor.ConConvertType[i], value);
                CalculateUGCProperties(refActor.ConConvertType[i], value);
            }
            testFunction();

            // Fixed runes and uncommon values of every rank below the current one go through the
            // internal layer, so they also raise basicProperties.
            for (int rank = 0; rank < _rankLevel.Value; rank++)
            {
                refRank = RefRankInfo.GetRefData(hero_id, rank);
                for (int j = 0; j < refRank.RuneID.Count; j++)
                {
                    if (refRank.RuneID[j] == 0)
                        continue;
                    RefRune refRune = RefRune.GetRefData(refRank.RuneID[j]);
                    for (int i = 0; i < refRune.AttributeType.Count; i++)
                    {
                        CalculateInternalProperties(refRune.AttributeType[i], refRune.AttributeValue[i]);
                    }
                }
                for (int i = 0; i < refRank.UnCommonAttributeType.Count; i++)
                {
                    CalculateInternalProperties(refRank.UnCommonAttributeType[i], refRank.UnCommonAttributeValue);
                }
            }
            testFunction();

            // Equipped runes count only for slot indexes below the RuneID count of refRank. After
            // the loop above, refRank holds the row for RankLevel - 1, or the current rank's row
            // when RankLevel is 0.
            for (int j = 0; j < _runeIds.Count; j++)
            {
                if (j < refRank.RuneID.Count)
                {
                    if (_runeIds[j] == 0)
                        continue;
                    RefRune refRune = RefRune.GetRefData(_runeIds[j]);
                    for (int i = 0; i < refRune.AttributeType.Count; i++)
                    {
                        CalculateRuneProperties(refRune.AttributeType[i], refRune.AttributeValue[i]);
                    }
                }
            }

            // Training enters the basic layer, so percentage bonuses that follow also scale with
            // it.
            CalculateTrainProperties(ActorPropertyType.MaxHp, MaxHpTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.PhysAtk, PhyAttTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.PhysDef, PhyDefTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.MagicAtk, MagicAttTrainData.Value);
            CalculateTrainProperties(ActorPropertyType.MagicDef, MagicDefTrainData.Value);
            testFunction();

            // Advance percentages read basicProperties after runes and training have been added.
            // The result goes to the rune-rank layer and the total, not back into basic.
            // basicProperties must already hold each advance type.
            for (int rank = 0; rank < _rankLevel.Value; rank++)
            {
                RefRankInfo refRankInfo = RefRankInfo.GetRefData(hero_id, rank);
                for (int i = 0; i < refRankInfo.AdvanceAttributeType.Count; i++)
                {
                    float addtionValue = basicProperties[refRankInfo.AdvanceAttributeType[i]] * refRankInfo.AdvanceAttributePercentage / 10000;
                    CalculateRuneRankProperties(refRankInfo.AdvanceAttributeType[i], addtionValue);
                }
            }
            testFunction();
            // One breach row for the current break level gives each core stat basic * Per / 10000
            // + Base. For example, basic MaxHp 8000 with maxHpPer 500 and maxHpBase 100 adds 400 +
            // 100 = 500.
            if (BreakLevel.Value > 0)
            {
                RefHeroBreachSet breakSet = RefHeroBreachSet.GetRefData(BreakLevel.Value);
                float value = basicProperties[ActorPropertyType.MaxHp] * breakSet.maxHpPer * 0.0001f + breakSet.maxHpBase;
                CalculateBreakProperties(ActorPropertyType.MaxHp, value);
                value = basicProperties[ActorPropertyType.PhysAtk] * breakSet.physAtkPer * 0.0001f + breakSet.physAtkBase;
                CalculateBreakProperties(ActorPropertyType.PhysAtk, value);
                value = basicProperties[ActorPropertyType.MagicAtk] * breakSet.magicAtkPer * 0.0001f + breakSet.magicAtkBase;
                CalculateBreakProperties(ActorPropertyType.MagicAtk, value);
                value = basicProperties[ActorPropertyType.PhysDef] * breakSet.physDefPer * 0.0001f + breakSet.physDefBase;
                CalculateBreakProperties(ActorPropertyType.PhysDef, value);
                value = basicProperties[ActorPropertyType.MagicDef] * breakSet.magicDefPer * 0.0001f + breakSet.magicDefBase;
                CalculateBreakProperties(ActorPropertyType.MagicDef, value);
            }
            // Every talent row from break level 1 up to the current one applies. Flat values are
            // added as given, and percentage values add basic * varPer / 10000 for the listed
            // stat.
            for (int rank = 1; rank <= BreakLevel.Value; rank++)
            {
                float value = 0;
                RefHeroTalentSet talentSet = RefHeroTalentSet.GetRefData(hero_id, rank);
                for (int i = 0; i < talentSet.varValue.Count; i++)
                {
                    value = talentSet.varValue[i];
                    CalculateTalentProperties(talentSet.varValueList[i], value);
                }
                for (int i = 0; i < talentSet.varPer.Count; i++)
                {
                    value = basicProperties[talentSet.varPerList[i]] * talentSet.varPer[i] * 0.0001f;
                    CalculateTalentProperties(talentSet.varPerList[i], value);
                }
            }
            // Buildings count only when they can be stationed, have a level above 0 and have a
            // point level above 0. The flat attribute and the percent attribute of the row are
            // both added as plain values. Nothing here depends on this hero, so every recalculated
            // hero receives the same building bonuses.
            MainCityModel buildingModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
            List<BuildingData> buildingList = buildingModel.GetAllBuildingData();
            for (int i = 0; i < buildingList.Count; i++)
            {
                BuildingData bData = buildingList[i];
                RefBuildingInfo refBuilding = RefBuildingInfo.GetRefData(bData.buildingId);
                if (refBuilding.CanBeStationed && bData.level.Value > 0 && bData.pointLevel > 0)
                {
                    RefBuildingAttribute refBuildingAttribute = RefBuildingAttribute.GetRefdata(bData.buildingId, bData.pointLevel);
                    CalculateBuildingProperties(refBuildingAttribute.AttributeType, refBuildingAttribute.AttributeNum);
                    CalculateBuildingProperties(refBuildingAttribute.AttributePercentType, refBuildingAttribute.AttributePercentNum);
                }
            }
            testFunction();

            // Weapon levels 1 through the current level each add their attrValue to every
            // attribute the row lists. The value goes straight into _properties, and a missing key
            // is created first.
            for (int i = 1; i <= uniqueWeaponLevel.Value; i++)
            {

                var refUg = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(hero_id, i));

                float addNum = refUg.attrValue;
                for (int j = 0; j < refUg.attributeList.Count; j++)
                {
                    if (!_properties.ContainsKey(refUg.attributeList[j]))
                        _properties.Add(refUg.attributeList[j], 0);

                    _properties[refUg.attributeList[j]] += addNum;
                }
            }
            List<HeroEquip> heroEquipList = new List<HeroEquip>();
            for (int j = 0; j < HeroEquipSlotList.Count; j++)
            {
                if (HeroEquipSlotList[j].Equip.Value != null)
                {
                    heroEquipList.Add(HeroEquipSlotList[j].Equip.Value);
                }
            }
            for (int j = 0; j < heroEquipList.Count; j++)
            {
                // Items in slots 4 and 5 take the pyx formula. Every other item takes the standard
                // formula plus random attributes, refinement and glyphs.
                if (heroEquipList[j].refEquipData.Slot == 4 || heroEquipList[j].refEquipData.Slot == 5)
                {
                    for (int i = 0; i < heroEquipList[j].refEquipData.BaseAttributeType.Count; i++)
                    {
                        CalculateEquipProperties(heroEquipList[j].refEquipData.BaseAttributeType[i], heroEquipList[j].refEquipData.GetPyxBasePropertyValue(i, heroEquipList[j].EnchantLvl.Value, heroEquipList[j].PyxBreakLv.Value));
                    }
                    // From pyx break level 1 on an item of quality 4 or higher, each special
                    // attribute adds coefficient / 10000 of its basic value. For example,
                    // coefficient 1500 on basic 2000 adds 300.
                    if (heroEquipList[j].PyxBreakLv.Value > 0 && heroEquipList[j].Item.UniformRefdata.Quality >= 4)
                    {
                        for (int i = 0; i < heroEquipList[j].refEquipData.SpecialAttributeType.Count; i++)
                        {
                            RefPyxBreak pyxBreak = RefPyxBreak.GetRefData(heroEquipList[j].Item.UniformRefdata.Quality, heroEquipList[j].PyxBreakLv.Value);
                            float value = pyxBreak.coefficient * 0.0001f * basicProperties[heroEquipList[j].refEquipData.SpecialAttributeType[i]] ;
                            CalculateEquipProperties(heroEquipList[j].refEquipData.SpecialAttributeType[i], value);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < heroEquipList[j].refEquipData.BaseAttributeType.Count; i++)
                    {
                        CalculateEquipProperties(heroEquipList[j].refEquipData.BaseAttributeType[i], heroEquipList[j].refEquipData.GetBasePropertyValue(i, heroEquipList[j].EnchantLvl.Value, heroEquipList[j].RefineLv.Value, heroEquipList[j].StarLv.Value, heroEquipList[j].StarPhase.Value, heroEquipList[j].UnlockSlotLevel));
                    }
                    // Each random attribute maps its id to a stat type through the item's equip
                    // data and adds its stored value.
                    for(var i=0;i<heroEquipList[j].equipRandAttrList.Count;i++)
                    {
                        ActorPropertyType type = heroEquipList[j].refEquipData.GetRandomPropertyName(heroEquipList[j].equipRandAttrList[i]._id);
                        int value = heroEquipList[j].equipRandAttrList[i]._value;
                        CalculateEquipProperties(type, value);
                    }
                    // Refinement from level 1 adds the special attribute of the row for quality,
                    // slot and refine level.
                    if (heroEquipList[j].RefineLv.Value > 0)
                    {
                        RefEqurefine refEqurefine = RefEqurefine.GetRefData(heroEquipList[j].Item.UniformRefdata.Quality, heroEquipList[j].refEquipData.Slot, heroEquipList[j].RefineLv.Value);
                        CalculateEquipProperties(refEqurefine.specialAttributeType, refEqurefine.specialAttributeValue);
                    }
                    if (heroEquipList[j].Item.UniformRefdata.Quality >= 4)
                    {
                        for (int i = 0; i < heroEquipList[j].EquipGlyphs.Count; i++)
                        {
                            if (heroEquipList[j].EquipGlyphs[i].SlotItemID != 0)
                            {
                                RefGlyphs refGlyphs = RefGlyphs.GetRefData(heroEquipList[j].EquipGlyphs[i].SlotItemID);
                                RefGlyphsUp refGlyphsUp = RefGlyphsUp.GetRefData(refGlyphs.quality * 100 + heroEquipList[j].EquipGlyphs[i].Level);

                                float value;

                                // Glyph values follow the same formula as the preview, but are
                                // kept as floats here instead of being truncated to int.
                                value = refGlyphs.ifPer != 0 ? (float)(System.Math.Round(refGlyphs.value, 2) * (1 + refGlyphsUp.growth) * 10000) : (float)(refGlyphs.value * (1 + refGlyphsUp.growth));

                                CalculateEquipProperties(refGlyphs.attr, value);
                            }
                        }
                    }
                }
            }
            // Suit tiers work as in the preview. Two, three or four matching pieces unlock
            // cumulative tiers, and counts of 1 or above 4 add nothing.
            Dictionary<int, int> heroSuit = new Dictionary<int, int>();

            for (int i = 0; i < HeroEquipSlotList.Count; i++)
            {
                if (HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID != 0)
                {
                    RefEquipSuit refEqS = RefEquipSuit.GetRefData(HeroEquipSlotList[i].Equip.Value.refEquipData.SuitID);
                    if (refEqS != null)
                    {
                        if (heroSuit.ContainsKey(refEqS.suitId))
                            heroSuit[refEqS.suitId]++;
                        else
                            heroSuit.Add(refEqS.suitId, 1);
                    }
                }
            }

            List<int> suitNum = new List<int>(heroSuit.Keys);

            for (int i = 0; i < suitNum.Count; i++)
            {
                RefEquipSuit refEqS = RefEquipSuit.GetRefData(suitNum[i]);
                if (refEqS != null)
                {
                    if (heroSuit[suitNum[i]] == 2)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.twoSuitKey[j], refEqS.twoSuitItem[j]);
                        }
                    }
                    else if (heroSuit[suitNum[i]] == 3)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.twoSuitKey[j], refEqS.twoSuitItem[j]);
                        }
                        for (int j = 0; j < refEqS.threeSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.threeSuitKey[j], refEqS.threeSuitItem[j]);
                        }
                    }
                    else if (heroSuit[suitNum[i]] == 4)
                    {
                        for (int j = 0; j < refEqS.twoSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.twoSuitKey[j], refEqS.twoSuitItem[j]);
                        }
                        for (int j = 0; j < refEqS.threeSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.threeSuitKey[j], refEqS.threeSuitItem[j]);
                        }
                        for (int j = 0; j < refEqS.fourSuitKey.Count; j++)
                        {
                            CalculateEquipProperties(refEqS.fourSuitKey[j], refEqS.fourSuitItem[j]);
                        }
                    }
                }
            }

            // For each row hero_id * 100 + k, the result is stored in heroAffinityLevelArray[k -
            // 1]. Rows of any type other than hero or pyx leave their entry unchanged.
            for (int k = 1; k <= 5; k++)
            {
                int affinityKeyID = hero_id * 100 + k;
                RefHeroAffinity refHeroAffinity = RefHeroAffinity.GetRefData(affinityKeyID);
                // Hero rows start from this hero's own star and drop to the lowest star among
                // linked heroes. A linked hero that is missing or inactive sets the level to 0.
                // For example, own star 4 with linked stars 5 and 3 gives 3.
                int affinityLevel = _starLevel.Value;
                if (refHeroAffinity.type == HeroAffinityType.hero)
                {
                    for (int i = 0; i < refHeroAffinity.toId.Count; i++)
                    {
                        DataHero otherHero;
                        if (HeroPersistent.HeroDict.TryGetValue(refHeroAffinity.toId[i], out otherHero))
                        {
                            if (otherHero._actived.Value)
                            {
                                if (affinityLevel > otherHero._starLevel.Value)
                                {
                                    affinityLevel = otherHero._starLevel.Value;
                                }
                            }
                            else
                            {
                                affinityLevel = 0;
                            }
                        }
                        else
                        {
                            affinityLevel = 0;
                        }
                    }
                    if (affinityLevel != 0)
                    {
                        // The factor (level - 1) * LvFix + Base multiplies the basic value. For
                        // example, level 3, LvFix 0.02, Base 0.05 and basic 1000 give 0.09 * 1000
                        // = 90.
                        float valueFactor = (affinityLevel - 1) * refHeroAffinity.LvFix + refHeroAffinity.Base;
                        float value = valueFactor * basicProperties[refHeroAffinity.attributeType];
                        CalculateAffinityProperties(refHeroAffinity.attributeType, value);
                        heroAffinityLevelArray[k - 1] = affinityLevel;
                    }
                    else
                    {
                        heroAffinityLevelArray[k - 1] = 0;
                    }
                }
                else if (refHeroAffinity.type == HeroAffinityType.pyx)
                {
                    // Pyx rows take the lowest pyx break level among worn items that match each
                    // target. A target that is not worn makes the level -1, and 99 remains when
                    // the row has no targets. A level of 0 is valid here and gives the factor Base
                    // - LvFix.
                    affinityLevel = 99;
                    for (int i = 0; i < refHeroAffinity.toId.Count; i++)
                    {
                        bool conditionReach = false;
                        for (int j = 0; j < HeroEquipSlotList.Count; j++)
                        {
                            if (HeroEquipSlotList[j].Equip.Value.Item.UniformRefdata.ItemID == refHeroAffinity.toId[i])
                            {
                                conditionReach = true;
                                if (affinityLevel > HeroEquipSlotList[j].Equip.Value.PyxBreakLv.Value)
                                {
                                    affinityLevel = HeroEquipSlotList[j].Equip.Value.PyxBreakLv.Value;
                                }
                            }
                        }
                        if (!conditionReach)
                        {
                            affinityLevel= -1;
                        }
                    }
                    if (affinityLevel != -1 && affinityLevel != 99)
                    {
                        float valueFactor = (affinityLevel - 1) * refHeroAffinity.LvFix + refHeroAffinity.Base;
                        float value = valueFactor * basicProperties[refHeroAffinity.attributeType];
                        CalculateAffinityProperties(refHeroAffinity.attributeType, value);
                        heroAffinityLevelArray[k - 1] = affinityLevel;
                    }
                    else
                    {
                        heroAffinityLevelArray[k - 1] = -1;
                    }
                }
            }
            testFunction();

            // Card-rate bonuses are added onto the total only. Each such stat must already be a
            // key of _properties.
            var e = ugcCardRate.GetEnumerator();

            while (e.MoveNext())
            {
                _properties[e.Current.Key] += ugcCardRate[e.Current.Key];
            }
            testFunction();

            // Combat power reads the finished totals, so it must run after every layer has been
            // added.
            CalculateHeroCombatPower();

            // Hp is refilled to MaxHp after every recalculation.
            _properties[ActorPropertyType.Hp] = _properties[ActorPropertyType.MaxHp];
        }

        /// <summary>
        /// Turns the totals and skill levels into one integer. Each skill adds (level - 1) times a
        /// per-skill row. Rows 1 to 6 match moba 1, moba 2, rage 1, rage 2, rage 3 and special, so
        /// skills at level 1 add nothing. The attack part is scaled by the percent sum, then the
        /// defence part and the flat sum are added.
        /// </summary>
        private void CalculateHeroCombatPower()
        {
            RefActor refActor = RefActor.GetRefData(hero_id);
            float attPower = 0;
            float armorPower = 0;
            int power = 0;
            // All six stagger flags are 1 when the hero resists stagger and 0 otherwise. Each flag
            // is weighted by its own RefProperties row.
            int resist_0_15 = refActor.StaggerResist ? 1 : 0;
            int resist_15_20 = refActor.StaggerResist ? 1 : 0;
            int resist_20_30 = refActor.StaggerResist ? 1 : 0;
            int resist_30_40 = refActor.StaggerResist ? 1 : 0;
            int resist_40_50 = refActor.StaggerResist ? 1 : 0;
            int resist_50_75 = refActor.StaggerResist ? 1 : 0;

            float skillPowerFix = (skillTrainData.mobaLevel01 - 1) * RefHeroSkillPower.GetRefData(1).powPer + (skillTrainData.mobaLevel02 - 1) * RefHeroSkillPower.GetRefData(2).powPer
                + (skillTrainData.specialLevel - 1) * RefHeroSkillPower.GetRefData(6).powPer + (skillTrainData.rageLevel01 - 1) * RefHeroSkillPower.GetRefData(3).powPer
                + (skillTrainData.rageLevel02 - 1) * RefHeroSkillPower.GetRefData(4).powPer + (skillTrainData.rageLevel03 - 1) * RefHeroSkillPower.GetRefData(5).powPer;

            int skillPower = (skillTrainData.mobaLevel01 - 1) * RefHeroSkillPower.GetRefData(1).powAbs + (skillTrainData.mobaLevel02 - 1) * RefHeroSkillPower.GetRefData(2).powAbs +
                + (skillTrainData.specialLevel - 1) * RefHeroSkillPower.GetRefData(6).powAbs + (skillTrainData.rageLevel01 - 1) * RefHeroSkillPower.GetRefData(3).powAbs 
                + (skillTrainData.rageLevel02 - 1) * RefHeroSkillPower.GetRefData(4).powAbs + (skillTrainData.rageLevel03 - 1) * RefHeroSkillPower.GetRefData(5).powAbs;

            // Crit uses an offset of 1000, CritDmg 20000 and AtkSpeedBounus 3000, so only the part
            // above those baselines scores. The other attack stats score from zero.
            attPower =
    // 攻击力
    GetPropertiesCombatPowerFix(ActorPropertyType.PhysAtk, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.MagicAtk, 0) +
    // 暴击
    GetPropertiesCombatPowerFix(ActorPropertyType.Crit, 1000) +
    GetPropertiesCombatPowerFix(ActorPropertyType.CritDmg, 20000) +
    // 攻击
    GetPropertiesCombatPowerFix(ActorPropertyType.PhysDmgBounus, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.MagicDmgBounus, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkDmgBounus, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.SkillDmgBounus, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.SuperArmorDmgBounus, 0) +
    // 攻击穿透
    GetPropertiesCombatPowerFix(ActorPropertyType.PhysDefIgnore, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.MagicDefIgnore, 0) +
    // 公共冷却
    GetPropertiesCombatPowerFix(ActorPropertyType.CoolDown, 0) +
    // 攻击速度
    GetPropertiesCombatPowerFix(ActorPropertyType.AtkSpeedBounus, 3000) +
    // 群攻蓄力
    GetPropertiesCombatPowerFix(ActorPropertyType.TeamSkillEnergeBounus, 0) +
    // 怒气获取
    GetPropertiesCombatPowerFix(ActorPropertyType.AngerBounus, 0) +
    // 伤害反射
    GetPropertiesCombatPowerFix(ActorPropertyType.DmgRefelect, 0);

            // Defence stats score from zero. MovementSpeedBounus uses the default offset of 0.
            armorPower =
    // 物防力
    GetPropertiesCombatPowerFix(ActorPropertyType.PhysDef, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.MagicDef, 0) +
    // 血量上限
    GetPropertiesCombatPowerFix(ActorPropertyType.MaxHp, 0) +
    // 吸疗
    GetPropertiesCombatPowerFix(ActorPropertyType.CureBounus, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.CureFix, 0) +
    // 伤害吸取
    GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkLeech, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.SkillLeech, 0) +
    // 超级装甲
    GetPropertiesCombatPowerFix(ActorPropertyType.MaxSuperArmor, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.SuperArmorDmgReduction, 0) +
    // 抗暴击
    GetPropertiesCombatPowerFix(ActorPropertyType.CritDmgResist, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.CritResist, 0) +
    // 减伤
    GetPropertiesCombatPowerFix(ActorPropertyType.PhysDmgReduction, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.MagicDmgReduction, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.NormalAtkDmgReduction, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.SkillDmgReduction, 0) +
    resist_0_15 * RefProperties.GetRefData(48).valueFix +
    resist_15_20 * RefProperties.GetRefData(49).valueFix +
    resist_20_30 * RefProperties.GetRefData(50).valueFix +
    resist_30_40 * RefProperties.GetRefData(51).valueFix +
    resist_40_50 * RefProperties.GetRefData(52).valueFix +
    resist_50_75 * RefProperties.GetRefData(53).valueFix +
    GetPropertiesCombatPowerFix(ActorPropertyType.PoisonReduce, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.BurnReduce, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.BleedReduce, 0) +
    GetPropertiesCombatPowerFix(ActorPropertyType.PlagueReduce, 0) +
    // 额外
    GetPropertiesCombatPowerFix(ActorPropertyType.MovementSpeedBounus);

            // For example, attPower 1000, skillPowerFix 0.2, armorPower 800 and skillPower 50 give
            // 1000 * 1.2 + 800 + 50 = 2050, truncated to int.
            power = (int)(attPower * (1 + skillPowerFix) + armorPower + skillPower);
            __fight_power.Value = power;
        }

        /// <summary>
        /// Scores one stat as (total - offset) * valueFix, using the RefProperties row whose id is
        /// the enum value. It gives 0 when no row exists. The five core stats are truncated before
        /// scaling, so PhysAtk 123.7 with valueFix 2 scores 246. The stat must already be a key of
        /// _properties.
        /// </summary>
        private float GetPropertiesCombatPowerFix(ActorPropertyType _type, float _propertiesValueFix = 0)
        {
            float result = 0;
            float nowValue = _properties[_type] - _propertiesValueFix;
            RefProperties refProperties = RefProperties.GetRefData((int)_type);
            if (refProperties != null)
            {
                if (refProperties.ifPer)
                {
                    result = nowValue * refProperties.valueFix;
                }
                else
                {
                    if (_type == ActorPropertyType.PhysAtk ||
                        _type == ActorPropertyType.MagicAtk ||
                        _type == ActorPropertyType.MaxHp ||
                        _type == ActorPropertyType.MagicDef ||
                        _type == ActorPropertyType.PhysDef)
                    {
                        result = (int)nowValue * refProperties.valueFix;
                    }
                    else
                    {
                        result = nowValue * refProperties.valueFix;
                    }
                }
            }
            return result;


        }
        /// <summary>
        /// Adds to the UGC layer only, creating the key at 0 when it is missing.
        /// </summary>
        private void CalculateUGCProperties(ActorPropertyType _type, float _value)
        {
            if (!ugcProperties.ContainsKey(_type))
            {
                ugcProperties.Add(_type, 0);
            }
            ugcProperties[_type] += _value;
        }
        /// <summary>
        /// Adds to the internal, basic and combined maps, so the value also becomes a base for
        /// later percentage bonuses.
        /// </summary>
        private void CalculateInternalProperties(ActorPropertyType _type, float _value)
        {
            if (!internalProperties.ContainsKey(_type))
            {
                internalProperties.Add(_type, 0);
            }
            internalProperties[_type] += _value;

            if (!basicProperties.ContainsKey(_type))
            {
                basicProperties.Add(_type, 0);
            }
            basicProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the rune, basic and combined maps, so equipped runes also feed later percentage
        /// bonuses.
        /// </summary>
        private void CalculateRuneProperties(ActorPropertyType _type, float _value)
        {
            if (!runeProperties.ContainsKey(_type))
            {
                runeProperties.Add(_type, 0);
            }
            runeProperties[_type] += _value;

            if (!basicProperties.ContainsKey(_type))
            {
                basicProperties.Add(_type, 0);
            }
            basicProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the rune-rank layer and the total only, so advance bonuses never feed other
        /// percentages.
        /// </summary>
        private void CalculateRuneRankProperties(ActorPropertyType _type, float _value)
        {
            if (!runeRankProperties.ContainsKey(_type))
            {
                runeRankProperties.Add(_type, 0);
            }
            runeRankProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the training, basic and combined maps, so training also feeds later percentage
        /// bonuses.
        /// </summary>
        private void CalculateTrainProperties(ActorPropertyType _type, float _value)
        {
            if (!trainProperties.ContainsKey(_type))
            {
                trainProperties.Add(_type, 0);
            }
            trainProperties[_type] += _value;

            if (!basicProperties.ContainsKey(_type))
            {
                basicProperties.Add(_type, 0);
            }
            basicProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the building layer and the total only.
        /// </summary>
        private void CalculateBuildingProperties(ActorPropertyType _type, float _value)
        {
            if (!building_properties.ContainsKey(_type))
            {
                building_properties.Add(_type, 0);
            }
            building_properties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;

        }
        /// <summary>
        /// Adds to the break layer and the total only, so breach bonuses are not compounded by
        /// later percentages.
        /// </summary>
        private void CalculateBreakProperties(ActorPropertyType _type, float _value)
        {
            if (!breakProperties.ContainsKey(_type))
            {
                breakProperties.Add(_type, 0);
            }
            breakProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the talent layer and the total only.
        /// </summary>
        private void CalculateTalentProperties(ActorPropertyType _type, float _value)
        {
            if (!talentProperties.ContainsKey(_type))
            {
                talentProperties.Add(_type, 0);
            }
            talentProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the equipment layer and the total. The preview's pyx and affinity steps subtract
        /// this layer from the current total.
        /// </summary>
        private void CalculateEquipProperties(ActorPropertyType _type, float _value)
        {
            if (!_equip_properties.ContainsKey(_type))
            {
                _equip_properties.Add(_type, 0);
            }
            _equip_properties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Same writes as CalculateEquipProperties, into the same equipment layer.
        /// </summary>
        private void CalculateEquipRandomProperties(ActorPropertyType _type, float _value)
        {
            if (!_equip_properties.ContainsKey(_type))
            {
                _equip_properties.Add(_type, 0);
            }
            _equip_properties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Adds to the affinity layer and the total only.
        /// </summary>
        private void CalculateAffinityProperties(ActorPropertyType _type, float _value)
        {
            if (!affinityProperties.ContainsKey(_type))
            {
                affinityProperties.Add(_type, 0);
            }
            affinityProperties[_type] += _value;

            if (!_properties.ContainsKey(_type))
            {
                _properties.Add(_type, 0);
            }
            _properties[_type] += _value;
        }
        /// <summary>
        /// Asks the server for the next star step. All local changes happen in OnRecv_HeroAddStar.
        /// </summary>
        public void HeroUpgradeStarLevel()
        {
            ProtoSender.Send_HeroAddStar((ushort)hero_id, OnRecv_HeroAddStar);
        }

        private void OnRecv_HeroAddStar(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpOk:
                    {
                        // The phase advances while it stays within the current star's maximum
                        // phase. Past that, the phase wraps to 0 and the star rises. For example,
                        // with maximum phase 4, phase 2 becomes 3, and phase 4 becomes phase 0 of
                        // the next star.
                        int phase = (Phase.Value + 1) <= RefStarLevel.GetHeroMaxPhaseLevel(_starLevel.Value) ? (Phase.Value + 1) : 0;
                        int star = (phase == 0) ? (_starLevel.Value + 1) : (_starLevel.Value);
                        _phase.Value = phase;
                        bool shouldRecalulateChildHero = false;
                        if (_starLevel.Value != star)
                            shouldRecalulateChildHero = true;

                        _starLevel.Value = star;
                        CalculateProperties();
                        // Only a star change matters to other heroes, because their hero-type
                        // affinity rows read this hero's star. The heroes linked to this one are
                        // recalculated after this hero.
                        if (shouldRecalulateChildHero)
                        {
                            ReftoAffinity refHeroRelate = ReftoAffinity.GetRefData(hero_id);
                            if (refHeroRelate != null)
                            {
                                for (int i = 0; i < refHeroRelate.heroList.Count; i++)
                                {
                                    BizHero.CalculateProperties(refHeroRelate.heroList[i]);
                                }
                            }
                        }

                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                        MsgSender.SendMsg(SendType.HeroStarUpSuccess);
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄升星失败");
                    break;
            }
        }
        /// <summary>
        /// One entry per exp-book request that still waits for a reply. The handlers use only the
        /// number of entries.
        /// </summary>
        private List<int> __record_item_id = new List<int>();
        public void HeroUpgradeLevel(int _item_id, int _count)
        {
            // oldLevel is captured only when no request is pending, so a burst of requests reports
            // the total level gain once the last reply arrives.
            if (__record_item_id.Count == 0)
            {
                oldLevel = _level.Value;
            }
            __record_item_id.Add(_item_id);
                   
            HeroAttributeWin.isInquiringExpBook = true;
            ProtoSender.Send_HeroUpgrade((ushort)hero_id, (ushort)_item_id, (ushort)_count, OnRecv_HeroUpgrade);
        }
        private void OnRecv_HeroUpgrade(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.HeroUpgradeOk:
                    {
                        NetClient.HeroUpgradeOk heroUpgradeOk = new NetClient.HeroUpgradeOk();
                        _protoRecv.UnPack(heroUpgradeOk);
                        bool shouldRecalculate = false;

                        // Recalculation runs only when the level changed, because exp alone
                        // changes no stat.
                        if (_level.Value != heroUpgradeOk._level)
                            shouldRecalculate = true;

                        _level.Value = heroUpgradeOk._level;
                        _exp.Value = (int)heroUpgradeOk._exp;
                        // Each success or failure reply removes one pending entry. Replies with
                        // other codes remove none.
                        __record_item_id.Remove(__record_item_id[0]);
                        if (shouldRecalculate == true)
                            CalculateProperties(); 
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                        if (__record_item_id.Count == 0)
                        {
                            // When the last pending reply arrives, the total gain since oldLevel
                            // is reported. For example, a rise from 12 to 15 sends true with 3. If
                            // the level did not change, it sends false.
                            if (oldLevel != _level.Value)
                            {
                                MsgSender.SendMsg(SendType.HeroExpChange, true, _level.Value - oldLevel);
                            }
                            else
                            {
                                MsgSender.SendMsg(SendType.HeroExpChange, false);
                            }
                            oldLevel = _level.Value;
                        }
                        CatDebugger.Log(string.Format("为英雄" + hero_id + "使用经验书成功 => 等级 : {0}, 当前经验 : {1}, 使用了 {2} 本经验书", heroUpgradeOk._level, heroUpgradeOk._exp, heroUpgradeOk._cost_quantity));
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄升级失败");
                    __record_item_id.Remove(__record_item_id[0]);
                    break;
            }
            // The inquiry flag clears on any reply, even while other requests are still pending.
            HeroAttributeWin.isInquiringExpBook = false;
        }
        /// <summary>
        /// Slot index of the latest inlay request. The reply handler uses whatever index was stored
        /// last.
        /// </summary>
        int _selected_slot_idx;
        public void HeroRuneInlay(int _rune_id, int _slot_idx)
        {
            _selected_slot_idx = _slot_idx;
            CatDebugger.Log(string.Format("准备为ID为 {0} 的英雄镶嵌 ： {1}槽 , ID为 {2} 的符文", hero_id, _slot_idx, _rune_id));
            ProtoSender.Send_HeroAddRune((ushort)hero_id, (ushort)_rune_id, (byte)_slot_idx, OnRecv_HeroAddRune);
        }

        private void OnRecv_HeroAddRune(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpOk:
                    {
                        // The inlaid rune id is taken from the current rank's table for that slot,
                        // not from the reply.
                        RefRankInfo refRank = RefRankInfo.GetRefData(hero_id, _rankLevel.Value);
                        int newRuneId = refRank.GetRuneID(_selected_slot_idx);
                        _runeIds[_selected_slot_idx] = newRuneId;
                        WinMsg.SendMsg(WinMsgType.SingleRuneInlay);
                        CalculateProperties();
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄槽位添加符文失败");
                    break;
            }
        }
        /// <summary>
        /// Callback for the latest one-key inlay. A later call replaces it.
        /// </summary>
        private Action<bool> heroOneKeyInlayCallBack;
        public void HeroOneKeyInlay(Action<bool> _callBack)
        {
            heroOneKeyInlayCallBack = _callBack;
            ProtoSender.Send_HeroOnekeyInlay((ushort)hero_id, OnRecv_HeroOnekeyInlay);
        }

        private void OnRecv_HeroOnekeyInlay(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.HeroAddRuneOnekeyOk:
                    {
                        NetClient.HeroAddRuneOnekeyOk heroAddRuneOnekeyOk = new NetClient.HeroAddRuneOnekeyOk();
                        _protoRecv.UnPack(heroAddRuneOnekeyOk);
                        CatDebugger.Log(string.Format("_rank : {0}, _runes : {1}", heroAddRuneOnekeyOk._rank, heroAddRuneOnekeyOk._runes));
                        int newRuneCount = 0;
                        // The reply lists one rune id per slot, comma-separated, in slot order.
                        // Empty entries leave a slot unchanged, and only slots whose id actually
                        // changes are counted.
                        if (heroAddRuneOnekeyOk._runes.Length != 0)
                        {
                            string[] runes = heroAddRuneOnekeyOk._runes.Split(',');
                            for (int i = 0; i < runes.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(runes[i]))
                                {
                                    int newRuneId = int.Parse(runes[i]);
                                    if (_runeIds[i] != newRuneId)
                                    {
                                        _runeIds[i] = newRuneId;
                                        newRuneCount++;
                                    }

                                }
                            }
                        }
                        // The callback is invoked only with true, and only when at least one slot
                        // changed. Properties are recalculated on any success.
                        if (heroOneKeyInlayCallBack != null && newRuneCount > 0)
                        {
                            heroOneKeyInlayCallBack.Invoke(true);
                        }
                        CalculateProperties();
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                        WinMsg.SendMsg(WinMsgType.RuneInlayOnekey);
                        break;
                    }
                    
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄一键镶嵌失败");
                    break;
            }
        }

        /// <summary>
        /// Rune of the latest compose request. The reply reads it to name the result.
        /// </summary>
        private int __compose_rune_id;

        public void RuneCompose(int _rune_id)
        {
            __compose_rune_id = _rune_id;
                ProtoSender.Send_HeroRuneCompose((ushort)_rune_id, OnRecv_HeroRuneCompose);
        }

        private void OnRecv_HeroRuneCompose(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpOk:
                    RefUniformItem refcompose = RefUniformItem.GetRefdata(__compose_rune_id);
                    // The name is wrapped in the colour prefix for its quality and a closing color
                    // tag before it goes into the localized tip.
                    string message_name = string.Format("{0}{1}</color>", Constant.ColorString[refcompose.Quality], GameMessage.GetLang(refcompose.Name));
                    GameMessage.TipsMessage(string.Format(GameMessage.GetLang("$CombineCompleteTip"), message_name));
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄符文合成失败!");
                    break;
            }
        }

        public void HeroActive()
        {
            // _hero_id to _item_id
            int _item_id = RefCardShard.GetItemIdFromHeroId(hero_id);
            // Activation is requested by the shard item id that maps to this hero, not by the hero
            // id.
            ProtoSender.Send_HeroCompose((ushort)_item_id, OnRecv_HeroActive);
        }

        private void OnRecv_HeroActive(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                // Success arrives as an item-gain batch. Only the first hero in it is checked, and
                // a mismatching id stops the handler before any state changes.
                case NetClient.InCodes.GainItemBatch:
                    {
                        NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
                        _protoRecv.UnPack(gainItemBatch);
                        List<NetClient.HeroInfo1> heroList = gainItemBatch._hero_set;
                        if (heroList.Count > 0)
                        {
                            NetClient.HeroInfo1 heroInfo1 = heroList[0];
                            if (heroInfo1._hero_id != hero_id)
                            {
                                CatDebugger.LogWarning(string.Format("激活英雄{0}和下发英雄{1}不符合.", hero_id, heroInfo1._hero_id));
                                return;
                            }

                            _actived.Value = true;
                            if (Singleton<StageMgr>.Instance.Stage is MainStage)
                            {
                                MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                                mainStage.HeroRedPoint.NewHeroActive(hero_id);
                            }
                            _exp.Value = (int)heroInfo1._exp;
                            _level.Value = heroInfo1._level;
                            // _star packs star and phase as star * 10 + phase, so 32 gives star 3.
                            _starLevel.Value = heroInfo1._star / 10;

                            // The hero is recalculated first, so heroes linked to it see its new
                            // active state and star when their own affinities are recalculated.
                            ReftoAffinity refHeroRelate = ReftoAffinity.GetRefData(heroInfo1._hero_id);
                            CalculateProperties();
                            if (refHeroRelate != null)
                            {
                                for (int i = 0; i < refHeroRelate.heroList.Count; i++)
                                {
                                    BizHero.CalculateProperties(refHeroRelate.heroList[i]);
                                }
                            }
 
                            MsgSender.SendMsg(SendType.HeroActiveSuccess, hero_id, _starLevel.Value);
                            if (SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.IsValid())
                            {
                                SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.ShowNewHero(hero_id, _starLevel.Value, null, false, 0);
                            }
                            if (Singleton<StageMgr>.Instance.Stage is MainStage)
                            {
                                MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                                mainStage.HeroRedPoint.NewHeroActive(hero_id);
                            }
                        }
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄激活失败");
                    break;
            }
        }
        /// <summary>
        /// Asks the server for the next rank. OnRecv_HeroAddRank applies the result.
        /// </summary>
        public void HeroUpgradeRank()
        {
            ProtoSender.Send_HeroAddRank((ushort)hero_id, OnRecv_HeroAddRank);
        }

        private void OnRecv_HeroAddRank(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpOk:
                    {
                        // The row is read before the increment, so it describes the rank just
                        // completed. Reaching the maximum rank fills the six slots from that row's
                        // runes, with 0 past its count. Any other new rank empties all six slots.
                        RefRankInfo refRank = RefRankInfo.GetRefData(hero_id, _rankLevel.Value);
                        _rankLevel.Value += 1;
                        if (_rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
                        {
                            for (int i = 0; i < 6; i++)
                            {
                                _runeIds[i] = i < refRank.RuneID.Count ? refRank.RuneID[i] : 0;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 6; i++)
                            {
                                _runeIds[i] = 0;
                            }
                        }

                        CalculateProperties();
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroRune);
                        MsgSender.SendMsg(SendType.HeroRankLevelUpSuccess, hero_id);
                    }
                    break;
                case NetClient.InCodes.OpNg:
                    CatDebugger.Log("英雄升阶失败");
                    break;
            }
        }
        private int oldLevel = 0;

        private Action<bool, string> heroTrainRefreshCallBack;
        /// <summary>
        /// 请求英雄修改
        /// </summary>
        public void HeroTrainRefresh(byte _times, byte _type,Action<bool,string> _callBack)
        {
            // Sends a training roll request and keeps the callback for the reply. A later call
            // replaces a callback that is still waiting, and the callback is cleared after it
            // runs.
            heroTrainRefreshCallBack = _callBack;
            ProtoSender.Send_HeroTrainRefresh((ushort)hero_id, _times, _type, OnRecv_HeroTrainRefresh);
        }

        private void OnRecv_HeroTrainRefresh(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpNg:
                    {
                        GameMessage.TipsMessage("Receive heroTrainRefresh OpNg from server! ", 200, 1);
                        waitForSaveTrainResult = false;
                        if (heroTrainRefreshCallBack != null)
                        {
                            heroTrainRefreshCallBack(false, string.Empty);
                            heroTrainRefreshCallBack = null;
                        }
                    }
                    break;
                case NetClient.InCodes.HeroTrainRefreshOk:
                    {
                        NetClient.HeroTrainRefreshOk heroTrainRefreshOk = new NetClient.HeroTrainRefreshOk();
                        _protoRecv.UnPack(heroTrainRefreshOk);
                        // A successful roll leaves a result waiting for HeroTrainSave. The
                        // training values are not changed here.
                        waitForSaveTrainResult = true;
                        if (heroTrainRefreshCallBack != null)
                        {
                            heroTrainRefreshCallBack(true, heroTrainRefreshOk._temp_attr);
                            heroTrainRefreshCallBack = null;
                        }
                        MsgSender.SendMsg(SendType.HeroTrainSuccess, hero_id);
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);
                    }
                    break;
            }
        }


        /// <summary>
        /// Raised after any hero's training save succeeds. Because it is static, its subscribers
        /// are shared across all heroes.
        /// </summary>
        public static event HeroDataHandler HeroTrainEvent;
        public delegate void HeroDataHandler();

        private Action<bool, int> heroTrainSaveCallBack;
        /// <summary>
        /// 保存修改后的英雄属性
        /// </summary>
        public void HeroTrainSave(Action<bool, int> _callBack)
        {
            // Sends only when a roll is waiting. Otherwise nothing is sent and the callback is
            // never called.
            if (waitForSaveTrainResult)
            {
                heroTrainSaveCallBack = _callBack;
                ProtoSender.Send_HeroTrainSave((ushort)hero_id, OnRecv_HeroTrainSave);
            }
        }

        private void OnRecv_HeroTrainSave(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpNg:
                    {
                        if (heroTrainSaveCallBack != null)
                        {
                            heroTrainSaveCallBack(false, 0);
                            heroTrainSaveCallBack = null;
                        }
                    }
                    break;
                case NetClient.InCodes.OpOk:
                    {
                        // Only success clears the pending flag, so a failed save can be retried.
                        // This handler does not change the training values;
                        // BizHero.AddHeroTrainData adds deltas and recalculates.
                        waitForSaveTrainResult = false;
                        if (heroTrainSaveCallBack != null)
                        {
                            heroTrainSaveCallBack(true, hero_id);
                            heroTrainSaveCallBack = null;
                        }
                        MsgSender.SendMsg(SendType.HeroTrainSaveSuccess, hero_id);
                        HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroInfo);

                        if (HeroTrainEvent != null)
                        {
                            HeroTrainEvent();
                        }
                    }
                    break;
            }
        }

        private Action<bool,SkillTrainData> heroSkillLevelUpCallBack;

        /// <summary>
        /// 提升英雄技能
        /// </summary>
        public void HeroSkillLevelUp(SkillCategory _category, Action<bool, SkillTrainData> _callBack)
        {
            // Keeps the callback and asks the server to raise one skill category. The category is
            // sent as its byte value.
            heroSkillLevelUpCallBack = _callBack;
            ProtoSender.Send_HeroSkillLevelUp((ushort)hero_id, (byte)_category, OnRecv_HeroSkillLevelUp);
        }

        private void OnRecv_HeroSkillLevelUp(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpNg:
                    {
                        CatDebugger.Log("Receive heroSkillLevelUp OpNg from server! ");
                        if (heroSkillLevelUpCallBack != null)
                        {
                            heroSkillLevelUpCallBack(false, new SkillTrainData());
                            heroSkillLevelUpCallBack = null;
                        }
                    }
                    break;
                case NetClient.InCodes.HeroSkillLevelUpOk:
                    NetClient.HeroSkillLevelUpOk heroSkillLevelUpOk = new NetClient.HeroSkillLevelUpOk();
                    _protoRecv.UnPack(heroSkillLevelUpOk);
                    // The reply holds six comma-separated levels in the order moba 1, moba 2, rage
                    // 1, rage 2, rage 3, special, each clamped to at least 1. Only fight power is
                    // recomputed, since skill levels feed no property layer.
                    string[] values = heroSkillLevelUpOk._skills_level.Split(',');
                    skillTrainData.mobaLevel01 = Mathf.Clamp(int.Parse(values[0]), 1, int.MaxValue);
                    skillTrainData.mobaLevel02 = Mathf.Clamp(int.Parse(values[1]), 1, int.MaxValue);
                    skillTrainData.rageLevel01 = Mathf.Clamp(int.Parse(values[2]), 1, int.MaxValue);
                    skillTrainData.rageLevel02 = Mathf.Clamp(int.Parse(values[3]), 1, int.MaxValue);
                    skillTrainData.rageLevel03 = Mathf.Clamp(int.Parse(values[4]), 1, int.MaxValue);
                    skillTrainData.specialLevel = Mathf.Clamp(int.Parse(values[5]), 1, int.MaxValue);
                    CalculateHeroCombatPower();
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroSkill);

                    if (heroSkillLevelUpCallBack != null)
                    {
                        heroSkillLevelUpCallBack(true, skillTrainData);
                        heroSkillLevelUpCallBack = null;
                    }
                    MsgSender.SendMsg(SendType.HeroSkillUp);
                    break;
            }
        }

        private Action<bool> heroBreakCallBack;

        public void HeroBreak(Action<bool> _callBack)
        {
            // Keeps the callback and requests a breakthrough. The reply sets the new level and
            // recalculates.
            heroBreakCallBack = _callBack;
            ProtoSender.Send_HeroBreak((ushort)hero_id, OnRecv_HeroBreak);
        }

        private void OnRecv_HeroBreak(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpNg:
                    {
                        GameMessage.TipsMessage("Receive heroBreak OpNg from server! ", 200, 1);

                        if (heroBreakCallBack != null)
                        {
                            heroBreakCallBack(false);
                        }
                    }
                    break;
                case NetClient.InCodes.HeroBreachOk:
                    NetClient.HeroBreachOk heroBreachOk = new NetClient.HeroBreachOk();
                    _protoRecv.UnPack(heroBreachOk);
                    // The new break level drives both the breach row and the number of talent rows
                    // that CalculateProperties applies.
                    BreakLevel.Value = heroBreachOk._breach_level;
                    CalculateProperties();
                    HeroRedPointBiz.CheckRedPoint(hero_id, HeroRedPointType.HeroBreak);

                    if (heroBreakCallBack != null)
                    {
                        heroBreakCallBack(true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Static rune queries and actions. They look up slots on the current hero or on a hero id,
    /// check the rune bag through ItemManager, and run recursive compose checks that expand a rune
    /// into its recipe materials.
    /// </summary>
    public class BizRune
    {
        /// <summary>
        /// Returns the rune the current rank requires in a slot, or 0 when no hero is selected or
        /// the rank defines fewer slots.
        /// </summary>
        public static int GetRuneId(int _index)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                return 0;
            }
            DataHero curHero = HeroPersistent.CurrentHero.Value;
            RefRankInfo refRank = RefRankInfo.GetRefData(curHero.hero_id, curHero.RankLevel.Value);

            if (_index >= refRank.RuneID.Count)
            {
                return 0;
            }
            return refRank.RuneID[_index];
        }

        /// <summary>
        /// Returns -1 when no hero is selected. Otherwise it returns the inlaid id in the slot,
        /// with 0 for an empty slot.
        /// </summary>
        public static int GetRuneIdAtSlot(int _index)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return -1;
            }
            DataHero curHero = HeroPersistent.CurrentHero.Value;

            return curHero.RuneIds[_index];
        }
        /// <summary>
        /// Reads HeroDict directly, so the id must exist and the index must be below six.
        /// </summary>
        public static int GetRuneIdAtSlot(int _actorId, int _index)
        {
            DataHero neededHero = HeroPersistent.HeroDict[_actorId];
            return neededHero.RuneIds[_index];

        }

        /// <summary>
        /// Checks only the direct recipe. The item must be a rune with a non-empty recipe, every
        /// material must be in the rune bag in at least the listed count, and gold must cover
        /// CostGold. Materials that could themselves be composed do not count.
        /// </summary>
        public static bool IsRuneCanCompose(int _rune_id)
        {
            RefUniformItem refUniItem = RefUniformItem.GetRefdata(_rune_id);
            if (refUniItem.ItemType != ItemType.Rune)
            {
                CatDebugger.LogError(string.Format("HeroModule.BizRune => IsRuneCanCompose => 给定的{0}id不是符文类型", _rune_id));
                return false;
            }
            RefRune refRune = RefRune.GetRefData(_rune_id);
            if (refRune.CostMaterialList.Count == 0)
            {
                return false;
            }
            ItemStack itemStack;
            for (int i = 0; i < refRune.CostMaterialList.Count; i++)
            {
                if (!Singleton<ItemManager>.Instance.RuneDict.TryGetValue(refRune.CostMaterialList[i], out itemStack))
                {
                    return false;
                }
                if (itemStack.Count.Value < refRune.CostCountList[i])
                {
                    return false;
                }
            }
            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < refRune.CostGold)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 背包里是否已有这个符文（不算合成）
        /// </summary>
        public static bool HasRune(int _rune_id)
        {
            // True only when the bag holds a stack of this rune with a count above zero. Compose
            // recipes are not considered.
            ItemStack itemStack;
            return Singleton<ItemManager>.Instance.RuneDict.TryGetValue(_rune_id, out itemStack) && itemStack.Count.Value > 0;
        }

        /// <summary>
        /// Decides whether _count of a rune is reachable from the bag, composing any shortfall from
        /// materials. A rune short of stock checks each material recursively for shortfall times
        /// its recipe count. For example, need 3, own 1 and a recipe of 3 X require 6 X, reachable
        /// the same way. Gold is then checked. Rune shards count only from the bag, and other item
        /// types give false.
        /// </summary>
        public static bool HasRune(int _rune_id, int _count)
        {
            bool result = false;
            int remain = _count;
            ItemStack itemStack;
            RefUniformItem refUniItem = RefUniformItem.GetRefdata(_rune_id);
            if (refUniItem.ItemType == ItemType.Rune)
            {
                if (Singleton<ItemManager>.Instance.RuneDict.TryGetValue(_rune_id, out itemStack))
                {
                    if (itemStack.Count.Value >= _count)
                    {
                        result = true;
                    }
                    else
                    {
                        remain -= itemStack.Count.Value;
                    }
                }

                if (!result)
                {
                    RefRune refRune = RefRune.GetRefData(_rune_id);
                    if (refRune.CostMaterialList.Count == 0)
                    {
                        result = false;
                    }
                    else
                    {
                        for (int i = 0; i < refRune.CostMaterialList.Count; i++)
                        {
                            result = HasRune(refRune.CostMaterialList[i], remain * refRune.CostCountList[i]);
                            if (!result)
                            {
                                break;
                            }
                        }
                        if (result)
                        {
                            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < refRune.CostGold)
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            else if (refUniItem.ItemType == ItemType.RuneShard)
            {
                if (Singleton<ItemManager>.Instance.RuneDict.TryGetValue(_rune_id, out itemStack))
                {
                    if (itemStack.Count.Value >= _count)
                    {
                        result = true;
                    }
                    else
                    {
                        remain -= itemStack.Count.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when no hero is selected. Otherwise it returns the bag count of the rune, or
        /// 0 when none is held.
        /// </summary>
        public static int GetRuneCountById(int _rune_id)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizRune.IsRuneCanInlay => 当前英雄为空");
                return (-1);
            }
            ItemStack itemStack;
            if (Singleton<ItemManager>.Instance.RuneDict.TryGetValue(_rune_id, out itemStack))
            {
                return itemStack.Count.Value;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks only the level requirement: the rune's NeedLevel must not exceed the current
        /// hero's level. It returns false when no hero is selected.
        /// </summary>
        public static bool IsRuneCanInlay(int _id)
        {
            bool result = false;
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizRune.IsRuneCanInlay => 当前英雄为空");
                return result;
            }
            DataHero curHero = HeroPersistent.CurrentHero.Value;
            RefRune refRune = RefRune.GetRefData(_id);
            if (refRune.NeedLevel <= curHero.Level.Value)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same level check for a given hero id. The id must exist in HeroDict.
        /// </summary>
        public static bool IsRuneCanInlay(int _actorId, int _runeId)
        {
            bool result = false;
            DataHero neededHero = HeroPersistent.HeroDict[_actorId];
            RefRune refRune = RefRune.GetRefData(_runeId);
            if (refRune.NeedLevel <= neededHero.Level.Value)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Forwards a compose request through the current hero, whose reply handler shows the
        /// result tip. Nothing is sent when no hero is selected.
        /// </summary>
        public static void RuneCompose(int _rune_id)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroUpgradeRank => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.RuneCompose(_rune_id);
        }

        /// <summary>
        /// Works out the gold to compose _count of a rune, recursively. The shortfall is _count
        /// minus stock, or all of _count when none is held, and each missing rune costs CostGold.
        /// For example, need 2, own 0, CostGold 100, and a recipe of 3 rune A with CostGold 10 and
        /// 1 owned: 200 plus A's cost for 6, which is 5 * 10 = 50 plus A's own materials. Non-rune
        /// items cost 0.
        /// </summary>
        public static int CalculateComposeMomey(int _rune_id, int _count = 1)
        {
            int result = 0;
            int remain = 0;
            RefUniformItem refUniItem = RefUniformItem.GetRefdata(_rune_id);
            if (refUniItem.ItemType == ItemType.Rune)
            {
                ItemStack itemStack;
                RefRune refRune = RefRune.GetRefData(_rune_id);
                if (Singleton<ItemManager>.Instance.RuneDict.TryGetValue(_rune_id, out itemStack))
                {
                    if (itemStack.Count.Value < _count)
                    {
                        remain = _count - itemStack.Count.Value;
                        result += refRune.CostGold * remain;
                    }
                }
                else
                {
                    remain = _count;
                    result += refRune.CostGold * remain;
                }
                // A zero here means there is enough stock or the rune is free, and it ends the
                // recursion for this branch.
                if (result == 0)
                {
                    return result;
                }
                for (int i = 0; i < refRune.CostMaterialList.Count; i++)
                {
                    result += CalculateComposeMomey(refRune.CostMaterialList[i], refRune.CostCountList[i] * remain);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Static entry points over the shared hero storage. They create and load heroes, forward
    /// requests to DataHero, recalculate, sort, and build view objects for the interface. Lookups
    /// by id go through GetHero or HeroDict, and many methods act on the current hero instead.
    /// </summary>
    public class BizHero
    {
        /// <summary>
        /// Shared list reused by every GetBoHeroList call. It is cleared at the start of each call,
        /// so a list returned earlier changes with the next call.
        /// </summary>
        static List<HeroModule.BoHero> boHeroList = new List<HeroModule.BoHero>();

        /// <summary>
        /// Creates fresh inactive data for every hero id in GeneralDefine.HeroList and drops any
        /// previous heroes. It must run before InitServerHero, because GetHero finds only ids
        /// already in HeroList.
        /// </summary>
        public static void Initialize()
        {
            int _hero_id = -1;
            HeroPersistent.HeroList.Clear();
            HeroPersistent.HeroDict.Clear();

            for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
            {
                _hero_id = GeneralDefine.HeroList[i];
                DataHero dataHero = new DataHero(_hero_id);
                dataHero.Level.Value = 1;
                HeroPersistent.HeroList.Add(_hero_id);
                HeroPersistent.HeroDict.Add(_hero_id, dataHero);
            }
        }

        /// <summary>
        /// Copies the server's hero records into existing DataHero objects and skips ids that
        /// Initialize did not create. No properties are recalculated here; CalculateAllProperties
        /// recomputes every active hero.
        /// </summary>
        public static void InitServerHero(List<NetClient.HeroInfo> _hero_set)
        {
            CatDebugger.Log("开始初始化服务端下发英雄");
            DataHero dataHero;
            // Shared across all heroes in this call and keyed by instance id. Each AddEquipment
            // call therefore receives every piece of equipment built so far.
            Dictionary<int, HeroEquip> tempEquip = new Dictionary<int, HeroEquip>();
            HeroEquip equip = null;

            for (int i = 0; i < _hero_set.Count; i++)
            {
                NetClient.HeroInfo serverHero = _hero_set[i];

                dataHero = GetHero(serverHero._hero_id);
                if (dataHero == null)
                {
                    CatDebugger.LogError(string.Format("英雄ID:{0} 不存在", serverHero._hero_id));
                    continue;
                }
                dataHero.Actived.Value = true;
                dataHero.hero_id = serverHero._hero_id;
                dataHero.Level.Value = serverHero._level;

                dataHero.BreakLevel.Value = serverHero._breach_lv;
                // _star packs star * 10 + phase, so 32 gives star 3, phase 2. A star of 0 is
                // raised to 1.
                dataHero.StarLevel.Value = serverHero._star / 10;
                if (dataHero.StarLevel.Value == 0)
                {
                    dataHero.StarLevel.Value = 1;
                }
                dataHero.Phase.Value = serverHero._star % 10;
                dataHero.RankLevel.Value = (int)serverHero._rank;
                dataHero.Exp.Value = (int)serverHero._exp;
                dataHero.UniqueWeaponLevel.Value = (int)serverHero._weapon_level;
                CatDebugger.Log(string.Format("增加英雄 [Id : {0}, Lev : {1}, StarLvl : {2}, RankLvl : {3}, Exp : {4}, Phase : {5}]" ,
                    dataHero.hero_id , dataHero.Level.Value, dataHero.StarLevel.Value, dataHero.RankLevel.Value , dataHero.Exp.Value , dataHero.Phase.Value ));
                // Runes arrive as comma-separated ids in slot order, and empty entries keep the
                // slot's current value.
                if (serverHero._runes.Length != 0)
                {
                    string[] runes = serverHero._runes.Split(',');
                    for (int j = 0; j < runes.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(runes[j]))
                        {
                            dataHero.RuneIds[j] = int.Parse(runes[j]);
                        }
                        
                    }
                }

                // The slot list is rebuilt from the server record, so a hero without server
                // equipment ends with no slots.
                if (dataHero.HeroEquipSlotList != null && dataHero.HeroEquipSlotList.Count > 0)
                    dataHero.HeroEquipSlotList.Clear();
                for (int j = 0; j < serverHero._equips.Count; j++)
                {
                    NetClient.EquipInfo eqInfo = serverHero._equips[j]._equip;

                      equip = new HeroEquip((int)eqInfo._inst_id, new Item((int)eqInfo._item_id), (int)serverHero._hero_id, (int)eqInfo._star_phase, (int)eqInfo._star, (int)eqInfo._level, (int)eqInfo._refine_lv, (int)eqInfo._refine_exp, (int)eqInfo._exp, (int)eqInfo._break_lv, null, true, eqInfo._glyphs_info, eqInfo._rand_attr);
                      tempEquip[(int)eqInfo._inst_id] = equip;
                    CatDebugger.Log(string.Format("穿戴装备-->Id:{0},ItemId:{1},heroId:{2},starLv:{3},equipLevel:{4},gemList{5}", eqInfo._inst_id, eqInfo._item_id, serverHero._hero_id, eqInfo._star, eqInfo._star_phase
                         ,eqInfo._level, 0));

                    HeroEquipSlot _slot = new HeroEquipSlot((EquipmentType)serverHero._equips[j]._slot_idx,equip,HeroEquipSlot.SlotState.None);
                    dataHero.HeroEquipSlotList.Add(_slot);
                }

                if (!string.IsNullOrEmpty(serverHero._train_save_attr))
                {
                    // Saved training is five comma-separated ints in the order MaxHp, PhyAtt,
                    // MagicAtt, PhyDef, MagicDef.
                    string[] attr = serverHero._train_save_attr.Split(',');
                    dataHero.MaxHpTrainData.Value = int.Parse(attr[0]);
                    dataHero.PhyAttTrainData.Value = int.Parse(attr[1]);
                    dataHero.MagicAttTrainData.Value = int.Parse(attr[2]);
                    dataHero.PhyDefTrainData.Value = int.Parse(attr[3]);
                    dataHero.MagicDefTrainData.Value = int.Parse(attr[4]);
                }
                dataHero.heroTrainTempString = serverHero._train_temp_attr;
                // A non-empty temporary roll means a refresh result is still waiting, so
                // HeroTrainSave is allowed.
                dataHero.waitForSaveTrainResult = !string.IsNullOrEmpty(dataHero.heroTrainTempString);

                if (!string.IsNullOrEmpty(serverHero._skills_level))
                {
                    string[] levels = serverHero._skills_level.Split(',');
                    dataHero.skillTrainData.mobaLevel01 = Mathf.Clamp(int.Parse(levels[0]), 1, int.MaxValue);
                    dataHero.skillTrainData.mobaLevel02 = Mathf.Clamp(int.Parse(levels[1]), 1, int.MaxValue);
                    dataHero.skillTrainData.rageLevel01 = Mathf.Clamp(int.Parse(levels[2]), 1, int.MaxValue);
                    dataHero.skillTrainData.rageLevel02 = Mathf.Clamp(int.Parse(levels[3]), 1, int.MaxValue);
                    dataHero.skillTrainData.rageLevel03 = Mathf.Clamp(int.Parse(levels[4]), 1, int.MaxValue);
                    dataHero.skillTrainData.specialLevel = Mathf.Clamp(int.Parse(levels[5]), 1, int.MaxValue);
                }
                else
                {
                    dataHero.skillTrainData.mobaLevel01 = 1;
                    dataHero.skillTrainData.mobaLevel02 = 1;
                    dataHero.skillTrainData.rageLevel01 = 1;
                    dataHero.skillTrainData.rageLevel02 = 1;
                    dataHero.skillTrainData.rageLevel03 = 1;
                    dataHero.skillTrainData.specialLevel = 1;
                }

                Singleton<ItemManager>.Instance.AddEquipment(tempEquip);//装备穿戴
            }

        }

        /// <summary>
        /// Recalculates every active hero in HeroList order. Inactive heroes keep their last
        /// values.
        /// </summary>
        public static void CalculateAllProperties()
        {
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                if (HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].Actived.Value)
                {
                    HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].CalculateProperties();
                }
            }
        }
        /// <summary>
        /// Changes the current hero's weapon level without recalculating. The new level affects
        /// stats from the next CalculateProperties.
        /// </summary>
        public static void SetUniqueWeapon(int _value)
        {
            DataHero dataHero = GetHero(GetCurrentHero());
            dataHero.UniqueWeaponLevel.Value = _value;
        }
        public static int GetUniqueWeapon()
        {
            DataHero dataHero = GetHero(GetCurrentHero());
            return dataHero.UniqueWeaponLevel.Value;
        }

        /// <summary>
        /// Returns 0 when no hero is selected. Otherwise it previews the stat for the current hero
        /// at the given star, phase and level.
        /// </summary>
        public static int CalculateCurHeroDetailedPropertiesByWelkin(ActorPropertyType _type, int _starLv, int _phase, int _lv)
        {
            DataHero dataHero = GetHero(GetCurrentHero());
            if (dataHero == null)
            {
                return 0;
            }
            return dataHero.CalculateCurHeroDetailedPropertiesByWelkin(_type, _starLv, _phase, _lv);
        }

        /// <summary>
        /// Writes the trap table's values for the given level into the card-rate layer of every
        /// active hero, replacing any earlier value for the same stat. The card table writes the
        /// same layer, so on a shared stat the latest call wins. The bonus shows only after the
        /// next CalculateProperties.
        /// </summary>
        public static void CalculateUGCCardRateTrap(int _trap_level)
        {
            RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, _trap_level);
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                DataHero dataHero = HeroPersistent.HeroDict[HeroPersistent.HeroList[i]];
                if (dataHero.Actived.Value)
                {
                    for (int j = 0; j < refUGCRate.AttrList.Count; j++)
                    {
                        dataHero.UGCCardRate[refUGCRate.AttrList[j]] = refUGCRate.TrapIncreaseValueList[j];
                    }
                }
            }
        }

        /// <summary>
        /// Same as the trap variant, using the card table's server values for the given level.
        /// </summary>
        public static void CalculateUGCCardRateCard(int _card_level)
        {
            RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, _card_level);
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                DataHero dataHero = HeroPersistent.HeroDict[HeroPersistent.HeroList[i]];
                if (dataHero.Actived.Value)
                {
                    for (int j = 0; j < refUGCRate.AttrList.Count; j++)
                    {
                        dataHero.UGCCardRate[refUGCRate.AttrList[j]] = refUGCRate.CardAddValueListServer[j];
                    }
                }
            }
        }

        /// <summary>
        /// Counts met affinities using the levels from the last CalculateProperties. The first
        /// three entries count when above 0, and the last two when 0 or more, so the initial -1
        /// never counts. An inactive or unknown hero gives 0.
        /// </summary>
        public static int GetHeroAffinityCount(int _heroId)
        {
            int result = 0;
            DataHero dataHero = GetHero(_heroId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("找不到id为{0}的英雄，本地未配置", _heroId));
                return 0;
            }
            if (dataHero.Actived.Value)
            {
                for (int i = 0; i < dataHero.HeroAffinityLevelArray.Length; i++)
                {
                    if (i > 2)
                    {
                        if (dataHero.HeroAffinityLevelArray[i] >= 0)
                        {
                            result++;
                        }
                    }
                    else
                    {
                        if (dataHero.HeroAffinityLevelArray[i] > 0)
                        {
                            result++;
                        }
                    }
                    
                }
            }
            else
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Calls _func with the current hero id, or -1 for none, whenever the current hero property
        /// emits. Dispose the returned handle to stop.
        /// </summary>
        public static IDisposable SubscribeCurrentHeroId(System.Action<int> _func)
        {
            return HeroPersistent.CurrentHero.Subscribe(
                 x =>
                 {
                     _func(x != null ? x.hero_id : -1);
                 }
             );
        }
        /// <summary>
        /// Fires only when a rune slot of the hero current at call time is replaced. A later hero
        /// switch needs a new subscription. It returns null when no hero is selected.
        /// </summary>
        public static IDisposable SubscribeRuneSlot(Action<CollectionReplaceEvent<int>> _func)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.SubscribeCurrentHeroId => 当前英雄为空");
                return null;
            }
            return HeroPersistent.CurrentHero.Value.RuneIds.ObserveReplace().Subscribe(_func);
        }
        /// <summary>
        /// Fires on replaced keys in the combined totals of the hero current at call time, which
        /// includes each value reset by CalculateProperties. It returns null when no hero is
        /// selected.
        /// </summary>
        public static IDisposable SubscribeProperties(Action<DictionaryReplaceEvent<ActorPropertyType, float>> _func)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.SubscribeCurrentHeroId => 当前英雄为空");
                return null;
            }
            return HeroPersistent.CurrentHero.Value.Properties.ObserveReplace().Subscribe(_func);
        }

        /// <summary>
        /// Returns -1 when no hero is selected. Otherwise it returns the truncated effect value,
        /// and the type must be a key created by the constructor.
        /// </summary>
        public static int GetEffectProperties(ActorPropertyType _type)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.SubscribeCurrentHeroId => 当前英雄为空");
                return -1;
            }
            return (int)HeroPersistent.CurrentHero.Value.EffectProperties[_type];
        }

        /// <summary>
        /// An unknown id makes the current hero null.
        /// </summary>
        public static void SetCurrentHero(int _id)
        {
            HeroPersistent.CurrentHero.Value = GetHero(_id);
        }

        public static int GetCurrentHero()
        {
            return HeroPersistent.CurrentHero.Value != null ? HeroPersistent.CurrentHero.Value.hero_id : -1;
        }

        public static int GetHeroCount()
        {
            return HeroPersistent.HeroList.Count;
        }

        /// <summary>
        /// Returns the id of the active hero _prev_next places away from _hero_id, in descending
        /// fight power order, wrapping around the ends. With five heroes, index 0 and -1 give index
        /// 4, and index 4 and +1 give 0. An id not found in the list counts as index 0.
        /// </summary>
        public static int GetNeighbor(int _hero_id, int _prev_next)
        {
            int index = 0;
            List<DataHero> dataHeroList = new List<DataHero>();
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                if (HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].Actived.Value)
                {
                    dataHeroList.Add(HeroPersistent.HeroDict[HeroPersistent.HeroList[i]]);
                }
            }
            // All entries are active, so only the fight power branch of the comparer decides the
            // order.
            dataHeroList.Sort((h1, h2) =>
            {
                if (h1.Actived.Value && h2.Actived.Value)
                {
                    if (h1.FightPower.Value < h2.FightPower.Value)
                        return 1;
                    else if (h1.FightPower.Value > h2.FightPower.Value)
                        return -1;
                    else
                        return 0;
                }
                else if (!h1.Actived.Value && !h2.Actived.Value)
                {
                    if (h1.ShardCount.Value > h2.ShardCount.Value)
                        return -1;
                    else if (h1.ShardCount.Value < h2.ShardCount.Value)
                        return 1;
                    else
                        return 0;
                }
                else if (h1.Actived.Value && !h2.Actived.Value)
                    return -1;
                else if (!h1.Actived.Value && h2.Actived.Value)
                    return 1;
                else
                    return 0;
            });
            for (int i = 0; i < dataHeroList.Count; i++)
            {
                if (dataHeroList[i].hero_id == _hero_id)
                {
                    index = i;
                    break;
                }
            }
            if (index + _prev_next < 0)
            {
                index = dataHeroList.Count + (index + _prev_next);
            }
            else if (index + _prev_next > dataHeroList.Count - 1)
            {
                index = (index + _prev_next) - dataHeroList.Count;
            }
            else
            {
                index += _prev_next;
            }
            return dataHeroList[index].hero_id;
        }

        public static bool IsHeroActived(int _hero_id)
        {
            DataHero dataHero = GetHero(_hero_id);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("找不到id为{0}的英雄，本地未配置", _hero_id));
                return false;
            }
            return dataHero.Actived.Value;
        }

        /// <summary>
        /// Counts active heroes among the configured ids, logging an error for any id that has no
        /// data.
        /// </summary>
        public static int GetActivedHeroCount()
        {
            int count = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
            {
                if (IsHeroActived(GeneralDefine.HeroList[i]))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Builds view objects in HeroList order, optionally sorting HeroList first. With
        /// _withSubscribe each view follows its hero until DisposeAll. Without it the views are
        /// snapshots. The list returned is the shared boHeroList.
        /// </summary>
        public static List<BoHero> GetBoHeroList(bool _only_actived = true, bool _withSubscribe = false, bool isSort = false)
        {
            boHeroList.Clear();
            if (isSort)
            {
                // 按英雄列表的排序规则重排 HeroList 后再取
                SortOriginalHeroList();
            }
            DataHero dataHero;
          
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                dataHero = HeroPersistent.HeroDict[HeroPersistent.HeroList[i]];
                if (_only_actived && !dataHero.Actived.Value)
                {
                    continue;
                }
                BoHero boHero = new BoHero();
                boHero.id = dataHero.hero_id;
                boHeroList.Add(boHero);

                if (_withSubscribe)
                {
                    // Each subscription is stored on the view, so DisposeAll on the view ends all
                    // of its links to the hero.
                    boHero.AddSubscribe(dataHero.UniqueWeaponLevel.Subscribe(x =>
                    {
                        boHero.uniqueWeaponLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.Level.Subscribe(x =>
                    {
                        boHero.level.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.RankLevel.Subscribe(x =>
                    {
                        boHero.rankLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.BreakLevel.Subscribe(x =>
                    {
                        boHero.breakLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.StarLevel.Subscribe(x =>
                    {
                        boHero.starLevel.Value = x;
                    })); 
                    boHero.AddSubscribe(dataHero.Phase.Subscribe(x =>
                    {
                        boHero.phase.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.ShardCount.Subscribe(x =>
                    {
                        boHero.shardCount.Value = x;
                    }));
                }
                else
                {
                    boHero.uniqueWeaponLevel.Value = dataHero.UniqueWeaponLevel.Value;
                    boHero.level.Value = dataHero.Level.Value;
                    boHero.rankLevel.Value = dataHero.RankLevel.Value;
                    boHero.breakLevel.Value = dataHero.BreakLevel.Value;
                    boHero.starLevel.Value = dataHero.StarLevel.Value;
                    boHero.phase.Value = dataHero.Phase.Value;
                    boHero.shardCount.Value = dataHero.ShardCount.Value;
                }
            }
            return boHeroList;
        }

        /// <summary>
        /// Sorts the shared HeroList in place and returns a copy. Inactive heroes with enough
        /// shards to activate come first, then active heroes by fight power descending, then the
        /// remaining inactive heroes by shard count descending.
        /// </summary>
        public static List<int> SortOriginalHeroList()
        {
            List<int> _list = HeroPersistent.HeroList;
            _list.Sort(delegate(int id1, int id2)
            {
                DataHero hero1 = HeroPersistent.HeroDict[id1];
                DataHero hero2 = HeroPersistent.HeroDict[id2];

                bool  h1_shouldGreen = (!hero1.Actived.Value && hero1.ShardCount.Value >= RefHeroStar.GetRefData(hero1.hero_id).needShard);
                bool  h2_shouldGreen = (!hero2.Actived.Value && hero2.ShardCount.Value >= RefHeroStar.GetRefData(hero2.hero_id).needShard);
                if (h1_shouldGreen == true && h2_shouldGreen == false)
                {
                    return -1;
                }
                else if (h1_shouldGreen == false && h2_shouldGreen == true)
                    return 1;
                else
                {
                    if (hero1.Actived.Value && hero2.Actived.Value)
                    {
                        if (hero1.FightPower.Value < hero2.FightPower.Value)
                            return 1;
                        else if (hero1.FightPower.Value > hero2.FightPower.Value)
                            return -1;
                        else
                            return 0;
                    }
                    else if (!hero1.Actived.Value && !hero2.Actived.Value)
                    {
                        if (hero1.ShardCount.Value > hero2.ShardCount.Value)
                            return -1;
                        else if (hero1.ShardCount.Value < hero2.ShardCount.Value)
                            return 1;
                        else
                            return 0;
                    }
                    else if (hero1.Actived.Value && !hero2.Actived.Value)
                        return -1;
                    else if (!hero1.Actived.Value && hero2.Actived.Value)
                        return 1;
                    else
                        return 0;
                }  
               
            });
            return new List<int>(HeroPersistent.HeroList);
        }
        
        /// <summary>
        /// Sorts HeroList again and returns its first three ids, with 0 in place of inactive
        /// heroes. It needs at least three heroes.
        /// </summary>
        public static List<int> GetTopThreeHeroIdList()
        {
            List<int> _results = new List<int>();
            //  排序
            SortOriginalHeroList();
            //  前3个IdList
            for (int i = 0; i < 3; i++)
            {
                if (HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].Actived.Value)
                {
                    _results.Add(HeroPersistent.HeroList[i]);
                }
                else
                {
                    _results.Add(0);
                }
            }
            return _results;
        }

        /// <summary>
        /// Reads by position in HeroList, whose order depends on the last sort.
        /// </summary>
        public static int GetHeroPower(int index)
        {
            return HeroPersistent.HeroDict[HeroPersistent.HeroList[index]].FightPower.Value;
        }

        /// <summary>
        /// Sorts HeroList again and sums the fight power of the active heroes among its first three
        /// entries.
        /// </summary>
        public static int GetTopThreeHeroTotalCombatPower()
        {
            int _value = 0;
            //  排序
            SortOriginalHeroList();
            //  总战力
            for (int i = 0; i < 3; i++)
            {
                if (HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].Actived.Value)
                {
                    _value += HeroPersistent.HeroDict[HeroPersistent.HeroList[i]].FightPower.Value;
                }
            }
            return _value;
        }

        /// <summary>
        /// Builds views for every hero, active or not. Active heroes come first by fight power
        /// descending, then inactive heroes by shard count descending. HeroList itself is not
        /// reordered.
        /// </summary>
        public static List<BoHeroInList> GetHerosForList(bool withSunscribe = true)
        {
            List<BoHeroInList> results = new List<BoHeroInList>();
            DataHero dataHero;
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                dataHero = HeroPersistent.HeroDict[HeroPersistent.HeroList[i]];
                BoHeroInList boHero = new BoHeroInList();
                boHero.id = dataHero.hero_id;
                results.Add(boHero);

                if (withSunscribe)
                {

                    boHero.AddSubscribe(dataHero.Level.Subscribe(x =>
                    {
                        boHero.level.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.RankLevel.Subscribe(x =>
                    {
                        boHero.rankLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.BreakLevel.Subscribe(x =>
                    {
                        boHero.breakLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.StarLevel.Subscribe(x =>
                    {
                        boHero.starLevel.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.Actived.Subscribe(x =>
                    {
                        boHero.actived.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.ShardCount.Subscribe(x =>
                    {
                        boHero.shardCount.Value = x;
                    }));
                    boHero.AddSubscribe(dataHero.FightPower.Subscribe(x =>
                    {
                        boHero.fightPower.Value = x;
                    }));
                }
                else
                {
                    boHero.level.Value = dataHero.Level.Value;
                    boHero.rankLevel.Value = dataHero.RankLevel.Value;
                    boHero.starLevel.Value = dataHero.StarLevel.Value;
                    boHero.actived.Value = dataHero.Actived.Value;
                    boHero.shardCount.Value = dataHero.ShardCount.Value;
                    boHero.fightPower.Value = dataHero.FightPower.Value;
                }
            }
            results.Sort(
                (h1, h2) =>
                {
                    if (h1.actived.Value && h2.actived.Value)
                        return h1.fightPower.Value < h2.fightPower.Value ? 1 : h1.fightPower.Value > h2.fightPower.Value ? -1 : 0;
                    else if (!h1.actived.Value && !h2.actived.Value)
                        return h1.shardCount.Value > h2.shardCount.Value ? -1 : h1.shardCount.Value < h2.shardCount.Value ? 1 : 0;
                    else if (h1.actived.Value && !h2.actived.Value)
                        return -1;
                    else if (!h1.actived.Value && h2.actived.Value)
                        return 1;
                    else
                        return 0;
                }
            );
            return results;
        }

        /// <summary>
        /// Quality of the rank row for a hero and rank level.
        /// </summary>
        public static int GetRankQuality(int _hero_id, int _rank_level)
        {
            RefRankInfo refRankInfo = RefRankInfo.GetRefData(_hero_id, _rank_level);
            return refRankInfo.Quality;
        }

        /// <summary>
        /// Returns the ratio of the current hero's configured primary attribute to the highest
        /// value among all heroes. For example, Strength 30 against a maximum of 40 gives 0.75.
        /// Types other than the four primary attributes give 0 through the zero-maximum check, and
        /// -1 means no hero is selected.
        /// </summary>
        public static float GetPropertyPercent(ActorPropertyType _type)
        {
            DataHero currentHero = HeroPersistent.CurrentHero.Value;
            if (currentHero == null)
            {
                CatDebugger.Log("BizHero.GetPropertyPercent => 当前英雄为空");
                return (-1f);
            }
            RefActor refActor = RefActor.GetRefData(HeroPersistent.CurrentHero.Value.hero_id);
            float currentValue = 0;
            switch (_type)
            {
                case ActorPropertyType.Strength:
                    currentValue = refActor.Strength;
                    break;
                case ActorPropertyType.Dexterity:
                    currentValue = refActor.Dexterity;
                    break;
                case ActorPropertyType.Intelligence:
                    currentValue = refActor.Intelligence;
                    break;
                case ActorPropertyType.Constitution:
                    currentValue = refActor.Constitution;
                    break;
            }
            List<DataHero> dataHeroList = new List<DataHero>();
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                dataHeroList.Add(HeroPersistent.HeroDict[HeroPersistent.HeroList[i]]);
            }
            dataHeroList.Sort((d1, d2) =>
            {
                RefActor r1 = RefActor.GetRefData(d1.hero_id);
                RefActor r2 = RefActor.GetRefData(d2.hero_id);
                int value1 = 0;
                int value2 = 0;
                switch (_type)
                {
                    case ActorPropertyType.Strength:
                        value1 = r1.Strength;
                        value2 = r2.Strength;
                        break;
                    case ActorPropertyType.Dexterity:
                        value1 = r1.Dexterity;
                        value2 = r2.Dexterity;
                        break;
                    case ActorPropertyType.Intelligence:
                        value1 = r1.Intelligence;
                        value2 = r2.Intelligence;
                        break;
                    case ActorPropertyType.Constitution:
                        value1 = r1.Constitution;
                        value2 = r2.Constitution;
                        break;
                }
                if (value1 > value2)
                {
                    return -1;
                }
                else if (value1 < value2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
            float maxValue = 0;
            refActor = RefActor.GetRefData(dataHeroList[0].hero_id);
            switch (_type)
            {
                case ActorPropertyType.Strength:
                    maxValue = refActor.Strength;
                    break;
                case ActorPropertyType.Dexterity:
                    maxValue = refActor.Dexterity;
                    break;
                case ActorPropertyType.Intelligence:
                    maxValue = refActor.Intelligence;
                    break;
                case ActorPropertyType.Constitution:
                    maxValue = refActor.Constitution;
                    break;
            }
            if (maxValue == 0)
            {
                CatDebugger.LogWarning("BizHero.GetPropertyPercent : 获取英雄失败");
                return 0;
            }
            return currentValue / maxValue;
        }

        /// <summary>
        /// Activates a hero from pushed data. It skips unknown or already active heroes, unpacks
        /// star * 10 + phase, recalculates the hero and its linked heroes, then marks the new hero
        /// and sends GetNewHero.
        /// </summary>
        public static void ActiveHero(int _hero_id, int _exp, int _level, int _star)
        {
            DataHero dataHero = GetHero(_hero_id);
            if (dataHero == null)
            {
                CatDebugger.Log(string.Format("要激活的英雄{0}不存在客户端列表中", _hero_id));
                return;
            }
            if (dataHero.Actived.Value)
            {
                CatDebugger.Log(string.Format("要激活的英雄{0}已经激活", _hero_id));
                return;
            }
            dataHero.Actived.Value = true;
            dataHero.Exp.Value = _exp;
            dataHero.Level.Value = _level;
            dataHero.StarLevel.Value = _star / 10;
            dataHero.Phase.Value = _star % 10;

            dataHero.CalculateProperties();
            ReftoAffinity refHeroRelate = ReftoAffinity.GetRefData(_hero_id);
            if (refHeroRelate != null)
            {
                for (int i = 0; i < refHeroRelate.heroList.Count; i++)
                {
                    BizHero.CalculateProperties(refHeroRelate.heroList[i]);
                }
            }

            if (Singleton<StageMgr>.Instance.Stage is MainStage)
            {
                MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                mainStage.HeroRedPoint.NewHeroActive(_hero_id);
            }
            MsgSender.SendMsg(SendType.GetNewHero);
        }

        /// <summary>
        /// Splits the shards from a card into a part converted to a fixed item and a part kept as
        /// this hero's shards. needSum totals CostShard over 19 rows: star 1 phases 1 to 4, then
        /// stars 2 to 4 phases 0 to 4. The excess over needSum, capped at the card's count, is
        /// converted. For example, owning 90 with need 100 and a card of 20 converts 10 and keeps
        /// 10.
        /// </summary>
        public static ItemStack[] GetCardShardFromCard(int _item_id)
        {
            RefCard refCard = RefCard.GetRefData(_item_id);
            int neededHeroId = refCard.ActorID;
            int needSum = 0;

            int level = 1;
            int rank = 1;

            while (level != 5)
            {
                RefStarLevel refSLvl = RefStarLevel.GetRefData(neededHeroId, level, rank);
                needSum += refSLvl.CostShard;
                rank += 1;
                if (rank == 5)
                {
                    rank = 0;
                    level += 1;
                }
            }

            DataHero neededHero = GetHero(neededHeroId);
            int destoryCount = Mathf.Min(neededHero.ShardCount.Value + refCard.CardShardCount - needSum, refCard.CardShardCount);
            ItemStack[] changeShard = null;

            if (destoryCount > 0)
            {
                changeShard = new ItemStack[2];
                changeShard[0] = new ItemStack(destoryCount, new Item(2999));
                changeShard[1] = new ItemStack(refCard.CardShardCount - destoryCount, new Item(refCard.CardShardID));
            }
            else
            {
                changeShard = new ItemStack[1];
                changeShard[0] = new ItemStack(refCard.CardShardCount, new Item(refCard.CardShardID));
            }
            
            return changeShard;
        }

        /// <summary>
        /// Returns a list-view object for one hero, or null for an unknown id. With subscriptions
        /// it follows the hero. Without them it holds a snapshot.
        /// </summary>
        public static BoHeroInList GetBoHeroInList(int _id,bool _withSubscribe = true)
        {
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                return null;
            }
            BoHeroInList result = new BoHeroInList();
            result.id = _id;
            if (_withSubscribe)
            {
                result.AddSubscribe(
                    neededHero.Level.Subscribe(x =>
                    {
                        result.level.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.RankLevel.Subscribe(x =>
                    {
                        result.rankLevel.Value = x;
                    }));
                result.AddSubscribe(
                 neededHero.BreakLevel.Subscribe(x =>
                 {
                     result.breakLevel.Value = x;
                 }));
                result.AddSubscribe(
                    neededHero.StarLevel.Subscribe(x =>
                    {
                        result.starLevel.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.Actived.Subscribe(x =>
                    {
                        result.actived.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.ShardCount.Subscribe(x =>
                    {
                        result.shardCount.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.Exp.Subscribe(x =>
                    {
                        result.exp.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.Phase.Subscribe(x =>
                    {
                        result.phase.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.FightPower.Subscribe(x =>
                    {
                        result.fightPower.Value = x;
                    }));
                result.AddSubscribe(
                    neededHero.UniqueWeaponLevel.Subscribe(x =>
                    {
                        result.uniqueWeaponLevel.Value = x;
                    }));
            }
            else
            {
                result.level.Value = neededHero.Level.Value;
                result.rankLevel.Value = neededHero.RankLevel.Value;
                result.starLevel.Value = neededHero.StarLevel.Value;
                result.actived.Value = neededHero.Actived.Value;
                result.shardCount.Value = neededHero.ShardCount.Value;
                result.exp.Value = neededHero.Exp.Value;
                result.phase.Value = neededHero.Phase.Value;
                result.fightPower.Value = neededHero.FightPower.Value;
                result.uniqueWeaponLevel.Value = neededHero.UniqueWeaponLevel.Value;
            }
            return result;
        }
        /// <summary>
        /// Returns a value snapshot of one hero. An unknown id gives a default struct whose id is
        /// 0. The four attribute keys must exist in Properties.
        /// </summary>
        public static HeroModule.BoHeroInfoStruct GetBoHeroStructInList(int _id)
        {
            HeroModule.BoHeroInfoStruct result = new HeroModule.BoHeroInfoStruct(); ;
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                return result;
            }

            result.id = _id;
            result.level = neededHero.Level.Value;
            result.breakLevel = neededHero.BreakLevel.Value;
            result.rankLevel = neededHero.RankLevel.Value;
            result.starLevel = neededHero.StarLevel.Value;
            result.actived = neededHero.Actived.Value;
            result.shardCount = neededHero.ShardCount.Value;
            int runeCount = 0;
            for (int j = 0; j < neededHero.RuneIds.Count; j++)
            {
                // Only slots holding an id above 0 are counted.
                runeCount = neededHero.RuneIds[j] <= 0 ? runeCount : runeCount + 1;
            }
            result.runeCount = runeCount;
            result.exp = neededHero.Exp.Value;
            result.phase = neededHero.Phase.Value;
            result.fightPower = neededHero.FightPower.Value;
            result.uniqueWeaponLevel = neededHero.UniqueWeaponLevel.Value;
            result.strength = (int)neededHero.Properties[ActorPropertyType.Strength];
            result.dexterity = (int)neededHero.Properties[ActorPropertyType.Dexterity];
            result.intelligence = (int)neededHero.Properties[ActorPropertyType.Intelligence];
            result.constitution = (int)neededHero.Properties[ActorPropertyType.Constitution];

            return result;
        }

        public static int GetBoHeroShardCount(int _id)
        {
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                return 0;
            }
            return neededHero.ShardCount.Value;
        }

        /// <summary>
        /// Returns a new list holding the hero's slot objects, or an empty list for an unknown
        /// hero. Adding to or removing from it leaves the hero unchanged.
        /// </summary>
        public static List<HeroEquipSlot> GetDataHeroEquipSlotInList(int _id)
        {
            DataHero neededHero = GetHero(_id);
            List<HeroEquipSlot> result = new List<HeroEquipSlot>();
            if (neededHero != null)
            {
                for (int i = 0; i < neededHero.HeroEquipSlotList.Count; i++)
                {
                    result.Add(neededHero.HeroEquipSlotList[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the first slot of the given type and recalculates. If no slot has that type,
        /// nothing changes.
        /// </summary>
        public static void DataHeroUnfixEquip(EquipmentType _slotType, int _heroID)
        {
            DataHero neededHero = GetHero(_heroID);
            for(int i=0;i< neededHero.HeroEquipSlotList.Count;i++)
            {
                if(neededHero.HeroEquipSlotList[i].type == _slotType)
                {
                    neededHero.HeroEquipSlotList.Remove(neededHero.HeroEquipSlotList[i]);
                    neededHero.CalculateProperties();
                    return;
                }
            }
        }

        /// <summary>
        /// Wraps the item in a slot of its configured type, adds it unless an equal slot is already
        /// listed, and recalculates.
        /// </summary>
        public static void DataHeroWearEquip(HeroEquip _equip, int _heroID)
        {
            DataHero neededHero = GetHero(_heroID);
            HeroEquipSlot _slot = new HeroEquipSlot((EquipmentType)_equip.refEquipData.Slot, _equip, HeroEquipSlot.SlotState.None);
            if (!neededHero.HeroEquipSlotList.Contains(_slot))
                neededHero.HeroEquipSlotList.Add(_slot);
            neededHero.CalculateProperties();
        }

        /// <summary>
        /// Counts equipped items whose item id appears in the suit's equipment list. It returns 0
        /// for an unknown hero.
        /// </summary>
        public static int GetHeroEquipSuitNum(int _heroID, int _suitID)
        {
            DataHero neededHero = GetHero(_heroID);
            if (neededHero == null)
            {
                return 0;
            }
            
            RefEquipSuit _ref = RefEquipSuit.GetRefData(_suitID);
            int _sum = 0;
            for(int i=0;i<neededHero.HeroEquipSlotList.Count;i++)
            {
                for (int j=0;j<_ref.equipId.Count;j++)
                {
                    if (neededHero.HeroEquipSlotList[i].Equip.Value.refEquipData.ItemID == _ref.equipId[j])
                    {
                        _sum++;
                    }
                }
            }
            return _sum;
        }

        public static int GetDataHeroRunsSlotInList(int _heroID,int _slotIndex)
        {
            DataHero neededHero = GetHero(_heroID);
            if (neededHero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return -1;
            }
            return neededHero.RuneIds[_slotIndex];
        }
        public static bool GetDataHeroIsHaveCurRune(int _heroID,int _runeID)
        {
            DataHero neededHero = GetHero(_heroID);
            if (neededHero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return false;
            }
            return neededHero.RuneIds.Contains(_runeID);

        }

        /// <summary>
        /// Returns false once the hero's level reaches the hero cap for the current team level.
        /// Otherwise it returns true when any of four fixed item ids is in stock.
        /// </summary>
        public static bool CheckDataHeroCanUseExpBook(int _heroID)
        {
            DataHero neededHero = GetHero(_heroID);

            if(neededHero == null)
            {
                CatDebugger.LogError("当前英雄为空");
                return false;
            }
            if (neededHero.Level.Value >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
            {
                return false;
            }
            int[] IdArr = { 101, 102, 103, 104 };

            for(int i=0;i<IdArr.Length;i++)
            {
                if(Singleton<ItemManager>.Instance.GetItemNum(IdArr[i])>0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Display quality of the weapon row for the hero's current weapon level, or 0 for an
        /// unknown hero.
        /// </summary>
        public static int GetUniqueWeapon(int _heroID)
        {
            DataHero neededHero = GetHero(_heroID);
            if (neededHero != null)
            {
                var refug = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(neededHero.hero_id, neededHero.UniqueWeaponLevel.Value));
                return RefUniqueWeaponConf.GetShowQuality(refug.quality);
            }
            return 0;
        }

        /// <summary>
        /// Checks whether the weapon can be upgraded: the feature must be open at the team level,
        /// the weapon must be below UniqueMaxLevel, the hero level must meet the row's requirement,
        /// and both gold and every cost item must be in stock.
        /// </summary>
        public static bool CheckUniqueWeapon(int _heroID)
        {
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(37).TeamLevelNeed)
                return false;
            DataHero neededHero = GetHero(_heroID);
            var refug = RefUniqueWeaponConf.GetRefData(RefUniqueWeaponConf.LevelGetQueWeaponID(neededHero.hero_id, neededHero.UniqueWeaponLevel.Value));

            if (neededHero.UniqueWeaponLevel.Value >= RefGeneral.GetIntValue("UniqueMaxLevel"))
                return false;

            if (neededHero.Level.Value < refug.levelReq)
                return false;

            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < refug.costGold)
                return false;

            int ownedCount = 0;
            for (int i = 0; i < refug.costItemList.Count; i++)
            {
                ownedCount = Singleton<ItemManager>.Instance.GetItemNum(refug.costItemList[i]);

                if (ownedCount < refug.costItemNum[i])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns an info view for one hero, or null for an unknown id. With subscriptions, the
        /// four attributes are read once and then follow replace events on Properties, and each
        /// such event also refreshes fightPower. Without subscriptions every value is a snapshot.
        /// </summary>
        public static HeroModule.BoHeroInfo GetHeroInfo(int _id, bool _withSubscribe = true)
        {
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                CatDebugger.Log("要获取的" + _id + "英雄信息为空");
                return null;
            }
            HeroModule.BoHeroInfo heroInfo = new HeroModule.BoHeroInfo();
            heroInfo.id = neededHero.hero_id;
            if (_withSubscribe)
            {
                heroInfo.AddSubscribe(neededHero.Level.Subscribe(x =>
                {
                    heroInfo.level.Value = x;
                }));
                heroInfo.AddSubscribe(neededHero.RankLevel.Subscribe(x =>
                {
                    heroInfo.rankLevel.Value = x;
                }));
                heroInfo.AddSubscribe(neededHero.BreakLevel.Subscribe(x =>
                {
                    heroInfo.breakLevel.Value = x;
                }));
                heroInfo.AddSubscribe(neededHero.StarLevel.Subscribe(x =>
                {
                    heroInfo.starLevel.Value = x;
                }));
                heroInfo.AddSubscribe(neededHero.ShardCount.Subscribe(x =>
                {
                    heroInfo.shardCount.Value = x;
                }));
                // Read once here, because ObserveReplace below reports only later replacements.
                heroInfo.strength.Value = (int)neededHero.Properties[ActorPropertyType.Strength];
                heroInfo.dexterity.Value = (int)neededHero.Properties[ActorPropertyType.Dexterity];
                heroInfo.intelligence.Value = (int)neededHero.Properties[ActorPropertyType.Intelligence];
                heroInfo.constitution.Value = (int)neededHero.Properties[ActorPropertyType.Constitution];
                heroInfo.AddSubscribe(neededHero.FightPower.Subscribe(x =>
                {
                    heroInfo.fightPower.Value = x;
                }));
                heroInfo.AddSubscribe(
                    neededHero.Properties.ObserveReplace().Subscribe(x =>
                    {
                        if (x.Key == ActorPropertyType.Strength)
                        {
                            heroInfo.strength.Value = (int)x.NewValue;
                        }
                        else if (x.Key == ActorPropertyType.Dexterity)
                        {
                            heroInfo.dexterity.Value = (int)x.NewValue;
                        }
                        else if (x.Key == ActorPropertyType.Intelligence)
                        {
                            heroInfo.intelligence.Value = (int)x.NewValue;
                        }
                        else if (x.Key == ActorPropertyType.Constitution)
                        {
                            heroInfo.constitution.Value = (int)x.NewValue;
                        }
                        heroInfo.fightPower.Value = neededHero.FightPower.Value;
                    }
                    )
                );
            }
            else
            {
                heroInfo.level.Value = neededHero.Level.Value;
                heroInfo.rankLevel.Value = neededHero.RankLevel.Value;
                heroInfo.breakLevel.Value = neededHero.BreakLevel.Value;
                heroInfo.starLevel.Value = neededHero.StarLevel.Value;
                heroInfo.shardCount.Value = neededHero.ShardCount.Value;
                heroInfo.strength.Value = (int)neededHero.Properties[ActorPropertyType.Strength];
                heroInfo.dexterity.Value = (int)neededHero.Properties[ActorPropertyType.Dexterity];
                heroInfo.intelligence.Value = (int)neededHero.Properties[ActorPropertyType.Intelligence];
                heroInfo.constitution.Value = (int)neededHero.Properties[ActorPropertyType.Constitution];
                heroInfo.fightPower.Value = neededHero.FightPower.Value;
                heroInfo.strength.Value = (int)neededHero.Properties[ActorPropertyType.Strength];
                heroInfo.dexterity.Value = (int)neededHero.Properties[ActorPropertyType.Dexterity];
                heroInfo.intelligence.Value = (int)neededHero.Properties[ActorPropertyType.Intelligence];
                heroInfo.constitution.Value = (int)neededHero.Properties[ActorPropertyType.Constitution];
            }
              return heroInfo;
        }

        /// <summary>
        /// Subscribes the view to the hero, then disposes everything when _withSubscribe is false.
        /// In that case the view keeps only what was pushed before disposal. runes starts as zeros
        /// and changes only when a rune slot is later replaced while the subscription is live.
        /// </summary>
        public static HeroModule.BoHero GetBoHero(int _id, bool _withSubscribe = true)
        {
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                CatDebugger.Log(string.Format("所指定的{0}英雄不存在" , _id));
                return null;
            }
            BoHero boHero = new BoHero();
            boHero.id = neededHero.hero_id;
            boHero.AddSubscribe(
                  neededHero.UniqueWeaponLevel.Subscribe(x =>
                  {
                      boHero.uniqueWeaponLevel.Value = x;
                  }));
            boHero.AddSubscribe(
                  neededHero.Level.Subscribe(x => 
            {
                boHero.level.Value = x;
            }));
            boHero.AddSubscribe(
                 neededHero.RankLevel.Subscribe(x =>
                 {
                     boHero.rankLevel.Value = x;
                 }));
            boHero.AddSubscribe(
            neededHero.StarLevel.Subscribe(x =>
            {
                boHero.starLevel.Value = x;
            }));
            boHero.AddSubscribe(
                neededHero.Phase.Subscribe(x =>
                {
                    boHero.phase.Value = x;
                }));

            boHero.AddSubscribe(
                neededHero.ShardCount.Subscribe(x =>
                {
                    boHero.shardCount.Value = x;
                }));
            for (int i = 0; i < neededHero.RuneIds.Count; i++)
            {
                boHero.runes.Add(0);
            }
            boHero.AddSubscribe(
                neededHero.RuneIds.ObserveReplace().Subscribe(x =>
                {
                    boHero.runes[x.Index] = x.NewValue;
                }));

            if (_withSubscribe == false)
            {
                boHero.DisposeAll();
            }
            return boHero;
        }

        /// <summary>
        /// Returns the five training values, or zeros for an unknown hero.
        /// </summary>
        public static HeroTrainResultData GetHeroTrainData(int _id)
        {
            HeroTrainResultData result;
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
                CatDebugger.Log(string.Format("所指定的{0}英雄不存在", _id));
                result.MaxHp = 0;
                result.PhyAtt = 0;
                result.MagicAtt = 0;
                result.PhyDef = 0;
                result.MagicDef = 0;
            }
            else
            {
                result.MaxHp = neededHero.MaxHpTrainData.Value;
                result.PhyAtt = neededHero.PhyAttTrainData.Value;
                result.MagicAtt = neededHero.MagicAttTrainData.Value;
                result.PhyDef = neededHero.PhyDefTrainData.Value;
                result.MagicDef = neededHero.MagicDefTrainData.Value;
            }
            return result;
        }

        public static string GetHeroTrainTempString(int _id)
        {
            string result;
            DataHero neededHero = GetHero(_id);
            if (neededHero == null)
            {
               result = string.Empty;
            }
            else
            {
                result = neededHero.heroTrainTempString;
            }
            return result;
        }

        /// <summary>
        /// Ignores unknown ids. The pending flag is left as it is.
        /// </summary>
        public static void SetHeroTrainTempString(int _id, string _attrString)
        {
            DataHero neededHero = GetHero(_id);
            if (neededHero != null)
            {
                neededHero.heroTrainTempString = _attrString;
            }
        }

        /// <summary>
        /// Adds the deltas to the five training values and recalculates through the static
        /// CalculateProperties, which skips an inactive hero.
        /// </summary>
        public static void AddHeroTrainData(int _heroId, HeroTrainResultData _deltaData)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero != null)
            {
                neededHero.MaxHpTrainData.Value += _deltaData.MaxHp;
                neededHero.PhyAttTrainData.Value += _deltaData.PhyAtt;
                neededHero.PhyDefTrainData.Value += _deltaData.PhyDef;
                neededHero.MagicAttTrainData.Value += _deltaData.MagicAtt;
                neededHero.MagicDefTrainData.Value += _deltaData.MagicDef;
                CalculateProperties(_heroId);
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
        }

        /// <summary>
        /// Returns a new default value for an unknown hero.
        /// </summary>
        public static SkillTrainData GetHeroSkillTrainData(int _heroId)
        {
            DataHero neededHero = GetHero(_heroId);
            SkillTrainData trainData = new SkillTrainData();
            if (neededHero != null)
            {
                trainData = neededHero.skillTrainData;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return trainData;
        }

        public static void SetSkillTrainData(int _heroId, SkillTrainData _trainData)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero != null)
            {
                neededHero.skillTrainData = _trainData;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
        }

        public static int GetHeroBreakLevel(int _heroId)
        {
            DataHero neededHero = GetHero(_heroId);
            int level = 0;
            if (neededHero != null)
            {
                level = neededHero.BreakLevel.Value;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return level;
        }
        /// <summary>
        /// Returns 0 for inactive heroes and for unknown ids.
        /// </summary>
        public static int GetHeroLevel(int _heroId)
        {
            DataHero neededHero = GetHero(_heroId);
            int level = 0;
            if (neededHero != null)
            {
                level = neededHero.Actived.Value ? neededHero.Level.Value : 0;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return level;
        }

        /// <summary>
        /// Returns the shard cost of the next star step, for the current hero when _id is -1. At
        /// the star's last phase, the step is phase 0 of the next star, capped at MaxHeroStarLevel.
        /// Otherwise it is the next phase, except that at the maximum star the phase is 0. For
        /// example, with maximum phase 4, star 2 phase 4 costs row (3, 0).
        /// </summary>
        public static int GetUpgradeStarCost(int _id = -1)
        {
            DataHero dataHero = null;
            if (_id == -1)
            {
                if (HeroPersistent.CurrentHero.Value == null)
                {
                    CatDebugger.Log("BizHero.GetUpgradeStarCount => 当前英雄为空");
                    return (-1);
                }
                dataHero = HeroPersistent.CurrentHero.Value;
            }
            else
            {
                dataHero = GetHero(_id);
            }
            if (dataHero == null)
            {
                CatDebugger.Log("英雄为空");
                return (-1);
            }
            int nextPhase;
            int nextStarLvl;
            if (dataHero.Phase.Value == RefStarLevel.GetHeroMaxPhaseLevel(dataHero.StarLevel.Value))
            {
                nextPhase = 0;
                nextStarLvl = Mathf.Clamp(dataHero.StarLevel.Value + 1, 0, RefGeneral.GetIntValue("MaxHeroStarLevel"));
            }
            else
            {
                nextPhase = Mathf.Clamp(dataHero.Phase.Value + 1, 0, RefStarLevel.GetHeroMaxPhaseLevel(dataHero.StarLevel.Value));
                nextStarLvl = dataHero.StarLevel.Value;
                if (nextStarLvl == RefGeneral.GetIntValue("MaxHeroStarLevel"))
                {
                    nextPhase = 0;
                }
            }
            RefStarLevel refStarLvl = RefStarLevel.GetRefData(dataHero.hero_id, nextStarLvl, nextPhase);
            return refStarLvl.CostShard;
        }
        /// <summary>
        /// Sets level and exp directly and recalculates the hero, which CalculateProperties skips
        /// when the hero is inactive.
        /// </summary>
        public static void SetHeroLevelExp(int _hero_id, int _level, int _exp)
        {
            DataHero neededHero = GetHero(_hero_id);
            if (neededHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空.", _hero_id));
                return;
            }

            neededHero.Level.Value = _level;
            neededHero.Exp.Value = _exp;
            neededHero.CalculateProperties();
        }

        /// <summary>
        /// True once the hero's level reaches the unlock level of the skill. It returns false for
        /// an unknown hero.
        /// </summary>
        public static bool IsSkillUnlock(int _hero_id,int _skill_id)
        {
            int openLv = HeroSkillTrainBiz.QuerySkillUnLockLevel(_skill_id);
            DataHero dataHero = GetHero(_hero_id);
            if (dataHero == null) return false;
            return dataHero.Level.Value >= openLv;
        }

        /// <summary>
        /// Returns the hero's level for the skill's category. It returns -1 for an unknown hero or
        /// for a category outside the six tracked ones.
        /// </summary>
        public static int GetSkillLevel(int _actorId, int _skillId)
        {
            int result = -1;
            DataHero dataHero = GetHero(_actorId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空.", _actorId));
                return result;
            }
            SkillCategory refSkillType = RefSkillLevel.GetRefData(_skillId).Category;

            switch (refSkillType)
            {
                case SkillCategory.MobaSkill01:
                    result = dataHero.skillTrainData.mobaLevel01;
                    break;
                case SkillCategory.MobaSkill02:
                    result = dataHero.skillTrainData.mobaLevel02;
                    break;
                case SkillCategory.RageSkill01:
                    result = dataHero.skillTrainData.rageLevel01;
                    break;
                case SkillCategory.RageSkill02:
                    result = dataHero.skillTrainData.rageLevel02;
                    break;
                case SkillCategory.RageSkill03:
                    result = dataHero.skillTrainData.rageLevel03;
                    break;
                case SkillCategory.SpecialSkill:
                    result = dataHero.skillTrainData.specialLevel;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Compares the hero's level with the level the unlock row for _level requires for the
        /// skill's category. A category outside the six keeps the requirement at 1.
        /// </summary>
        public static bool IsSkillUnlock(int _actorId, int _skillId, int _level)
        {
            int heroLevel = 0;
            DataHero dataHero = GetHero(_actorId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空.", _actorId));
                return false;
            }

            heroLevel = dataHero.Level.Value;

            int needLevel = 1;
            SkillCategory refSkillType = RefSkillLevel.GetRefData(_skillId).Category;
            RefSkillUnlock refSkillLevelUnlock = RefSkillUnlock.GetRefData(_level);

            switch (refSkillType)
            {
                case SkillCategory.MobaSkill01:
                    needLevel = refSkillLevelUnlock.MobaNeed1;
                    break;
                case SkillCategory.MobaSkill02:
                    needLevel = refSkillLevelUnlock.MobaNeed2;
                    break;
                case SkillCategory.RageSkill01:
                    needLevel = refSkillLevelUnlock.RageNeed1;
                    break;
                case SkillCategory.RageSkill02:
                    needLevel = refSkillLevelUnlock.RageNeed2;
                    break;
                case SkillCategory.RageSkill03:
                    needLevel = refSkillLevelUnlock.RageNeed3;
                    break;
                case SkillCategory.SpecialSkill:
                    needLevel = refSkillLevelUnlock.SpecialSkillNeed;
                    break;
            }

            if (heroLevel >= needLevel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds exp locally and levels the hero up, capped at the team's hero level. For example,
        /// at level 5 with exp 30, ActorExp 100 and 150 added: 150 - 70 = 80 leaves level 6 with 80
        /// remaining; if level 6 needs 120, the hero ends at exp 80. Reaching the cap sets exp to 0
        /// and drops the remainder.
        /// </summary>
        public static void AddHeroExp(int _hero_id, int _expValue)
        {
            CatDebugger.Log("调用了AddHeroExp方法.");
            DataHero neededHero = GetHero(_hero_id);
            RefPlayerExp refTeamLevel = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);

            if (neededHero.Level.Value >= refTeamLevel.heroLv)
            {
                CatDebugger.Log("英雄等级不能大于队伍等级.");
                return;
            }

            int remain = _expValue;

            #region 英雄到当前等级，再加上完全消耗
            while (true)
            {
                int finalExp = 0;
                RefExp refExp = RefExp.GetRefData(neededHero.Level.Value);
                finalExp = remain - (refExp.ActorExp - neededHero.Exp.Value);
                if (finalExp >= 0)
                {
                    if (neededHero.Level.Value + 1 >= refTeamLevel.heroLv)
                    {
                        neededHero.Level.Value = refTeamLevel.heroLv;
                        neededHero.Exp.Value = 0;
                        neededHero.CalculateProperties();
                        CatDebugger.Log("英雄等级已经达到队伍等级.");
                        return;
                    }
                    else
                    {
                        remain = finalExp;
                        neededHero.Level.Value += 1;
                        neededHero.Exp.Value = 0;
                        neededHero.CalculateProperties();
                        CatDebugger.Log("英雄升级 : " + neededHero.Level.Value);
                    }
                }
                else
                {
                    neededHero.Exp.Value = refExp.ActorExp + finalExp;
                    break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Linear scan of HeroList. It returns null for an id that Initialize did not create.
        /// </summary>
        static DataHero GetHero(int _id)
        {
            for (int i = 0; i < HeroPersistent.HeroList.Count; i++)
            {
                if (HeroPersistent.HeroList[i] == _id)
                    return HeroPersistent.HeroDict[HeroPersistent.HeroList[i]];
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for an unknown hero. Otherwise it returns the power from that hero's last
        /// recalculation.
        /// </summary>
        public static int GetFightPower(int _hero_id)
        {
            DataHero dataHero = GetHero(_hero_id);
            if (dataHero == null)
            {
                CatDebugger.LogError("获取战斗力失败 ：英雄 id " + _hero_id);
                return (-1);
            }
            return dataHero.FightPower.Value;
        }

        /// <summary>
        /// Returns -1 when no hero is selected. The type must be a key of Properties, and the value
        /// is truncated to int.
        /// </summary>
        public static int GetProperty(ActorPropertyType _type)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.IsCanUpgradeRank => 当前英雄为空");
                return (-1);
            }
            return (int)HeroPersistent.CurrentHero.Value.Properties[_type];
        }

        public static int GetProperty(int _hero_id, ActorPropertyType _type)
        {
            DataHero dataHero = GetHero(_hero_id);
            if (dataHero == null)
            {
                CatDebugger.LogError("GetProperty ：英雄 id " + _hero_id);
                return (-1);
            }
            return (int)dataHero.Properties[_type];
        }
        
        /// <summary>
        /// Returns -1 for an unknown hero. Otherwise it reads the basic layer by indexer, so the
        /// type must be a key there.
        /// </summary>
        public static int GetBasicProperty(int _actorId, ActorPropertyType _type)
        {
            DataHero hero = null;
            HeroPersistent.HeroDict.TryGetValue(_actorId, out hero);
            if(hero == null)
            {
                CatDebugger.LogError(string.Format("没有找到这个英雄，Id：{0}",_actorId));
                return -1;
            }
            return (int)hero.BasicProperties[_type];
        }

        /// <summary>
        /// Returns -1 for an unknown hero. Otherwise it reads the internal layer by indexer, so the
        /// type must already have received a conversion or rank value.
        /// </summary>
        public static int GetInternalProperty(int _actorId, ActorPropertyType _type)
        {
            DataHero hero = null;
            HeroPersistent.HeroDict.TryGetValue(_actorId, out hero);
            if (hero == null)
            {
                CatDebugger.LogError(string.Format("没有找到这个英雄，Id：{0}", _actorId));
                return -1;
            }
            return (int)hero.InternalProperties[_type];
        }

        /// <summary>
        /// Checks the current hero when _heroid is 0. Rank up is allowed only below
        /// MaxHeroRankLevel and only when every slot the current rank defines holds a rune.
        /// </summary>
        public static bool IsCanUpgradeRank(int _heroid = 0)
        {
            DataHero dataHero = null;
            if (_heroid == 0)
            {
                if (HeroPersistent.CurrentHero.Value == null)
                {
                    CatDebugger.LogError("BizHero.IsCanUpgradeRank => 当前英雄为空");
                    return false;
                }
                dataHero = HeroPersistent.CurrentHero.Value;
            }
            else
            {
                dataHero = GetHero(_heroid);
            }
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("BizHero.IsCanUpgradeRank => {0}英雄为空" , _heroid));
                return false;
            }
            if (dataHero.RankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
            {
                return false;
            }
            RefRankInfo refRank = RefRankInfo.GetRefData(dataHero.hero_id, dataHero.RankLevel.Value);
            for (int i = 0; i < refRank.RuneID.Count; i++)
            {
                if (dataHero.RuneIds[i] == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the break flag of the current hero's rank row, or false when no hero is
        /// selected.
        /// </summary>
        public static bool IsRankLevelBreak()
        {
            bool result = false;
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.IsCanUpgradeRank => 当前英雄为空");
                return (result);
            }
            DataHero dataHero = HeroPersistent.CurrentHero.Value;

            RefRankInfo refRank = RefRankInfo.GetRefData(dataHero.hero_id, dataHero.RankLevel.Value);
            result = refRank.IsBreak;
            return result;
        }

        /// <summary>
        /// Only sets the active flag. Nothing is recalculated and no message is sent.
        /// </summary>
        public static void ActiveHero(int _id)
        {
            DataHero dataHero = GetHero(_id);
            dataHero.Actived.Value = true;
        }

        /// <summary>
        /// Maps the shard item to its hero and sets the shard count. Unknown items or heroes are
        /// ignored.
        /// </summary>
        public static void SetCardShard(int _item_id, int _value)
        {
            RefCardShard refCardShard = RefCardShard.GetRefdata(_item_id);
            if (refCardShard == null) return;

            int heroId = refCardShard.ActorID;
            DataHero dataHero = GetHero(heroId);

            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero => SetCardShard 设置英雄碎片的时候找不到Id为" + heroId + "的英雄！");
                return;
            }

            dataHero.ShardCount.Value = _value;
        }

        /// <summary>
        /// Maps the shard item to its hero and adds to its shard count.
        /// </summary>
        public static void AddCardShard(int _item_id, int _value)
        {
            RefCardShard refCardShard = RefCardShard.GetRefdata(_item_id);
            if (refCardShard == null) return;

            int heroId = refCardShard.ActorID;
            DataHero dataHero = GetHero(heroId);

            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero => 增加英雄碎片的时候找不到Id为" + heroId + "的英雄！");
                return;
            }

            dataHero.ShardCount.Value += _value;
        }

        /// <summary>
        /// Subtracts shards, stopping at zero. For example, 5 minus 8 leaves 0.
        /// </summary>
        public static void RemoveCardShard(int _item_id, int _value)
        {
            RefCardShard refCardShard = RefCardShard.GetRefdata(_item_id);
            if (refCardShard == null) return;

            int heroId = refCardShard.ActorID;
            DataHero dataHero = GetHero(heroId);

            if (dataHero == null)
            {
                CatDebugger.LogError("BizHero => 增加英雄碎片的时候找不到Id为" + heroId + "的英雄！");
                return;
            }

            int remainShard = dataHero.ShardCount.Value - _value;
            if (remainShard < 0)
                remainShard = 0;
            dataHero.ShardCount.Value = remainShard;
        }
        /// <summary>
        /// Numbers the order of three ids: 1 for id1&lt;id2&lt;id3, 2 for id1&lt;id3&lt;id2, 3 for
        /// id2&lt;id1&lt;id3, 4 for id2&lt;id3&lt;id1, 5 for id3&lt;id1&lt;id2, and 6 for
        /// id3&lt;id2&lt;id1 or any tie. For example, ids 5, 9 and 2 give 5.
        /// </summary>
        public static int GetComboId(int id1, int id2, int id3)
        {
            if (id1 < id2 && id2 < id3)
            {
                return 1;
            }
            if (id1 < id3 && id3 < id2)
            {
                return 2;
            }
            if (id2 < id1 && id1 < id3)
            {
                return 3;
            }
            if (id2 < id3 && id3 < id1)
            {
                return 4;
            }
            if (id3 < id1 && id1 < id2)
            {
                return 5;
            }
            return 6;
        }

        /// <summary>
        /// Recalculates and returns a detached copy of the totals. Ids 90 and 91 are redirected to
        /// hero 111. CalculateProperties skips inactive heroes, so an inactive hero returns its
        /// last values.
        /// </summary>
        public static Dictionary<ActorPropertyType, float> GetPropertyDict(int _hero_id)
        {
            if (_hero_id == 91 || _hero_id == 90)
            {
                _hero_id = 111;
            }
            DataHero dataHero = GetHero(_hero_id);
            dataHero.CalculateProperties();
            Dictionary<ActorPropertyType, float> result = new Dictionary<ActorPropertyType, float>();
            var e = dataHero.Properties.GetEnumerator();
            while (e.MoveNext())
            {
                result.Add(e.Current.Key, e.Current.Value);
            }
            return result;
        }

        /// <summary>
        /// Same as GetPropertyDict, but copies the UGC layer of base values plus level conversions.
        /// </summary>
        public static Dictionary<ActorPropertyType, float> GetUGCPropertyDict(int _hero_id)
        {
            if (_hero_id == 91 || _hero_id == 90)
            {
                _hero_id = 111;
            }
            DataHero dataHero = GetHero(_hero_id);
            dataHero.CalculateProperties();
            Dictionary<ActorPropertyType, float> result = new Dictionary<ActorPropertyType, float>();
            var e = dataHero.UGCProperties.GetEnumerator();
            while (e.MoveNext())
            {
                result.Add(e.Current.Key, e.Current.Value);
            }
            return result;
        }

        /// <summary>
        /// Recalculates one hero when it exists and is active, or whenever forceCalculate is set.
        /// </summary>
        public static void CalculateProperties(int _hero_id, bool forceCalculate = false)
        {
            DataHero dataHero = GetHero(_hero_id);
            if ((dataHero != null && dataHero.Actived.Value) || forceCalculate)
            {
                dataHero.CalculateProperties(forceCalculate);
            }
        }

        /// <summary>
        /// Ids 90 and 91 always report level 1. Other ids must exist.
        /// </summary>
        public static int GetLevel(int _hero_id)
        {
            if (_hero_id == 90 || _hero_id == 91)
            {
                return 1;
            }
            DataHero dataHero = GetHero(_hero_id);
            return dataHero.Level.Value;
        }

        public static void HeroActive()
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroActive => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.HeroActive();
        }

        public static void HeroUpgradeStar()
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroUpgradeStar => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.HeroUpgradeStarLevel();
        }

        public static void HeroOneKeyInlay(Action<bool> _callBack)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroOneKeyInlay => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.HeroOneKeyInlay(_callBack);
        }

        /// <summary>
        /// Inlays in that slot the rune that the current rank requires there.
        /// </summary>
        public static void HeroRuneInlay(int _slot_idx)
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroRuneInlay => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.HeroRuneInlay(BizRune.GetRuneId(_slot_idx), _slot_idx);
        }

        /// <summary>
        /// The hero id must exist, because the result of GetHero is used without a check.
        /// </summary>
        public static void HeroUpgradeLevel(int _hero_id, int _item_id, int count)
        {
            DataHero dataHero = GetHero(_hero_id);
            dataHero.HeroUpgradeLevel(_item_id, count);
        }

        public static void HeroUpgradeRank()
        {
            if (HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.Log("BizHero.HeroUpgradeRank => 当前英雄为空");
                return;
            }
            HeroPersistent.CurrentHero.Value.HeroUpgradeRank();
        }

        /// <summary>
        /// Forwards to the hero's refresh request. Unknown ids are logged and ignored, and their
        /// callback is never called.
        /// </summary>
        public static void HeroTrainRefresh(int _heroId, byte _times ,byte _type,Action<bool, string> _callBack)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero == null)
            {
                CatDebugger.Log("BizHero.HeroTrainRefresh=>这个英雄不存在");
                return;
            }
            neededHero.HeroTrainRefresh(_times, _type, _callBack);
        }

        public static void HeroTrainSave(int _heroId, Action<bool, int> _callBack)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero == null)
            {
                CatDebugger.Log("BizHero.HeroTrainSave=>这个英雄不存在");
                return;
            }
            neededHero.HeroTrainSave(_callBack);
        }

        public static void HeroSkillLevelUp(int _heroId, SkillCategory _category, Action<bool, SkillTrainData> _callBack)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero == null)
            {
                CatDebugger.Log("BizHero.HeroTrainSave=>这个英雄不存在");
                return;
            }
            neededHero.HeroSkillLevelUp(_category, _callBack);
        }

        public static void HeroBreak(int _heroId, Action<bool> _callBack)
        {
            DataHero neededHero = GetHero(_heroId);
            if (neededHero == null)
            {
                CatDebugger.Log("BizHero.HeroTrainSave=>这个英雄不存在");
                return;
            }
            neededHero.HeroBreak(_callBack);
        }
    }

    /// <summary>
    /// Holds the subscriptions that link a view object to DataHero. DisposeAll ends them in reverse
    /// order of addition.
    /// </summary>
    public class BoHeroBase
    {
        public int id;
        protected List<IDisposable> disposableList = new List<IDisposable>();
        public void AddSubscribe(IDisposable _disposable)
        {
            disposableList.Add(_disposable);
        }
        /// <summary>
        /// 销毁所有的状态记录.
        /// </summary>
        public void DisposeAll()
        {
            for (int i = disposableList.Count - 1; i >= 0; i--)
            {
                disposableList[i].Dispose();
            }
        }
    }

    /// <summary>
    /// 这是一份黑板数据，用来与界面交互的数据
    /// </summary>
    public class BoHero : BoHeroBase
    {
        /// <summary>
        /// Values the interface reads. The Biz builders either copy them from DataHero or keep them
        /// updated through subscriptions.
        /// </summary>
        public ReactiveProperty<int> uniqueWeaponLevel = new ReactiveProperty<int>(); 
        public ReactiveProperty<int> level = new ReactiveProperty<int>();
        public ReactiveProperty<int> rankLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> breakLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> starLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> phase = new ReactiveProperty<int>();
        public ReactiveProperty<int> shardCount = new ReactiveProperty<int>();
        public ReactiveCollection<int> runes = new ReactiveCollection<int>();
    }

    /// <summary>
    /// Adds the four primary attributes and fight power, filled by BizHero.GetHeroInfo.
    /// </summary>
    public class BoHeroInfo : BoHero
    {
        public ReactiveProperty<int> strength = new ReactiveProperty<int>();
        public ReactiveProperty<int> dexterity = new ReactiveProperty<int>();
        public ReactiveProperty<int> intelligence = new ReactiveProperty<int>();
        public ReactiveProperty<int> constitution = new ReactiveProperty<int>();
        public ReactiveProperty<int> fightPower = new ReactiveProperty<int>();
    }

    /// <summary>
    /// Plain value snapshot built by GetBoHeroStructInList. It has no subscriptions, so it never
    /// changes after it is built.
    /// </summary>
    public struct BoHeroInfoStruct
    {
        public int id;
        public int level;
        public int breakLevel;
        public int rankLevel;
        public int starLevel;
        public bool actived;
        public int runeCount;
        public int shardCount;
        public int exp;
        public int phase;
        public int fightPower;
        public int uniqueWeaponLevel;
        public int strength;
        public int dexterity;
        public int intelligence;
        public int constitution;
    }

    public class BoHeroInList : BoHero
    {
        /// <summary>
        /// List views also carry the active flag, exp and fight power, which the list sorts use.
        /// </summary>
        public ReactiveProperty<bool> actived = new ReactiveProperty<bool>();
        public ReactiveProperty<int> exp = new ReactiveProperty<int>();
        public ReactiveProperty<int> fightPower = new ReactiveProperty<int>();
    }
}
