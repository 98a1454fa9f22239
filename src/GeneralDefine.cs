/*
 * Holds game-wide tuning values read from the RefGeneral config table by key, each with a default.
 * Many float and int fields read their values in their initializers when the singleton is
 * constructed. The get-only properties and the parsed lists are filled only by Init, so they hold
 * zero or null until Init runs. The list entries come from semicolon-separated strings, and only
 * the parts that parse as numbers are kept. The static lists belong to the type, not the instance,
 * and every Init call replaces them.
 */
using System;
using System.Collections.Generic;

public class GeneralDefine : Singleton<GeneralDefine>
{
    public int MaxSpecialSkillLevel { get; private set; }

    public int MaxMobaSkillLevel { get; private set; }

    public int MaxRageSkillLevel { get; private set; }

    public int MaxHeroStarLevel { get; private set; }

    public bool IsFirstFight;
    /// <summary>
    /// Static. Init fills it from the config key, with an empty string passed as the default.
    /// </summary>
    public static String MobBloodEffectName;

    /// <summary>
    /// Hero ids from the semicolon-separated HeroList key. Init builds a new list on every call, so
    /// a reference taken before that call still points to the old list.
    /// </summary>
    public static List<int> HeroList;

    public int EnergyAbsoluteLimit { get; private set; }
    public int VigorAbsoluteLimit { get; private set; }

    public float BuildingNameClipPlane { get; private set; }
    public float BuildingNameClipCos { get; private set; }
    public float BuildingNameAlphaPlane { get; private set; }

    public float UGCBubbleClipPlane { get; private set; }
    public float UGCBubbleClipCos { get; private set; }
    public float UGCBubbleAlphaPlane { get; private set; }

    /// <summary>
    /// Declared as float, but Init fills these from integer config values.
    /// </summary>
    public float BuildingStationStats01 { get; private set; }
    public float BuildingStationStats02 { get; private set; }
    public float BuildingStationStats03 { get; private set; }

    /// <summary>
    /// Init parses these from semicolon-separated floats and skips entries that fail to parse, so
    /// later indices shift instead of leaving gaps: "1.5;x;3" gives [1.5, 3].
    /// </summary>
    public List<float> BuildingStationModeAwardFixList;
    public List<float> BuildingStationModeTimeCostList;

    public int GuildMaxLevel { get; private set; }
    public int GuildRenameCost { get; private set; }
    public int GuildNameByteMaxLimit { get; private set; }
    public int GuildNameByteMinLimit { get; private set; }

    /// <summary>
    /// Init fills this straight from RefGeneral.GetListValue, unlike the lists that are parsed by
    /// hand.
    /// </summary>
    public List<int> BossInvadeRewardBuyCostList;

    public int HeadUpNumMaxCount { get; private set; }

    //目前系统的角色头像
    public static List<int> AnnouncementPortraitList;

    /// <summary>
    /// Static index lists for three world regions. Init rebuilds each one from its own config key.
    /// </summary>
    public static List<int> UGCWorldVolcanoIndexList;
    public static List<int> UGCWorldJokulIndexList;
    public static List<int> UGCWorldGrassLandIndexList;

    public int MaxUniqueLevel = 3;//猎杀模式星级上限
    public int PvprewardNum = 2;//排名奖励数量
    public int PvpopponentNum = 3;//猎杀可选数量
    public int PvpSquadnumber = 3;//可用角色数量
    public float AlwaysShowHpPer = 0.2f;//永久显示怪物血条的血量比例
    public List<int> angle = new List<int>() { 180, 225, 135, 90, 270, 315, 45, 0 };//幸运转盘的角度构成
    public int MaxEquStar = 15;

    /// <summary>
    /// 雕纹最大等级(W\X\Y\Z四种属性)
    /// </summary>
    public List<int> GlyphyMaxLevel = new List<int>() { 20, 30, 50, 15 };
    /// <summary>
    /// 装备上的雕纹最大数量
    /// </summary>
    public int GlyphyMaxCount = 8;
    /// <summary>
    /// 雕纹打造界面的基础显示数量
    /// </summary>
    public int GlyTempMaxCount = 103;

