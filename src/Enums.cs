/// <summary>
/// Declares the game's shared enumerations, covering item and quest identifiers as well as UI, SDK
/// and battle categories. Several members are aliases holding another member's value, so a switch
/// cannot list both as case labels, and Enum.ToString may return either name. Many enums with
/// explicit values start at 1 or leave gaps, so in those types default(T) is 0 and matches no
/// member. QuestContent combines the values of QuestServerCountType and QuestClientCountType on
/// either side of ServerCountFlag.
/// </summary>
public enum IslandType
{
    Chapter,
    GamePlay,
    /// <summary>
    /// Normal and Nomal are both 0, the same as Chapter, while GamePlay is 1; ADVENTURE is pinned
    /// at 2, so it stays distinct, and parsing either alias name yields the value 0.
    /// </summary>
    Normal = Chapter,
    Nomal = Chapter,
    ADVENTURE = 2
}

public enum ItemFrameType
{
    Normal,
    Shard
}

public enum ItemType
{
    /// <summary>
    /// Numbering starts at 1, so an unset ItemType field holds 0, which no member names;
    /// Enum.IsDefined reports it as undefined.
    /// </summary>
    Diamond = 1,
    Gold = 2,
    Energy = 3,
    TeamExp = 4,
    CardTeamExp = 5,
    ExpBook = 6,
    Card = 7,
    CardShard = 8,
    Equip = 9,
    EquipShard = 10,
    Gem = 11,
    Rune = 12,
    RuneShard = 13,
    Consumable = 14,
    Flag = 15,
    EssenceShard = 16,
    Essence = 17,
    ChargeDiamond = 18,
    Crystal = 19,
    Vigour = 20,
    BindingDiamond = 21,
    Activity = 22,
    BreakStone = 23,
    Pyx = 24,
    PyxShard = 25,
    Reputation = 26,
    VigourDan = 27,
    EnergyDan = 28,
    RefinedStone = 29,
    ActivityDan = 30,
    Treasure = 31,
    StarStone = 32,
    TrainStone = 33,
    GlyphsStone = 34,
    GlyphsShard = 35,
    PyxExp = 36,
    PyxBreakStone = 37,
    GlyphsRandomStone = 38,
    /// <summary>
    /// The numbering skips 39 and 40: GlyphsRandomStone is 38 and CloudIron is 41, so an integer 39
    /// or 40 cast to ItemType is not a defined member.
    /// </summary>
    CloudIron = 41,
    Mineral = 42,
    SkillElite = 43,
    SkillBook = 44,
    SkillBead = 45,
    BossCoin = 46,
    TowerCoin = 47,
    OnlyWeapon = 48,
    PhysicStone = 49,
    MagicStone = 50,
    TankStone = 51,
    AssistStone = 52,
    CurseStone = 53,
    OnlyScroll = 54,
    DuelistCoin = 55,
    Protection = 56,
    RefreshBrand = 57,
    MagicSpar = 58,
    VipExp = 59,
    WeaponMaterial = 60,
    EquipEssence = 61,
    GuildMedal = 62,
    GiftBag = 63,
    UGCCard = 64,
    OtherCurrency = 65,
    BossSummonScroll = 66,
    // 英雄培养消耗的培养石
    IT_TRAIN_FOOD = TrainStone
}

public enum JudgementType
{
    SphereSweep,
    HitCollider,
    Projection,
    InSpecialState,
    Trap,
    WindWall,
    UGCTrap
}

public enum LabelType
{
    /// <summary>
    /// Friend and enemy variants alternate, so in each pair the friend label has an even value and
    /// the enemy label the next odd one: FriendHurt 0 and EnemyHurt 1, up to FriendParry 8 and
    /// EnemyParry 9, with the resist pair repeating this at 14 and 15.
    /// </summary>
    FriendHurt,
    EnemyHurt,
    FriendAmplify,
    EnemyAmplify,
    FriendHeal,
    EnemyHeal,
    FriendCrit,
    EnemyCrit,
    FriendParry,
    EnemyParry,
    Skill,
    Dodge,
    Immune,
    Prop,
    FriendResist,
    EnemyResist
}

public enum LevelAdditiveType
{
    ActorModel,
    BattleAnimator,
    Effect,
    Breakable,
    Door,
    Window
}

