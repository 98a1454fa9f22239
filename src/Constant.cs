/*
 * Holds the game's shared fixed values in one static class: rate and time conversion factors,
 * resource and FMOD event paths, rich-text color tags, quality color tables and sprite key arrays.
 * Nothing is computed at runtime, so callers read these members directly. The `const` members are
 * baked into callers when they compile. The `static` fields and arrays can be changed at runtime,
 * and a change is seen by every caller. Several arrays are parallel tables, meant to be indexed
 * with the same position.
 */
using UnityEngine;
public static class Constant
{
    public const int BaseActorID = 100000; //角色基础ID	

    public const float FloatBase = 10000f;

    public const int TenThousandRate = 10000; //万分比
    /// <summary>
    /// Reciprocal of TenThousandRate, so multiplying turns a ten-thousandths value into a fraction:
    /// 2500 * 0.0001 = 0.25.
    /// </summary>
    public const float TenThousandRateFloat = 0.0001f;
    public const int ThousandRate = 1000; //千分比
    /// <summary>
    /// Reciprocal of ThousandRate: 350 * 0.001 = 0.35.
    /// </summary>
    public const float ThousandRateFloat = 0.001f;
    public const int MillionRate = 1000000; //百万分比

    /// <summary>
    /// Multiplier from seconds to milliseconds: 1.5 * 1000 = 1500.
    /// </summary>
    public const float SecToMills = 1000.0f;

    /// <summary>
    /// Turns a decimal fraction into a percentage: 0.35 * 100 = 35.
    /// </summary>
    public const int DecimalToPer = 100;

    public const float DistanceAllowDeviation = 0.25f;//判定目标距离时，允许的最大偏差值，超过这个距离就不认定为目标距离了

    /// <summary>
    /// 快速购买金币， 对应国servergoods表的id
    /// </summary>
    public const int ConvenientBuyGoldGoodId = 4004;


    /// <summary>
    /// 快速购买水晶， 对应国servergoods表的id
    /// </summary>
    public const int ConvenientBuyCrystalGoodId = 4005;


    /// <summary>
    /// 快速购买体力， 对应国servergoods表的id
    /// </summary>
    public const int ConvenientBuyVigorGoodId = 4003;

    /// <summary>
    /// 快速购买活力， 对应国servergoods表的id
    /// </summary>
    public const int ConvenientBuyEnergyGoodId = 4001;

    /// <summary>
    /// 竞技场商店普通NPC对话Index
    /// </summary>
    public const int ArenaShopNormalNPCTalkCount = 3;


    /// <summary>
    /// 竞技场商店大奖NPC对话Index
    /// </summary>
    public const int ArenaShopBonusNPCTalkCount = 3;


    /// <summary>
    /// 刷新时间
    /// </summary>
    public const float fresh_interval = 0.04f;

    public const float secondary_Audio_Volume = 0.8f;
    public const float Bossshow_Audio_Volume = 1.4f;
    public const float FLOAT_DEVIATION = 0.00001f; //浮点数误差，需要进行计算因为会有浮点数误差出现的地方定义这个

    /// <summary>
    /// Evaluated at compile time: 60*60*24 = 86400 per day, times 7 = 604800 per week, and 3600 per
    /// hour. All of these fit easily in an int.
    /// </summary>
    public const int SECONDS_PERWEEK = 60 * 60 * 24 * 7;    //每周
    public const int SECONDS_PERDAY = 60 * 60 * 24;    //每天
    public const int SECONDS_PERHOUR = 60 * 60;       //每小时
    public const int SECONDS_PERMINUTE = 60;            //每分钟

    //////////////////macro define////////////////////////
    #region
    public const string Macro_Close_DEBUG = @"Close_DEBUG";//关闭DEBUG
    /// <summary>
    /// These are only the names of define symbols, held as strings. Declaring a string here does
    /// not define the symbol, so `#if` checks still depend on the project's define settings.
    /// </summary>
    public const string USE_Sqlite = @"USE_Sqlite";//打开sqlite数据库

    //为了测试，临时加入宏，用来关闭引导戏逻辑，正式版本打开这个宏定义
    public const string Macro_NEW_GUIDE = "NEW_GUIDE";

    //编译FMOD库，在FMOD发布的时候定义这个宏
    public const string Close_FMOD = @"Close_FMOD";
    #endregion

    /// <summary>
    /// 游戏分辨率宽度
    /// </summary>
    public const int DESIGN_RESOLUTION_WIDTH = 1920;

    /// <summary>
    /// 游戏分辨率高度
    /// </summary>
    public const int DESIGN_RESOLUTION_HEIGHT = 1080;

    public const string LS_Is_Assets_Local = @"Is_Assets_Local";
    public const string LS_Remote_Assets_Path = @"Remote_Assets_Path";
    public const string AuthCode = "YOUR_AUTH_CODE";