    /// <summary>
    /// These are read when the instance is constructed, not in Init, so later calls to Init do not
    /// refresh them. The second argument is the default handed to RefGeneral.
    /// </summary>
    public float hideLifeBarTime = RefGeneral.GetFloatValue("HideLifeBarTime", 2f);
    public float hideLifeBarDuration = RefGeneral.GetFloatValue("HideLifeBarDuration", 1f);
    public float MinFingerCameraDest = RefGeneral.GetFloatValue("MinFingerCameraDest", 15f);
    public float MaxFingerCameraDest = RefGeneral.GetFloatValue("MaxFingerCameraDest", 25f);
    public float TotalSceenDis = RefGeneral.GetFloatValue("TotalSceenDis", 1f);
    /// <summary>
    /// The one value in this block that is fixed in code instead of read from config.
    /// </summary>
    public float RingDefaultRadius = 0.6f;
    public float ModelScale = RefGeneral.GetFloatValue("ModelScale", 1f);
    public float GuideArrowDistance = RefGeneral.GetFloatValue("GuideArrowDistance", 7f);
    public float JuggleHeight = RefGeneral.GetFloatValue("JuggleHeight", 3f);
    public float Gravity = RefGeneral.GetFloatValue("Gravity", 10f);
    public float InitFallVelocity = RefGeneral.GetFloatValue("InitFallVelocity", -10f);
    public float DefaultLieDurtaion = RefGeneral.GetFloatValue("DefaultLieDurtaion", 0.1f);
    public float windowAnimationTime = RefGeneral.GetFloatValue("windowAnimationTime", 0.3f);
    public float BackpackItemShowDelay = RefGeneral.GetFloatValue("BackpackItemShowDelay", 0f);
    public int EquipMaxStarLevel = RefGeneral.GetIntValue("EquipMaxStarLevel", 6);
    public float airRotSideDampingDuration = RefGeneral.GetFloatValue("airRotSideDampingDuration", 0.28f);
    public float airRotLengthToSide = RefGeneral.GetFloatValue("airRotLengthToSide", 0.165f);
    public float airRotLengthToUp = RefGeneral.GetFloatValue("airRotLengthToUp", 0.05f);
    public float airRotUpMaxLimit = RefGeneral.GetFloatValue("airRotUpMaxLimit", 10f);
    public float airRotUpMinLimit = RefGeneral.GetFloatValue("airRotUpMinLimit", 10f);
    public float airRotStartMinMoveLength = RefGeneral.GetFloatValue("airRotStartMinMoveLength", 1f);
    public float airScaleDampingDuration = RefGeneral.GetFloatValue("airScaleDampingDuration", 0.28f);
    public float airScaleLengthToDest = RefGeneral.GetFloatValue("airScaleLengthToDest", 0.01f);
    public float airScaleMaxLimit = RefGeneral.GetFloatValue("airScaleMaxLimit", 2f);
    public float airScaleMinLimit = RefGeneral.GetFloatValue("airScaleMinLimit", 2f);
    public float airScaleMaxBack = RefGeneral.GetFloatValue("airScaleMaxBack", 1f);
    public float airScaleMinBack = RefGeneral.GetFloatValue("airScaleMinBack", 1f);
    public float airStartMoveTime = RefGeneral.GetFloatValue("airStartMoveTime", 0.5f);
    public float airMoveDampingDuration = RefGeneral.GetFloatValue("airMoveDampingDuration", 0.28f);
    public float airMoveLengthToX = RefGeneral.GetFloatValue("airMoveLengthToX", 0.0055f);
    public float airMoveLengthToY = RefGeneral.GetFloatValue("airMoveLengthToY", 0.002f);
    public float airMoveLimitToX = RefGeneral.GetFloatValue("airMoveLimitToX", 1.7f);
    public float airMoveLimitToY = RefGeneral.GetFloatValue("airMoveLimitToY", 0.8f);
    public float CityCameraMinZoom = RefGeneral.GetFloatValue("CityCameraMinZoom", 0.5f);

    /// <summary>
    /// Static initializers run once, when the type is first used, and their values are shared
    /// across the program.
    /// </summary>
    public static int FriendGainEnergySingleNum = RefGeneral.GetIntValue("FriendGainEnergySingleNum", 2);
    public static int AccountNameMaxLength = RefGeneral.GetIntValue("AccountNameMaxLength", 0);
    /// <summary>
    /// Static mode flags that start as single battle and the battle environment. Init never touches
    /// them.
    /// </summary>
    public static BattleMode battleMode = BattleMode.Single;
    public static ActorEnvironment actorEnvironment = ActorEnvironment.BATTLE;

    /// <summary>
    /// 道具背包上限
    /// </summary>
    public int ItemStackLimit { get; private set; }