public enum LifeBarStyle
{
    OwnHero,
    EnemyHero,
    Mob,
    UGCAttack,
    UGCDefence,
    TaskTarget,
    MobWithSuperArmor,
    AttackMob
}

public enum LifeFrom
{
    self,
    caster
}

public enum LoadingType
{
    DownLoad,
    Update,
    Load,
    Other
}

public enum LoginType
{
    None,
    Formal,
    Tourist,
    Test
}

public enum LuckDrawType
{
    gold = 1,
    diamond = 2,
    activity = 3
}

public enum MailType
{
    PrivateMail,
    SystemMail,
    laborMail
}

public enum MailitemType
{
    NoAward,
    Award
}

public enum MainStageAreaType
{
    AirShip,
    WorldMap,
    ChapterMap,
    UGCOverLook,
    MainCity,
    Tower,
    Bank
}

public enum MapTriggerType
{
    None,
    MonsterTrigger,
    PlotTrigger,
    Conveyor,
    TimingRefresh,
    Novice
}

public enum MicMode
{
    MicMode_Freedom,
    MicMode_Competition,
    MicMode_Chairman
}

public enum MonType
{
    None,
    Atk,
    Def,
    Sup,
    Break
}

public enum MonsterShowType
{
    None,
    Special
}

public enum MosterAttackType
{
    none,
    normal,
    building
}

public enum MutilBulletType
{
    Normal,
    Follow
}

public enum MysteryStoreItemType
{
    Normal,
    Special
}

public enum NameErrorType
{
    Empty,
    OverSize,
    Illegal,
    Occupied
}

public enum NewGuideClickType
{
    None,
    UI,
    Model,
    Bubble,
    Screen,
    Building,
    ThreeDUI,
    ExplainUI,
    ExplainModel,
    UgcTrap,
    Story,
    Skill
}

public enum NormalOrElite
{
    /// <summary>
    /// Values are 1 and 2 rather than 0 and 1, so an integer 0 maps to no member.
    /// </summary>
    Normal = 1,
    Elite = 2
}

public enum OnTimeMsgType
{
    /// <summary>
    /// Units grow from seconds at 1 to days at 4, so a larger value means a coarser unit.
    /// </summary>
    Second = 1,
    Minute = 2,
    Hour = 3,
    Day = 4
}

public enum OpenServiceActivityTaskType
{
    EquipUp,
    NormalLevelStar,
    ToughLevel,
    Power,
    ArenaGrade,
    ArenaRank,
    Trial,
    Tower,
    HeroBreak,
    Boss,
    EquipRefine,
    HeroRuneLevel,
    BuildingLevel,
    StationHeroNum,
    UgcPoint,
    ObtainPyx,
    UgcCard,
    UgcTrap,
    DuelWin,
    UniqueWeapon,
    EquipStarUp,
    HeroStar,
    TeamLevel,
    EquipCompound
}

public enum PVPCompleteType
{
    None,
    AttackerWin,
    DefencerWin
}

public enum PassWordErrorType
{
    Empty,
    OverSize,
    Illegal,
    Inconformity
}

public enum PatternType
{
    Pattern1,
    Pattern2
}

public enum PersonType
{
    None,
    Mob,
    Boss,
    Player
}

public enum PlayModeType
{
    asyncArena,
    boss,
    trial,
    rob,
    tower,
    duelist
}

public enum PlayerTimerType
{
    /// <summary>
    /// Values are explicit and contiguous from 1 to 9, so a new member needs the next free value,
    /// 10.
    /// </summary>
    Upgrade = 1,
    Station = 2,
    Income = 3,
    Refresh = 4,
    IcQuicken = 5,
    GoldDrawFree = 6,
    DiaDrawFree = 7,
    PvpcdTime = 8,
    FreeWarEnd = 9
}

public enum PrimaryAttrType
{
    None,
    Str,
    Dex,
    Int,
    Con
}

public enum PropertiesType
{
    /// <summary>
    /// Each alias below reuses one of these four values, for example BaseVal is 1 and BattleVal is
    /// 2. A switch may use only one name per value, and a value of 3 may print as either AtkGain or
    /// Unit2FloatVal.
    /// </summary>
    OneLevel = 1,
    Base = 2,
    AtkGain = 3,
    DefGain = 4,
    // 属性详情界面的分组名，与上面的类型一一对应
    BaseVal = OneLevel,
    BattleVal = Base,
    Unit2FloatVal = AtkGain,
    Unit2PerVal = DefGain
}