    //储储路径------------------------------------------------------------------------------
    public const string Path_ProjectorPrefab = "Prefab/circle";   //影子
    public const string Path_TargetLock = "Prefab/E_Aura_Target_1";   //目标选中效果
    public const string Path_AttackerRing = "Prefab/E_Aura_Teammate_1"; //攻击方
    public const string Path_DefenderRing = "Prefab/E_Aura_Mob_1"; //防守方
    public const string Path_LeaderRing = "Prefab/E_Aura_Leader_1"; //队长方
    public const string Path_BossRing = "Prefab/E_Aura_Boss_1"; //Boss方
    public const string Path_Run_Dust = "Prefab/E_Run_Dust";	// 角色奔跑粒子效果
    public const string Path_PointToBoss = "Prefab/PointToBoss"; // 指向Boss的箭头
    public const string Path_PointToTarget = "Prefab/Model/Arrow"; // 指向目标的箭头
    public const string GUIGrayScaleMat = "Materials/GUIGrayScale";     //UGUI材质资源位置
    public const string OutlineMat = "materials/OutlineSolid2";//描边材质
    public const string StoneMat = "materials/Stone";//石化材质
    public const string IceMat = "materials/Ice";//冰冻材质
    public const string GoldCoin = "Prefab/Model/GoldCoin"; // 怒气回复物品
    public const string Blood = "Prefab/Model/Blood"; // 血量回复物品
    public const string Energy = "Prefab/Model/Energy"; // 减CD物品
    public const string InjuryFlashEffect = "Materials/InjuryFlashEffect";     //受击闪光材质
    public const string PreCastFlash = "Prefab/PreCastFlash";     //预吟唱闪光材质路径
    public const string Path_EffectCameraPrefab = "Prefab/EffectCamera";         //摄影机地址
    public const string Path_GoldCameraPrefab = "Prefab/GoldCamera";         //摄影机
    public const string Path_LifeBarPrefab = "Prefab/ActorLifeBar"; //角色血条的预设
    public const string Path_BloodPrefab = "Prefab/BloodLabel"; //角色头顶伤害条的预设
    /// <summary>
    /// Each color is packed into one 32-bit uint, written as eight hex digits with two digits per
    /// byte. 0xffffffff has every byte at its maximum.
    /// </summary>
    public const uint DropColor = 0xffb0b0ff; //掉落物品的飘字颜色
    public const uint AddColor = 0xb0ffb0ff; //buff增加的飘字颜色
    public const uint SkillColor = 0xb0b0ffff; //技能的飘字颜色
    public const uint CritColor = 0xffff00ff; //暴击的飘字颜色
    public const uint EnemyBloodColor = 0xffffffff; //敌人伤害的飘字颜色

    /// <summary>
    /// Vector3 is a struct, so it cannot be `const`. Reading this field gives a copy. Assigning to
    /// the field, or to one of its components, changes it for every reader because it is not
    /// readonly.
    /// </summary>
    public static Vector3 SPECIAL_POSITION_FOR_HIDE = new Vector3(-10000f, -10000f, -10000f);   //特殊位置 用来隐藏

    //音效--------------------------------------------------
    #region
    public const string GoldCoin_Interactive = "event:/ui/interactive/I_GoldCoin_Interactive";
    /// <summary>
    /// Strings starting with "event:/" are FMOD Studio event paths, not file paths.
    /// </summary>
    public const string Blood_Interactive = "event:/ui/interactive/I_Blood_Interactive";
    public const string Energy_Interactive = "event:/ui/interactive/I_Energy_Interactive";
    #endregion
 
    /// <summary>
    /// 60 frames per second is about 16.7 ms per frame.
    /// </summary>
    public const int DEFAULT_FPS = 60; //客户端默认帧数

    public const string TOURIST_PREFIX = "IMEI"; // 游客账号的前缀
    public const string TOURIST_PASSWORD = "aaaaa"; // 游客账号的密码

    //Login----------------------------------------
    public const int DEFAULT_MUSIC_SWITCH = 1;//默认开启音乐
    public const float DEFAULT_MUSIC_VOLUMN = 0.2f; //默认音乐音量
    public const int DEFAULT_SOUND_SWITCH = 1; //默认开启音效
    public const float DEFAULT_SOUND_VOLUMN = 1f; //默认音效音量
    public const float DEF_MUSIC_VOLUMN_CCSTAGE = 0.2f;

    public const int UGC_INUSE_SKILL_NUM = 2;
    public const int UGC_INUSE_CARD_NUM = 12;

