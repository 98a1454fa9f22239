/*
 * Decodes one packed bit sequence in a fixed order: a HeaderInfo with a map id, a map level and
 * twelve card id/level pairs, then an 8-bit count and that many UnitInfo records, then another
 * 8-bit count and that many HeroInfo records. Every field is read by UGCDataParser.CovertBits
 * given only a width and no offset, so the order of calls across all three nested classes is the
 * record layout. Each nested class keeps its widths in static fields, exposes decoded values
 * through read-only properties and states its total width in Size, which its Init checks against
 * the list length first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the decoded result; the header and both lists are null until Init runs, and each Init call
/// replaces them with new objects rather than appending.
/// </summary>
public class OppoDefenderForm
{
    /// <summary>
    /// A fixed 204-bit block at the start of the stream, with the map fields first and then twelve
    /// card slots stored as id1, level1, id2, level2 and so on. Adding or widening a slot means a
    /// new width, field, property and read, plus a matching change to Size.
    /// </summary>
    public class HeaderInfo
    {
        // mapId
        private static readonly int mapId_size = 4;
        // 地图等级
        private static readonly int mapLevel_size = 8;
        // 怪物1卡牌
        private static readonly int mobCardId1_size = 8;
        /// <summary>
        /// Each card slot is two adjacent 8-bit fields, id then level, so a slot costs 16 bits and
        /// each value has 256 possible codes; widening either one means raising Size by the same
        /// amount.
        /// </summary>
        private static readonly int mobCardLevel1_size = 8;
        // 怪物2卡牌
        private static readonly int mobCardId2_size = 8;
        private static readonly int mobCardLevel2_size = 8;
        // 怪物3卡牌
        private static readonly int mobCardId3_size = 8;
        private static readonly int mobCardLevel3_size = 8;
        // 怪物4卡牌
        private static readonly int mobCardId4_size = 8;
        private static readonly int mobCardLevel4_size = 8;
        // 怪物5卡牌
        private static readonly int mobCardId5_size = 8;
        private static readonly int mobCardLevel5_size = 8;
        // 怪物6卡牌
        private static readonly int mobCardId6_size = 8;
        private static readonly int mobCardLevel6_size = 8;
        // 怪物7卡牌
        private static readonly int mobCardId7_size = 8;
        private static readonly int mobCardLevel7_size = 8;
        // 怪物8卡牌
        private static readonly int mobCardId8_size = 8;
        private static readonly int mobCardLevel8_size = 8;
        // 怪物9卡牌
        private static readonly int mobCardId9_size = 8;
        private static readonly int mobCardLevel9_size = 8;
        // 怪物10卡牌
        private static readonly int mobCardId10_size = 8;
        private static readonly int mobCardLevel10_size = 8;
        // 怪物11卡牌
        private static readonly int mobCardId11_size = 8;
        private static readonly int mobCardLevel11_size = 8;
        // 怪物12卡牌
        private static readonly int mobCardId12_size = 8;
        /// <summary>
        /// Twelve slots at 16 bits give 192 bits, which with the 4-bit map id and the 8-bit map
        /// level make the 204 returned by Size.
        /// </summary>
        private static readonly int mobCardLevel12_size = 8;
        
        // mapId
        private int mapId;
        /// <summary>
        /// Only 4 bits wide in the stream, so at most 16 distinct map ids can be carried; a larger
        /// range needs a wider mapId_size and a matching Size.
        /// </summary>
        public int MapId
        {
            get
            {
                return mapId;
            }
        }
       // 地图等级
        private int mapLevel;
        /// <summary>
        /// Decoded from 8 bits, giving 256 possible codes; it stays 0 when Init rejects a short
        /// list, since the field is then never assigned.
        /// </summary>
        public int MapLevel
        {
            get
            {
                return mapLevel;
            }
        }
        // 怪物1卡牌
        private int mobCardId1;
        /// <summary>
        /// Card id of slot 1; its level is read from the 8 bits right after it, so MobCardLevel1
        /// and this id always describe the same slot.
        /// </summary>
        public int MobCardId1
        {
            get
            {
                return mobCardId1;
            }
        }
        private int mobCardLevel1;
        /// <summary>
        /// Level of slot 1, decoded from 8 bits; 256 codes at most, and 0 when Init rejected the
        /// list.
        /// </summary>
        public int MobCardLevel1
        {
            get
            {
                return mobCardLevel1;
            }
        }
        // 怪物2卡牌
        private int mobCardId2;
        public int MobCardId2
        {
            get
            {
                return mobCardId2;
            }
        }
        private int mobCardLevel2;
        public int MobCardLevel2
        {
            get
            {
                return mobCardLevel2;
            }
        }
        // 怪物3卡牌
        private int mobCardId3;
        public int MobCardId3
        {
            get
            {
                return mobCardId3;
            }
        }
        private int mobCardLevel3;
        public int MobCardLevel3
        {
            get
            {
                return mobCardLevel3;
            }
        }
        // 怪物4卡牌
        private int mobCardId4;
        public int MobCardId4
        {
            get
            {
                return mobCardId4;
            }
        }
        private int mobCardLevel4;
        public int MobCardLevel4
        {
            get
            {
                return mobCardLevel4;
            }
        }
        // 怪物5卡牌
        private int mobCardId5;
        public int MobCardId5
        {
            get
            {
                return mobCardId5;
            }
        }
        private int mobCardLevel5;
        public int MobCardLevel5
        {
            get
            {
                return mobCardLevel5;
            }
        }
        // 怪物6卡牌
        private int mobCardId6;
        public int MobCardId6
        {
            get
            {
                return mobCardId6;
            }
        }
        private int mobCardLevel6;
        public int MobCardLevel6
        {
            get
            {
                return mobCardLevel6;
            }
        }
        // 怪物7卡牌
        private int mobCardId7;
        public int MobCardId7
        {
            get
            {
                return mobCardId7;
            }
        }
        private int mobCardLevel7;
        public int MobCardLevel7
        {
            get
            {
                return mobCardLevel7;
            }
        }
        // 怪物8卡牌
        private int mobCardId8;
        public int MobCardId8
        {
            get
            {
                return mobCardId8;
            }
        }
        private int mobCardLevel8;
        public int MobCardLevel8
        {
            get
            {
                return mobCardLevel8;
            }
        }
        // 怪物9卡牌
        private int mobCardId9;
        public int MobCardId9
        {
            get
            {
                return mobCardId9;
            }
        }
        private int mobCardLevel9;
        public int MobCardLevel9
        {
            get
            {
                return mobCardLevel9;
            }
        }
        // 怪物10卡牌
        private int mobCardId10;
        public int MobCardId10
        {
            get
            {
                return mobCardId10;
            }
        }
        private int mobCardLevel10;
        public int MobCardLevel10
        {
            get
            {
                return mobCardLevel10;
            }
        }
        // 怪物11卡牌
        private int mobCardId11;
        public int MobCardId11
        {
            get
            {
                return mobCardId11;
            }
        }
        private int mobCardLevel11;
        public int MobCardLevel11
        {
            get
            {
                return mobCardLevel11;
            }
        }
        // 怪物12卡牌
        private int mobCardId12;
        /// <summary>
        /// Last card slot; its level is the final header field, and the unit count read by the
        /// outer Init starts right after it.
        /// </summary>
        public int MobCardId12
        {
            get
            {
                return mobCardId12;
            }
        }
        private int mobCardLevel12;
        public int MobCardLevel12
        {
            get
            {
                return mobCardLevel12;
            }
        }

        /// <summary>
        /// Reads the fields in declaration order from the shared list, with no offset passed, so
        /// the sequence of calls below is the header layout. Moving or resizing any read shifts
        /// every later field and also the unit count the outer Init reads next.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // Compares the whole list length against 204, so a list shorter than one header is
            // rejected before any field is read; this check does not consider whether units or
            // heroes follow.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeaderInfo 解析错误");
                // Leaves every field at its previous value, which is 0 because the outer Init
                // creates a fresh HeaderInfo before calling this.
                return;
            }
            // mapId
            mapId = (int)UGCDataParser.CovertBits(_bits, mapId_size);
             // 地图等级
            mapLevel = (int)UGCDataParser.CovertBits(_bits, mapLevel_size);
             // 怪物1卡牌
            mobCardId1 = (int)UGCDataParser.CovertBits(_bits, mobCardId1_size);
            // Level for slot 1 comes right after its id; the id-then-level order repeats unchanged
            // for all twelve slots.
            mobCardLevel1 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel1_size);
             // 怪物2卡牌
            mobCardId2 = (int)UGCDataParser.CovertBits(_bits, mobCardId2_size);
            mobCardLevel2 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel2_size);
             // 怪物3卡牌
            mobCardId3 = (int)UGCDataParser.CovertBits(_bits, mobCardId3_size);
            mobCardLevel3 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel3_size);
             // 怪物4卡牌
            mobCardId4 = (int)UGCDataParser.CovertBits(_bits, mobCardId4_size);
            mobCardLevel4 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel4_size);
             // 怪物5卡牌
            mobCardId5 = (int)UGCDataParser.CovertBits(_bits, mobCardId5_size);
            mobCardLevel5 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel5_size);
             // 怪物6卡牌
            mobCardId6 = (int)UGCDataParser.CovertBits(_bits, mobCardId6_size);
            mobCardLevel6 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel6_size);
             // 怪物7卡牌
            mobCardId7 = (int)UGCDataParser.CovertBits(_bits, mobCardId7_size);
            mobCardLevel7 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel7_size);
             // 怪物8卡牌
            mobCardId8 = (int)UGCDataParser.CovertBits(_bits, mobCardId8_size);
            mobCardLevel8 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel8_size);
             // 怪物9卡牌
            mobCardId9 = (int)UGCDataParser.CovertBits(_bits, mobCardId9_size);
            mobCardLevel9 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel9_size);
             // 怪物10卡牌
            mobCardId10 = (int)UGCDataParser.CovertBits(_bits, mobCardId10_size);
            mobCardLevel10 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel10_size);
             // 怪物11卡牌
            mobCardId11 = (int)UGCDataParser.CovertBits(_bits, mobCardId11_size);
            mobCardLevel11 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel11_size);
             // 怪物12卡牌
            mobCardId12 = (int)UGCDataParser.CovertBits(_bits, mobCardId12_size);
            // Final header read: 4 + 8 + 12 × (8 + 8) = 204 bits have now been read, matching
            // Size.
            mobCardLevel12 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel12_size);

            
        }
        
        /// <summary>
        /// A hard-coded total rather than a sum of the widths, so changing any width field without
        /// updating this value makes Init accept lists that are too short or reject ones that fit.
        /// </summary>
        public int Size
        {
            get
            {
                
                return  204 ;
            }
        }
    }
    
    /// <summary>
    /// A fixed 48-bit record with x and z at 16 bits each, then an 8-bit unit id and an 8-bit unit
    /// level; the outer Init reads as many as its 8-bit count says, back to back.
    /// </summary>
    public class UnitInfo
    {
        // x
        private static readonly int x_size = 16;
        /// <summary>
        /// z shares the 16-bit width of x, so each coordinate has 65,536 possible codes; no height
        /// value is carried.
        /// </summary>
        private static readonly int z_size = 16;
        // unitId
        private static readonly int unitId_size = 8;
        /// <summary>
        /// Id and level take 8 bits each, so 16 + 16 + 8 + 8 = 48, the value Size returns.
        /// </summary>
        private static readonly int unitLevel_size = 8;
        
        // x
        private int x;
        /// <summary>
        /// Returns the raw decoded x; no scaling or conversion to world units happens in this
        /// class.
        /// </summary>
        public int mX
        {
            get
            {
                return x;
            }
        }
        private int z;
        public int mZ
        {
            get
            {
                return z;
            }
        }
        // unitId
        private int unitId;
        /// <summary>
        /// Raw 8-bit id as decoded; nothing here checks that it refers to an existing unit.
        /// </summary>
        public int mUnitId
        {
            get
            {
                return unitId;
            }
        }
        private int unitLevel;
        /// <summary>
        /// Raw 8-bit level as decoded, 0 if Init rejected the list.
        /// </summary>
        public int mUnitLevel
        {
            get
            {
                return unitLevel;
            }
        }
        
        /// <summary>
        /// Reads x, z, unitId and unitLevel in that order; since nothing in the data marks field
        /// boundaries, swapping two reads would silently swap their values.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // A list with fewer than 48 entries is rejected with a log line; the outer loop still
            // adds the resulting UnitInfo, with all four values at 0.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("UnitInfo 解析错误");
                return;
            }
            // x
            x = (int)UGCDataParser.CovertBits(_bits, x_size);
            z = (int)UGCDataParser.CovertBits(_bits, z_size);
            // unitId
            unitId = (int)UGCDataParser.CovertBits(_bits, unitId_size);
            unitLevel = (int)UGCDataParser.CovertBits(_bits, unitLevel_size);
        }
        
        /// <summary>
        /// Fixed at 48; with a count of n units the unit section spans 8 + 48n bits, for example
        /// 152 bits for 3 units.
        /// </summary>
        public int Size
        {
            get
            {
                
                return  48 ;
            }
        }
    }
    
    /// <summary>
    /// A fixed 724-bit record: position, id and star, seven 8-bit level fields, then stats that are
    /// mostly 16 bits wide, with hpmax at 24 bits and the four attack and defence fields at 17
    /// bits.
    /// </summary>
    public class HeroInfo
    {
        // x
        private static readonly int x_size = 16;
        /// <summary>
        /// Position takes 32 bits and heroId and star another 32, so the first 64 bits of every
        /// hero record are these four 16-bit fields.
        /// </summary>
        private static readonly int z_size = 16;
        // heroId
        private static readonly int heroId_size = 16;
        // star
        private static readonly int star_size = 16;
        // level
        private static readonly int level_size = 8;
        // moba1Level
        private static readonly int moba1Level_size = 8;
        // moba2Level
        private static readonly int moba2Level_size = 8;
        // rage1Level
        private static readonly int rage1Level_size = 8;
        // rage2Level
        private static readonly int rage2Level_size = 8;
        // rage3Level
        private static readonly int rage3Level_size = 8;
        // specialLevel
        private static readonly int specialLevel_size = 8;
        // hpmax
        private static readonly int hpmax_size = 24;
        // sarmmax
        private static readonly int sarmmax_size = 16;
        // phyatk
        private static readonly int phyatk_size = 17;
        // magatk
        private static readonly int magatk_size = 17;
        // phydef
        private static readonly int phydef_size = 17;
        // magdef
        private static readonly int magdef_size = 17;
        // crit
        private static readonly int crit_size = 16;
        // critdmg
        private static readonly int critdmg_size = 16;
        // phydefIgnore
        private static readonly int phydefIgnore_size = 16;
        // magdefIgnore
        private static readonly int magdefIgnore_size = 16;
        // atkspdBonus
        private static readonly int atkspdBonus_size = 16;
        // mvspdBonus
        private static readonly int mvspdBonus_size = 16;
        // coolDown
        private static readonly int coolDown_size = 16;
        // natkdmgBonus
        private static readonly int natkdmgBonus_size = 16;
        // skdmgBonus
        private static readonly int skdmgBonus_size = 16;
        // phydmgBonus
        private static readonly int phydmgBonus_size = 16;
        // magdmgBonus
        private static readonly int magdmgBonus_size = 16;
        // sarmdmgBonus
        private static readonly int sarmdmgBonus_size = 16;
        // teamskengBonus
        private static readonly int teamskengBonus_size = 16;
        // natkleech
        private static readonly int natkleech_size = 16;
        // skleech
        private static readonly int skleech_size = 16;
        // cureBonus
        private static readonly int cureBonus_size = 16;
        // cureFix
        private static readonly int cureFix_size = 16;
        // critres
        private static readonly int critres_size = 16;
        // critdmgres
        private static readonly int critdmgres_size = 16;
        // hpregen
        private static readonly int hpregen_size = 16;
        // dmgrfl
        private static readonly int dmgrfl_size = 16;
        // natkdmgrdu
        private static readonly int natkdmgrdu_size = 16;
        // skdmgrdu
        private static readonly int skdmgrdu_size = 16;
        // phydmgrdu
        private static readonly int phydmgrdu_size = 16;
        // magdmgrdu
        private static readonly int magdmgrdu_size = 16;
        // sarmdmgrdu
        private static readonly int sarmdmgrdu_size = 16;
        // angerBonus
        private static readonly int angerBonus_size = 16;

        /// <summary>
        /// The four resistance widths, 16 bits each, close the record and account for its last 64
        /// of 724 bits.
        /// </summary>
        private static readonly int poisonRes_size = 16;
        private static readonly int burnRes_size = 16;
        private static readonly int bleedRes_size = 16;
        private static readonly int plagueRes_size = 16;
        
        // x
        private int x;
        public int mX
        {
            get
            {
                return x;
            }
        }
        private int z;
        public int mZ
        {
            get
            {
                return z;
            }
        }
        // heroId
        private int heroId;
        public int mHeroId
        {
            get
            {
                return heroId;
            }
        }
        // star
        private int star;
        public int mStar
        {
            get
            {
                return star;
            }
        }
         // level
        private int level;
        public int mLevel
        {
            get
            {
                return level;
            }
        }
        // moba1Level
        private int moba1Level;
        public int mMoba1Level
        {
            get
            {
                return moba1Level;
            }
        }
        // moba2Level
        private int moba2Level;
        public int mMoba2Level
        {
            get
            {
                return moba2Level;
            }
        }
        // rage1Level
        private int rage1Level;
        public int mRage1Level
        {
            get
            {
                return rage1Level;
            }
        }
        // rage2Level
        private int rage2Level;
        public int mRage2Level
        {
            get
            {
                return rage2Level;
            }
        }
        // rage3Level
        private int rage3Level;
        public int mRage3Level
        {
            get
            {
                return rage3Level;
            }
        }
        // specialLevel
        private int specialLevel;
        public int mSpecialLevel
        {
            get
            {
                return specialLevel;
            }
        }
        // hpmax
        private int hpmax;
        /// <summary>
        /// hpmax is the only 24-bit field, with 16,777,216 possible codes; the other stats are 16
        /// or 17 bits and the level fields 8.
        /// </summary>
        public int mHpMax
        {
            get
            {
                return hpmax;
            }
        }
        // sarmmax
        private int sarmmax;
        public int mSarmMax
        {
            get
            {
                return sarmmax;
            }
        }
        // phyatk
        private int phyatk;
        /// <summary>
        /// The attack and defence fields use 17 bits, allowing 131,072 distinct codes, twice the
        /// range of a 16-bit field.
        /// </summary>
        public int mPhyAtk
        {
            get
            {
                return phyatk;
            }
        }
        // magatk
        private int magatk;
        public int mMagAtk
        {
            get
            {
                return magatk;
            }
        }
        // phydef
        private int phydef;
        public int mPhyDef
        {
            get
            {
                return phydef;
            }
        }
        // magdef
        private int magdef;
        public int mMagDef
        {
            get
            {
                return magdef;
            }
        }
        // crit
        private int crit;
        public int mCrit
        {
            get
            {
                return crit;
            }
        }
        // critdmg
        private int critdmg;
        public int mCritDmg
        {
            get
            {
                return critdmg;
            }
        }
        // phydefIgnore
        private int phydefIgnore;
        public int mPhyDefIgnore
        {
            get
            {
                return phydefIgnore;
            }
        }
        // magdefIgnore
        private int magdefIgnore;
        public int mMagDefIgnore
        {
            get
            {
                return magdefIgnore;
            }
        }
        // atkspdBonus
        private int atkspdBonus;
        public int mAtkSpdBonus
        {
            get
            {
                return atkspdBonus;
            }
        }
        // mvspdBonus
        private int mvspdBonus;
        public int mMvSpdBonus
        {
            get
            {
                return mvspdBonus;
            }
        }
        // coolDown
        private int coolDown;
        public int mCoolDown
        {
            get
            {
                return coolDown;
            }
        }
        // natkdmgBonus
        private int natkdmgBonus;
        public int mNAtkDmgBonus
        {
            get
            {
                return natkdmgBonus;
            }
        }
        // skdmgBonus
        private int skdmgBonus;
        public int mSkDmgBonus
        {
            get
            {
                return skdmgBonus;
            }
        }
        // phydmgBonus
        private int phydmgBonus;
        public int mPhyDmgBonus
        {
            get
            {
                return phydmgBonus;
            }
        }
        // magdmgBonus
        private int magdmgBonus;
        public int mMagDmgBonus
        {
            get
            {
                return magdmgBonus;
            }
        }
        // sarmdmgBonus
        private int sarmdmgBonus;
        public int mSarmDmgBonus
        {
            get
            {
                return sarmdmgBonus;
            }
        }
        // teamskengBonus
        private int teamskengBonus;
        public int mTeamSkengBonus
        {
            get
            {
                return teamskengBonus;
            }
        }
        // natkleech
        private int natkleech;
        public int mNAtkLeech
        {
            get
            {
                return natkleech;
            }
        }
        // skleech
        private int skleech;
        // cureBonus
        private int cureBonus;
        public int mCureBonus
        {
            get
            {
                return cureBonus;
            }
        }
        // cureFix
        private int cureFix;
        public int mCureFix
        {
            get
            {
                return cureFix;
            }
        }
        // critres
        private int critres;
        public int mCritRes
        {
            get
            {
                return critres;
            }
        }
        // critdmgres
        private int critdmgres;
        public int mCritDmgRes
        {
            get
            {
                return critdmgres;
            }
        }
        // hpregen
        private int hpregen;
        public int mHpRegen
        {
            get
            {
                return hpregen;
            }
        }
        // dmgrfl
        private int dmgrfl;
        public int mDmgRfl
        {
            get
            {
                return dmgrfl;
            }
        }
        // natkdmgrdu
        private int natkdmgrdu;
        public int mNAtkDmgRdu
        {
            get
            {
                return natkdmgrdu;
            }
        }
        // skdmgrdu
        private int skdmgrdu;
        public int mSkDmgRdu
        {
            get
            {
                return skdmgrdu;
            }
        }
        // phydmgrdu
        private int phydmgrdu;
        public int mPhyDmgRdu
        {
            get
            {
                return phydmgrdu;
            }
        }
        // magdmgrdu
        private int magdmgrdu;
        public int mMagDmgRdu
        {
            get
            {
                return magdmgrdu;
            }
        }
        // sarmdmgrdu
        private int sarmdmgrdu;
        public int mSarmDmgRdu
        {
            get
            {
                return sarmdmgrdu;
            }
        }
        // angerBonus
        private int angerBonus;
        public int mAngerBonus
        {
            get
            {
                return angerBonus;
            }
        }
        /// <summary>
        /// Resistance values follow angerBonus directly in the stream, in the order poison, burn,
        /// bleed, plague.
        /// </summary>
        private int poisonRes;
        public int mPoisonRes
        {
            get
            {
                return poisonRes;
            }
        }
        private int burnRes;
        public int mBurnRes
        {
            get
            {
                return burnRes;
            }
        }
        private int bleedRes;
        public int mBleedRes
        {
            get
            {
                return bleedRes;
            }
        }
        private int plagueRes;
        public int mPlagueRes
        {
            get
            {
                return plagueRes;
            }
        }
        /// <summary>
        /// Reads all 48 fields in the order their widths are declared, from x through plagueRes.
        /// Every read must stay in place, because removing one shifts all later fields by its
        /// width; dropping the 16-bit skleech read, for example, would give cureBonus the bits
        /// stored for skleech and move every later field the same way.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // Needs at least 724 entries; a shorter list leaves every value of this hero at 0, and
            // the outer loop still adds it.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeroInfo 解析错误");
                return;
            }
            // x
            x = (int)UGCDataParser.CovertBits(_bits, x_size);
            z = (int)UGCDataParser.CovertBits(_bits, z_size);
            // heroId
            heroId = (int)UGCDataParser.CovertBits(_bits, heroId_size);
            // star
            star = (int)UGCDataParser.CovertBits(_bits, star_size);
            // level
            level = (int)UGCDataParser.CovertBits(_bits, level_size);
            // moba1Level
            moba1Level = (int)UGCDataParser.CovertBits(_bits, moba1Level_size);
            // moba2Level
            moba2Level = (int)UGCDataParser.CovertBits(_bits, moba2Level_size);
            // rage1Level
            rage1Level = (int)UGCDataParser.CovertBits(_bits, rage1Level_size);
            // rage2Level
            rage2Level = (int)UGCDataParser.CovertBits(_bits, rage2Level_size);
            // rage3Level
            rage3Level = (int)UGCDataParser.CovertBits(_bits, rage3Level_size);
            // specialLevel
            specialLevel = (int)UGCDataParser.CovertBits(_bits, specialLevel_size);
            // hpmax
            hpmax = (int)UGCDataParser.CovertBits(_bits, hpmax_size);
            // sarmmax
            sarmmax = (int)UGCDataParser.CovertBits(_bits, sarmmax_size);
            // phyatk
            phyatk = (int)UGCDataParser.CovertBits(_bits, phyatk_size);
            // magatk
            magatk = (int)UGCDataParser.CovertBits(_bits, magatk_size);
            // phydef
            phydef = (int)UGCDataParser.CovertBits(_bits, phydef_size);
            // magdef
            magdef = (int)UGCDataParser.CovertBits(_bits, magdef_size);
            // crit
            crit = (int)UGCDataParser.CovertBits(_bits, crit_size);
            // critdmg
            critdmg = (int)UGCDataParser.CovertBits(_bits, critdmg_size);
            // phydefIgnore
            phydefIgnore = (int)UGCDataParser.CovertBits(_bits, phydefIgnore_size);
            // magdefIgnore
            magdefIgnore = (int)UGCDataParser.CovertBits(_bits, magdefIgnore_size);
            // atkspdBonus
            atkspdBonus = (int)UGCDataParser.CovertBits(_bits, atkspdBonus_size);
            // mvspdBonus
            mvspdBonus = (int)UGCDataParser.CovertBits(_bits, mvspdBonus_size);
            // coolDown
            coolDown = (int)UGCDataParser.CovertBits(_bits, coolDown_size);
            // natkdmgBonus
            natkdmgBonus = (int)UGCDataParser.CovertBits(_bits, natkdmgBonus_size);
            // skdmgBonus
            skdmgBonus = (int)UGCDataParser.CovertBits(_bits, skdmgBonus_size);
            // phydmgBonus
            phydmgBonus = (int)UGCDataParser.CovertBits(_bits, phydmgBonus_size);
            // magdmgBonus
            magdmgBonus = (int)UGCDataParser.CovertBits(_bits, magdmgBonus_size);
            // sarmdmgBonus
            sarmdmgBonus = (int)UGCDataParser.CovertBits(_bits, sarmdmgBonus_size);
            // teamskengBonus
            teamskengBonus = (int)UGCDataParser.CovertBits(_bits, teamskengBonus_size);
            // natkleech
            natkleech = (int)UGCDataParser.CovertBits(_bits, natkleech_size);
            // skleech
            skleech = (int)UGCDataParser.CovertBits(_bits, skleech_size);
            // cureBonus
            cureBonus = (int)UGCDataParser.CovertBits(_bits, cureBonus_size);
            // cureFix
            cureFix = (int)UGCDataParser.CovertBits(_bits, cureFix_size);
            // critres
            critres = (int)UGCDataParser.CovertBits(_bits, critres_size);
            // critdmgres
            critdmgres = (int)UGCDataParser.CovertBits(_bits, critdmgres_size);
            // hpregen
            hpregen = (int)UGCDataParser.CovertBits(_bits, hpregen_size);
            // dmgrfl
            dmgrfl = (int)UGCDataParser.CovertBits(_bits, dmgrfl_size);
            // natkdmgrdu
            natkdmgrdu = (int)UGCDataParser.CovertBits(_bits, natkdmgrdu_size);
            // skdmgrdu
            skdmgrdu = (int)UGCDataParser.CovertBits(_bits, skdmgrdu_size);
            // phydmgrdu
            phydmgrdu = (int)UGCDataParser.CovertBits(_bits, phydmgrdu_size);
            // magdmgrdu
            magdmgrdu = (int)UGCDataParser.CovertBits(_bits, magdmgrdu_size);
            // sarmdmgrdu
            sarmdmgrdu = (int)UGCDataParser.CovertBits(_bits, sarmdmgrdu_size);
            // angerBonus
            angerBonus = (int)UGCDataParser.CovertBits(_bits, angerBonus_size);

            // By this read 660 bits have been taken; the four resistance fields add the final 64
            // to reach 724.
            poisonRes = (int)UGCDataParser.CovertBits(_bits, poisonRes_size);
            burnRes = (int)UGCDataParser.CovertBits(_bits, burnRes_size);
            bleedRes = (int)UGCDataParser.CovertBits(_bits, bleedRes_size);
            // plagueRes is the last field of a hero; the next hero record, if any, begins right
            // after it.
            plagueRes = (int)UGCDataParser.CovertBits(_bits, plagueRes_size);
        }
        
        /// <summary>
        /// Hard-coded as 64 for position, id and star, 56 for the seven level fields, 24 for hpmax,
        /// 16 for sarmmax, 68 for the four 17-bit fields, 432 for twenty-seven 16-bit stats and 64
        /// for the resistances, which totals 724.
        /// </summary>
        public int Size
        {
            get
            {
                
                return  724 ;
            }
        }
    }
    

    /// <summary>
    /// Replaced with a new instance on each Init and null before the first call.
    /// </summary>
    private HeaderInfo headerInfo;
    /// <summary>
    /// Filled in stream order, so index 0 holds the first unit record after the count.
    /// </summary>
    private List<UnitInfo> unitInfos;
    /// <summary>
    /// Filled in stream order after all units have been read.
    /// </summary>
    private List<HeroInfo> heroInfos;
    
    /// <summary>
    /// Creates an empty form; nothing is parsed until Init is given the bit list.
    /// </summary>
    public OppoDefenderForm(){}
    
    /// <summary>
    /// Returns the held instance itself; a later Init swaps in a new HeaderInfo, so references kept
    /// from earlier still show the old values.
    /// </summary>
    public HeaderInfo mHeaderInfo
    {
        get
        {
            return headerInfo;
        }
    }
    /// <summary>
    /// Hands out the internal list, so a caller that adds or removes entries changes this form's
    /// contents.
    /// </summary>
    public List<UnitInfo> mUnitInfoList
    {
        get
        {
            return unitInfos;
        }
    }
    /// <summary>
    /// Same as the unit list: the internal list is returned, and it is null until Init has run.
    /// </summary>
    public List<HeroInfo> mHeroInfoList
    {
        get
        {
            return heroInfos;
        }
    }

    /// <summary>
    /// Parses header, then units, then heroes, each section starting where the previous one ended.
    /// Example: 2 units and 1 hero take 204 + 8 + 2 × 48 + 8 + 724 = 1040 bits.
    /// </summary>
    public void Init(List<int> _bits)
    {
        // New containers are made before reading, so a second Init discards earlier results
        // instead of appending to them.
        headerInfo = new HeaderInfo();
        unitInfos = new List<UnitInfo>();
        heroInfos = new List<HeroInfo>();
        // The header is read first and must take exactly its 204 bits for the unit count that
        // follows to line up.
        headerInfo.Init(_bits);
        
        // Unit count is 8 bits wide, so at most 255 units can follow; a count of 0 skips the loop
        // and the next 8 bits are the hero count.
        int cout = (int)UGCDataParser.CovertBits(_bits, 8);
        // The loop runs exactly the decoded count, regardless of how many bits remain; each
        // UnitInfo.Init checks length on its own.
        for (int idx=0 ; idx < cout; ++idx)
        {
            var unitInfo = new UnitInfo();
            // Each unit reads its own 48 bits from the same list, so unit records sit back to back
            // with nothing between them.
            unitInfo.Init(_bits);
            unitInfos.Add(unitInfo);
        }
        
        // The hero count uses the same 8-bit width and sits right after the last unit record, so a
        // wrong unit count misreads it and every hero after it.
        cout = (int)UGCDataParser.CovertBits(_bits, 8);
        for (int idx=0 ; idx < cout; ++idx)
        {
            var heroInfo = new HeroInfo();
            // Each hero takes 724 bits, so the hero section spans 8 + 724n bits; one hero needs
            // 732.
            heroInfo.Init(_bits);
            heroInfos.Add(heroInfo);
        }
    }
}