public enum QualityLevel
{
    Low,
    Med,
    High
}

public enum QualityType
{
    /// <summary>
    /// Values rise in declaration order from White at 1 to Red at 6, so a comparison such as
    /// quality &gt;= Purple (4) selects Purple, Orange and Red.
    /// </summary>
    White = 1,
    Green = 2,
    Blue = 3,
    Purple = 4,
    Orange = 5,
    Red = 6
}

public enum QuestCategory
{
    /// <summary>
    /// all is 0 and None is the last member, at 6, so an uninitialized QuestCategory reads as all
    /// rather than None.
    /// </summary>
    all,
    battle,
    explore,
    hero,
    equipment,
    synthesis,
    None
}

public enum QuestClientCountType
{
    /// <summary>
    /// These 28 values, 161 to 188, reappear with the same names in QuestContent, so a cast between
    /// the two types keeps the member name.
    /// </summary>
    MLHeroLevel = 161,
    MLTeamLevel = 162,
    MLBuildingLevel = 163,
    MLHeroRune = 164,
    MLHeroSkill = 165,
    MLHeroStar = 166,
    MLPutOnEquipment = 167,
    MLPutOnAtkPyx = 168,
    MLPutOnDefPyx = 169,
    MLUpStarEquipment = 170,
    MLUnlockGlyphs = 171,
    MLObtainGlyphs = 172,
    MLObtainQualityGlyphs = 173,
    MLUpgradeGlyphs = 174,
    MLHeroSerendipity = 175,
    AhStageStar = 176,
    AhHeroPart = 177,
    AhHeroNum = 178,
    AhHeroStar = 179,
    AhObtainEquipment = 180,
    AhObtainGlyphsCount = 181,
    AhALLHeroSerendipity = 182,
    MLHeroRuneUp = 183,
    MLHeroesRuneUp = 184,
    MLHeroesStar = 185,
    MLRefineEquipment = 186,
    MLUpEquipment = 187,
    MLObtainEquipment = 188
}