    /// <summary>
    /// This is a format string, not a finished key: string.Format(NOTI_SWITCH_KEY, 3) gives
    /// "Noti_Switch_State_3". These key strings are static but not const, so runtime code could
    /// reassign them.
    /// </summary>
    public static string NOTI_SWITCH_KEY = "Noti_Switch_State_{0}";
    public static string MUSIC_SWITCH_KEY = "Music_Switch";
    public static string MUSIC_VALUE_KEY = "Music_Value";
    public static string SOUND_SWITCH_KEY = "Sound_Switch";
    public static string SOUND_VALUE_KEY = "Sound_Value";

    //通用按钮
    public const string defaultButtonPositiveSound = "event:/ui/button/B_generic";
    public const string defaultButtonNeagtiveSound = "event:/ui/button/B_UI_nop";

    //品质颜色
    public static Color[] QualityColor = 
	{
		Color.white,
		new Color(1.0f, 1.0f, 1.0f, 1.0f),
		new Color(0.0f, 1.0f, 0.13f, 1.0f),
		new Color(0.0f, 0.965f, 1.0f, 1.0f),
		new Color(0.96f, 0.2f, 0.97f, 1.0f),
		new Color(0.99f, 0.45f, 0.0f, 1.0f),
		new Color(1.0f, 0.094f, 0.0f, 1.0f),
	};

    /// <summary>
    /// Has seven entries, index 0 through 6, like QualityColor. An index of 7 or more throws
    /// IndexOutOfRangeException. Entries 1 to 6 have alpha below 1, so they draw partly
    /// transparent.
    /// </summary>
    public static Color[] CardQualityColor =
    {
        Color.white,
        new Color(1.0f, 1.0f, 1.0f, 0.5f),
        new Color(0.0f, 0.7f, 0.01f, 0.65f),
        new Color(0.28f, 0.76f, 1.0f, 0.75f),
        new Color(0.83f, 0.42f, 0.89f, 0.75f),
        new Color(1.0f, 0.47f, 0.0f, 0.75f),
        new Color(1.0f, 0.47f, 0.0f, 0.5f),
    };

    /// <summary>
    /// Unity's Color stores float channels. Integer literals such as 0 and 1 in these constructors
    /// convert to 0f and 1f.
    /// </summary>
    public static Color WorldChatColor = new Color(1.0f, 0.64f, 0f, 1.0f);

    public static Color PrivateChatColor = new Color(0, 1, 0.43f, 1);

    public static Color ChatBtnColor = new Color(1, 1, 0.27f, 1);
    public static Color UniquePropertyGray = new Color(0.7f, 0.7f, 0.7f, 1.0f);
    /// <summary>
    /// A third seven-entry table, indexed by the same positions as the two color arrays above.
    /// </summary>
    public static Color[] CardFontQualityColor =
    {
        Color.white,
        new Color(1.0f, 1.0f, 1.0f, 0.5f),
        new Color(0.78f, 1.0f, 0.75f, 1.0f),
        new Color(0.71f, 0.96f, 1.0f, 1.0f),
        new Color(1.0f, 0.63f, 0.97f, 1.0f),
        new Color(1.0f, 0.85f, 0.43f, 1.0f),
        new Color(1.0f, 0.47f, 0.00f, 0.5f),
    };

    /// <summary>
    /// Unity rich-text opening tags, seven entries. The text they color must be followed by a
    /// closing "&lt;/color&gt;" for the markup to be well formed.
    /// </summary>
    public static string[] ColorString = 
    {
        "<color=#ffffffff>",
        "<color=#ffffffff>",
        "<color=#00ff36ff>",
        "<color=#00f6ffff>",
        "<color=#f533f7ff>",
        "<color=#fd7200ff>",
        "<color=#ff1800ff>",
    };


    //品质字符串
    public static Color CatColorGray = new Color(0.54f, 0.47f, 0.47f, 1.0f);
    /// <summary>
    /// The three-argument Color constructor sets alpha to 1, so these match the four-argument
    /// entries in opacity.
    /// </summary>
    public static Color CatColorWhite = new Color(0.96f, 0.96f, 0.96f);
    public static Color CatColorGreen = new Color(0.0f, 1.0f, 0.13f, 1.0f);
    public static Color CatColorBlue = new Color(0.41f, 0.79f, 0.96f);
    public static Color CatColorPurple = new Color(0.94f, 0.48f, 0.93f);
    public static Color CatColorRed = new Color(0.91f, 0.16f, 0.16f);
    public static Color CatColorOrange = new Color(0.96f, 0.82f, 0.004f);
    public static Color CatColorYellow = new Color(0.94f, 0.56f, 0.24f);