    /// <summary>
    /// Call this once the config table can be read. Each call reassigns every property and replaces
    /// each list with a fresh one, so it can be repeated.
    /// </summary>
    public void Init()
    {
        MaxSpecialSkillLevel = RefGeneral.GetIntValue("SpecialSkillLvMax", 0);
        MaxMobaSkillLevel = RefGeneral.GetIntValue("MobaSkillLvMax", 0);
        MaxRageSkillLevel = RefGeneral.GetIntValue("RageSkillLvMax", 0);
        MaxHeroStarLevel = RefGeneral.GetIntValue("MaxHeroStarLevel", 0);
        MobBloodEffectName = RefGeneral.GetStringValue("MobBloodEffectName", String.Empty);
        EnergyAbsoluteLimit = RefGeneral.GetIntValue("EnergyAbsoluteValue", 0);
        VigorAbsoluteLimit = RefGeneral.GetIntValue("VigorAbsoluteValue", 0);

        BuildingNameClipPlane = RefGeneral.GetFloatValue("BuildingNameClipPlane", 0.0f);
        BuildingNameClipCos = RefGeneral.GetFloatValue("BuildingNameClipCos", 0.0f);
        BuildingNameAlphaPlane = RefGeneral.GetFloatValue("BuildingNameAlphaPlane", 0.0f);

        UGCBubbleClipPlane = RefGeneral.GetFloatValue("UGCBubbleClipPlane", 0.0f);
        UGCBubbleClipCos = RefGeneral.GetFloatValue("UGCBubbleClipCos", 0.0f);
        UGCBubbleAlphaPlane = RefGeneral.GetFloatValue("UGCBubbleAlphaPlane", 0.0f);

        // The results of GetIntValue are widened to float here.
        BuildingStationStats01 = RefGeneral.GetIntValue("BuildingStationStats_1", 0);
        BuildingStationStats02 = RefGeneral.GetIntValue("BuildingStationStats_2", 0);
        BuildingStationStats03 = RefGeneral.GetIntValue("BuildingStationStats_3", 0);

        GuildMaxLevel = RefGeneral.GetIntValue("GuildMaxLevel", 0);
        GuildRenameCost = RefGeneral.GetIntValue("GuildRenameCost", 0);
        GuildNameByteMaxLimit = RefGeneral.GetIntValue("GuildNameMaxLength", 0);
        GuildNameByteMinLimit = RefGeneral.GetIntValue("GuildNameMinLength", 0);
        HeadUpNumMaxCount = RefGeneral.GetIntValue("HeadUpNumMaxCount", 0);

        ItemStackLimit = RefGeneral.GetIntValue("BackPackLimit", 0);

        // Split(';') on an empty string gives one empty part, which TryParse rejects, so a missing
        // key gives an empty list. For example, "101;102;" gives [101, 102].
        var heroListStr = RefGeneral.GetStringValue("HeroList", String.Empty);
        HeroList = new List<int>();
        foreach (var str in heroListStr.Split(';'))
        {
            int id;
            if (Int32.TryParse(str, out id))
            {
                HeroList.Add(id);
            }
        }

        #region 据点攻防索引序列列表构建

        var volcanoIndexListStr = RefGeneral.GetStringValue("UGCWorldVolcanoIndex", String.Empty);
        UGCWorldVolcanoIndexList = new List<int>();
        foreach (var str in volcanoIndexListStr.Split(';'))
        {
            int id;
            if (Int32.TryParse(str, out id))
            {
                UGCWorldVolcanoIndexList.Add(id);
            }
        }

        var grasslandlIndexListStr = RefGeneral.GetStringValue("UGCWorldGrassLandlIndex", String.Empty);
        UGCWorldGrassLandIndexList = new List<int>();
        foreach (var str in grasslandlIndexListStr.Split(';'))
        {
            int id;
            if (Int32.TryParse(str, out id))
            {
                UGCWorldGrassLandIndexList.Add(id);
            }
        }

        var jokulIndexListStr = RefGeneral.GetStringValue("UGCWorldJokulIndex", String.Empty);
        UGCWorldJokulIndexList = new List<int>();
        foreach (var str in jokulIndexListStr.Split(';'))
        {
            int id;
            if (Int32.TryParse(str, out id))
            {
                UGCWorldJokulIndexList.Add(id);
            }
        }

        #endregion

        // The same parsing pattern with an indexed loop. The list is static, so every reader sees
        // the result of the latest Init.
        var portraiList = RefGeneral.GetStringValue("announcementlist", String.Empty);
        var portraiType = portraiList.Split(';');
        AnnouncementPortraitList = new List<int>();
        for (var i = 0; i < portraiType.Length; i++)
        {
            int id;
            if (int.TryParse(portraiType[i], out id))
            {
                AnnouncementPortraitList.Add(id);
            }
        }

        BuildingStationModeAwardFixList = new List<float>();
        var stationModeAwardDataStr = RefGeneral.GetStringValue("BuildingStationModeAwardFix", String.Empty);
        var awardDataArray = stationModeAwardDataStr.Split(';');
        for (var i = 0; i < awardDataArray.Length; i++)
        {
            float id;
            if (float.TryParse(awardDataArray[i], out id))
            {
                BuildingStationModeAwardFixList.Add(id);
            }
        }

        BuildingStationModeTimeCostList = new List<float>();
        var stationModeTimeCostStr = RefGeneral.GetStringValue("BuildingStationModeTimeCost", String.Empty);
        var timeCostArray = stationModeTimeCostStr.Split(';');
        for (var i = 0; i < timeCostArray.Length; i++)
        {
            float id;
            if (float.TryParse(timeCostArray[i], out id))
            {
                BuildingStationModeTimeCostList.Add(id);
            }
        }

        // Unlike the lists above, this one comes from RefGeneral in a single call with no local
        // parsing.
        BossInvadeRewardBuyCostList = RefGeneral.GetListValue<int>("bossRewardTimesCost");
    }
}