public enum QuestContent
{
    /// <summary>
    /// Values up to 86 repeat those of QuestServerCountType, and 161 to 188 repeat those of
    /// QuestClientCountType.
    /// </summary>
    MLNormalStage = 1,
    MLToughStage = 2,
    MLHeroTrain = 9,
    MLHeroSwordTwo = 13,
    MLHeroSwordThree = 14,
    MLMLlineloot = 15,
    MLGoldSummonOnceTimes = 23,
    MLDiamondSummonOnceTimes = 24,
    MLGoldSummonTenTimes = 25,
    MLDiamondSummonTenTimes = 26,
    MLUgcParticipate = 27,
    MLTowerParticipate = 28,
    MLBossParticipate = 29,
    MLAddFriendCount = 30,
    MLSynchronizedBattle = 31,
    MLArenaCount = 32,
    MLDailyQuest = 34,
    MLTrialCount = 35,
    MLAchievement = 37,
    MLUgcCardlevelup = 38,
    MLUgcBuildlevelup = 39,
    MLAtkPyxLevelup = 40,
    MLAtkPyxbreakthrough = 41,
    AhGoldSummonTimes = 45,
    AhDiamondSummonTimes = 46,
    AhUgcVictory = 47,
    AhMaxTower = 48,
    AhDonateEnergy = 49,
    AhBossDefeat = 50,
    AhBossAssitant = 51,
    AhBossDefeatQuality = 52,
    AhArenaRank = 53,
    AhHeroTrain = 54,
    AhUpEquipmentCount = 57,
    AhUpStarEquipmentCount = 58,
    AhRefineEquipmentCount = 59,
    AhHeroSwordTwosuccess = 62,
    AhHeroSwordThreesuccess = 63,
    Dailyloot = 64,
    DailyToughStageCount = 65,
    DailyStageCount = 66,
    DailySynchronizedBattle = 67,
    DailyArenaCount = 68,
    DailyTowerCount = 69,
    DailyUpEquipmentCount = 70,
    DailyUpStarEquipmentCount = 71,
    DailyRefineEquipmentCount = 72,
    DailyTrialCount = 73,
    DailyUgcBattle = 74,
    DailySummonCount = 75,
    DailyUgcBox = 76,
    DailyBossDefeat = 77,
    DailyPayDiamond = 78,
    DailyConsumeDiamond = 79,
    DailyBuyEnergy = 80,
    DailyObtainIron = 81,
    DailyMobaSkillUpGrade = 82,
    /// <summary>
    /// At 83 this member is DailyDonateEnergy, while QuestServerCountType names the same value
    /// DailyDonateEnery, so conversions between the two must go by integer cast, not by name.
    /// </summary>
    DailyDonateEnergy = 83,
    DailyBuyGold = 84,
    DailyBuyVigor = 85,
    MLTowerParticipateNum = 86,
    /// <summary>
    /// ServerCountFlag lies between the two ranges: every server value shown is at most 86 and
    /// every client value is at least 161, so comparing a QuestContent against 160 tells which
    /// range it belongs to.
    /// </summary>
    ServerCountFlag = 160,
    MLHeroLevel = 161,
    MLTeamLevel = 162,
    MLBuildingLevel = 163,
    MLHeroRune = 164,
    MLHeroSkill = 165,
    MLHeroStar = 166,
    MLPutOnEquipment = 167,
    MLPutOnAtkPyx = 168,
    MLPutOnDefPyx = 169,
    MLUpStarEquipment = 170,
    MLUnlockGlyphs = 171,
    MLObtainGlyphs = 172,
    MLObtainQualityGlyphs = 173,
    MLUpgradeGlyphs = 174,
    MLHeroSerendipity = 175,
    AhStageStar = 176,
    AhHeroPart = 177,
    AhHeroNum = 178,
    AhHeroStar = 179,
    AhObtainEquipment = 180,
    AhObtainGlyphsCount = 181,
    AhALLHeroSerendipity = 182,
    MLHeroRuneUp = 183,
    MLHeroesRuneUp = 184,
    MLHeroesStar = 185,
    MLRefineEquipment = 186,
    MLUpEquipment = 187,
    MLObtainEquipment = 188
}

public enum QuestServerCountType
{
    /// <summary>
    /// The numbering has gaps (3 to 8, 10 to 12, 16 to 22 and others), so looping over a range of
    /// integers reaches undefined members.
    /// </summary>
    MLNormalStage = 1,
    MLToughStage = 2,
    MLHeroTrain = 9,
    MLHeroSwordTwo = 13,
    MLHeroSwordThree = 14,
    MLMLlineloot = 15,
    MLGoldSummonOnceTimes = 23,
    MLDiamondSummonOnceTimes = 24,
    MLGoldSummonTenTimes = 25,
    MLDiamondSummonTenTimes = 26,
    MLUgcParticipate = 27,
    MLTowerParticipate = 28,
    MLBossParticipate = 29,
    MLAddFriendCount = 30,
    MLSynchronizedBattle = 31,
    MLArenaCount = 32,
    MLDailyQuest = 34,
    MLTrialCount = 35,
    MLAchievement = 37,
    MLUgcCardlevelup = 38,
    MLUgcBuildlevelup = 39,
    MLAtkPyxLevelup = 40,
    MLAtkPyxbreakthrough = 41,
    AhGoldSummonTimes = 45,
    AhDiamondSummonTimes = 46,
    AhUgcVictory = 47,
    AhMaxTower = 48,
    AhDonateEnergy = 49,
    AhBossDefeat = 50,
    AhBossAssitant = 51,
    AhBossDefeatQuality = 52,
    AhArenaRank = 53,
    AhHeroTrain = 54,
    AhUpEquipmentCount = 57,
    AhUpStarEquipmentCount = 58,
    AhRefineEquipmentCount = 59,
    AhHeroSwordTwosuccess = 62,
    AhHeroSwordThreesuccess = 63,
    Dailyloot = 64,
    DailyToughStageCount = 65,
    DailyStageCount = 66,
    DailySynchronizedBattle = 67,
    DailyArenaCount = 68,
    DailyTowerCount = 69,
    DailyUpEquipmentCount = 70,
    DailyUpStarEquipmentCount = 71,
    DailyRefineEquipmentCount = 72,
    DailyTrialCount = 73,
    DailyUgcBattle = 74,
    DailySummonCount = 75,
    DailyUgcBox = 76,
    DailyBossDefeat = 77,
    DailyPayDiamond = 78,
    DailyConsumeDiamond = 79,
    DailyBuyEnergy = 80,
    DailyObtainIron = 81,
    DailyMobaSkillUpGrade = 82,
    DailyDonateEnery = 83,
    DailyBuyGold = 84,
    DailyBuyVigor = 85,
    MLTowerParticipateNum = 86
}