    /// <summary>
    /// Opening rich-text tags only. Whoever inserts them must also append "&lt;/color&gt;".
    /// </summary>
    public static string CatColorStringGray = "<color=#8a7878ff>";
    public static string CatColorStringWhite = "<color=#f4f4f4ff>";
    public static string CatColorStringGreen = "<color=#00ff22ff>";
    public static string CatColorStringBlue = "<color=#68c9f5ff>";
    public static string CatColorStringPurple = "<color=#ef7ceeff>";
    public static string CatColorStringRed = "<color=#e70404ff>";
    public static string CatColorStringYellow = "<color=#f6d001ff>";
    public static string CatColorStringOrange = "<color=#ef903dff>";

    /// <summary>
    /// Same rich-text tag form, used for parts of skill descriptions.
    /// </summary>
    public static string SkillDesNumberColor = "<color=#a8d08dff>";
    public static string SkillDesPhyDmgColor = "<color=#ed7d31ff>";
    public static string SkillDesMagDmgColor = "<color=#00b0f0ff>";
    public static string SkillDesChaosDmgColor = "<color=#fe9ae6ff>";


    //static conf
    public static string[] HeroHeadFrameKeySet = 
    {
        "heroQualityFrame_11",
        "heroQualityFrame_21",
        "heroQualityFrame_22",
        "heroQualityFrame_31",
        "heroQualityFrame_32",
        "heroQualityFrame_33",
        "heroQualityFrame_41",
        "heroQualityFrame_42",
        "heroQualityFrame_43",
        "heroQualityFrame_44",
        "heroQualityFrame_51",
        "heroQualityFrame_52",
        "heroQualityFrame_53",
        "heroQualityFrame_54",
        "heroQualityFrame_61",
        "heroQualityFrame_62",
    };

    /// <summary>
    /// Parallel to HeroHeadFrameKeySet: both have 16 entries. Each background number equals the
    /// first digit of the frame suffix at the same index. For example, index 4 is
    /// "heroQualityFrame_32", paired with "equipQualityBG_3".
    /// </summary>
    public static string[] HeroHeadBgKeySet = 
    {
        "equipQualityBG_1",
        "equipQualityBG_2",
        "equipQualityBG_2",
        "equipQualityBG_3",
        "equipQualityBG_3",
        "equipQualityBG_3",
        "equipQualityBG_4",
        "equipQualityBG_4",
        "equipQualityBG_4",
        "equipQualityBG_4",
        "equipQualityBG_5",
        "equipQualityBG_5",
        "equipQualityBG_5",
        "equipQualityBG_5",
        "equipQualityBG_6",
        "equipQualityBG_6"
    };

    /// <summary>
    /// Three entries, in the same order as HeroClassBgKeySet. Index 1 gives "icon_tank" and
    /// "icon_tank_BG".
    /// </summary>
    public static string[] HeroClassKeySet = 
    {
        "icon_dps",
        "icon_tank",
        "icon_heals",
    };

    public static string[] HeroClassBgKeySet = 
    {
        "icon_dps_BG",
        "icon_tank_BG",
        "icon_heals_BG",
    };

    /// <summary>
    /// Three entries, indexes 0 through 2. Any other index throws.
    /// </summary>
    public static string[] HeroPrimaryAttributeKeySet = 
    {
        "Icon_Str",
        "Icon_Dex",
        "Icon_Int",
    };

    /// <summary>
    /// Six entries, zero-based: "HeroStarLevel01" sits at index 0 and "HeroStarLevel06" at index 5.
    /// </summary>
    public static string[] HeroStarKeySet = 
    {
        "HeroStarLevel01",
        "HeroStarLevel02",
        "HeroStarLevel03",
        "HeroStarLevel04",
        "HeroStarLevel05",
        "HeroStarLevel06"
    };

    /// <summary>
    /// Seven entries whose suffix equals their index (index 3 gives "equipQualityBG_3"). The two
    /// arrays below follow the same pattern, and all three line up with the seven-entry color
    /// tables.
    /// </summary>
    public static string[] itemBgKeySet = 
    {
        "equipQualityBG_0",
        "equipQualityBG_1",
        "equipQualityBG_2",
        "equipQualityBG_3",
        "equipQualityBG_4",
        "equipQualityBG_5",
        "equipQualityBG_6",
    };

    public static string[] itemFrameKeySet = 
    {
        "equipQualityFrame_0",
        "equipQualityFrame_1",
        "equipQualityFrame_2",
        "equipQualityFrame_3",
        "equipQualityFrame_4",
        "equipQualityFrame_5",
        "equipQualityFrame_6",
    };

    public static string[] itemShardFrameKeySet = 
    {
        "shardQualityFrame_0",
         "shardQualityFrame_1",
         "shardQualityFrame_2",
         "shardQualityFrame_3",
         "shardQualityFrame_4",
         "shardQualityFrame_5",
         "shardQualityFrame_6",
    };
}