public enum QuestType
{
    mainLine = 1,
    daily = 2,
    branch = 3,
    achievement = 4
}

public enum RankType
{
    /// <summary>
    /// The only member, duelist, is 0, so default(RankType) already equals duelist.
    /// </summary>
    duelist
}

public enum SDKCallBackType
{
    /// <summary>
    /// Values are written out and 22 is skipped: Purchased_Items3 is 21 and GET_AndroidSign is 23,
    /// so an integer 22 cast to this enum matches no member.
    /// </summary>
    SDKCALLBACK_INIT_FINISH = 0,
    SDKCALLBACK_VERSION_UPDATE_FINISH = 1,
    SDKCALLBACK_LOGIN = 2,
    SDKCALLBACK_LOGOUT = 3,
    SDKCALLBACK_SHOW_GAME_MSG = 4,
    SDKCALLBACK_PAY_ORDERID = 5,
    SDKCALLBACK_USERCENTER_LIST = 6,
    SDKCALLBACK_CHECK_PROCESS = 7,
    SDKCALLBACK_GET_UDID = 8,
    SDKCALLBACK_YAYA = 9,
    SDKCALLBACK_OPEN_PHP_SIGN_LOGIN = 10,
    SDKCALLBACK_SDCARD_MEMORY_SIZE = 11,
    SDKCALLBACK_SHOW_GAME_LOADING = 12,
    SDKCALLBACK_RETURN_GAME = 13,
    SDKCALLBACK_GAME_CLEAR_TOKEN = 14,
    SDKCALLBACK_PLATFORM_INFO = 15,
    SDKCALLBACK_SAVE_LOCAL_FILE = 16,
    SDKCALLBACK_DELET_LOCAL_FILE = 17,
    SDKCALLBACK_Purchased_Items1 = 18,
    SDKCALLBACK_Purchased_Items2 = 19,
    SDKCALLBACK_Assits_Copy_Finish = 20,
    SDKCALLBACK_Purchased_Items3 = 21,
    SDKCALLBACK_GET_AndroidSign = 23,
    SDKCALLBACK_GET_Android_DEVICETYPE = 24
}

public enum SDKStatisticalEvent
{
    /// <summary>
    /// Values are implicit, 0 to 28 in declaration order, so inserting or reordering members shifts
    /// every later value and changes any integer already stored or sent.
    /// </summary>
    Statistical_LaunchGame,
    Statistical_AssetsDowloadStart,
    Statistical_AssetsDowloadEnd,
    Statistical_LoginScreen,
    Statistical_Logout,
    Statistical_LoginSucceed,
    Statistical_EnterGame,
    Statistical_NoviceLevelStart,
    Statistical_NoviceLevelEnd,
    Statistical_CreationRoleScreen,
    Statistical_CreationRoleSucceed,
    Statistical_EnterMainLevel,
    Statistical_RoleLevelUp,
    Statistical_PrepaidScreen,
    Statistical_PaySucceed,
    Statistical_FBConnect,
    Statistical_FTUE,
    Statistical_PlayerInfo,
    Statistical_StartLoadNoviceLevel,
    Statistical_EndLoadNoviceLevel,
    Statistical_WhiteKnightAppeared,
    Statistical_TheFirstPoint,
    Statistical_TheSecondPoint,
    Statistical_RobotAppeared,
    Statistical_RylaiAppeared,
    Statistical_BossAppeared,
    Statistical_BossDeath,
    Statistical_SelectRoleStart,
    Statistical_SelectRoleEnd
}

public enum SceneBuffEffectTarget
{
    self,
    allies
}
