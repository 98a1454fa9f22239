/*
 * Numeric codes for messages the client sends. Each value is set explicitly, so declaration order
 * has no effect, and None = 0 is the default. Values cluster by feature: session, login and
 * account codes from 1000, items at 2001–2004, heroes at 3001–3014 and equipment at 5002–5023.
 * Stages, souls, buildings, arena, shop, mail, chat, friends, Ugc, guilds, teams and other modes
 * follow up to 14601, with pvp and fight-server codes from 99003.
 */
namespace NetClient
{
	public enum OutCodes
	{
		None = 0,

		BindClient = 1010,

		CreatePlayerRole = 1011,

		EnterWorld = 1012,

		AllocPlayerRoleName = 1014,

		/// <summary>
		/// GetMyPlayerInfo is 1013 even though it is declared after AllocPlayerRoleName at 1014;
		/// the values, not the order, set the wire code.
		/// </summary>
		GetMyPlayerInfo = 1013,

		Test = 1015,

		GetServerTime = 1016,

		GetProtocolVersion = 1017,

		/// <summary>
		/// The session block skips 1018–1023 before AskPreAward at 1024.
		/// </summary>
		AskPreAward = 1024,

		SetDungeonTeam = 1025,

		AskGlobalRemainCount = 1026,

		/// <summary>
		/// CreateGuild at 1060 and GuildCreate at 12100 are two different values.
		/// </summary>
		CreateGuild = 1060,

		// 客户端专有
		AlterIcon = 1500,

		AlterName = 1501,

		QueryOtherOnline = 1502,

		/// <summary>
		/// Item requests take 2001–2004.
		/// </summary>
		UseItem = 2001,

		ComposeItem = 2002,

		SellItem = 2003,

		BuyExpBook = 2004,

		/// <summary>
		/// Hero requests fill 3001–3014 in one unbroken run.
		/// </summary>
		HeroUpgrade = 3001,

		HeroAddStar = 3002,

		HeroAddRank = 3003,

		HeroAddRune = 3004,

		HeroCompose = 3005,

		HeroRuneCompose = 3006,

		HeroAddRuneOnekey = 3007,

		HeroBreach = 3008,

		HeroTrainRefresh = 3009,

		HeroTrainSave = 3010,

		HeroSkillLevelUp = 3011,

		HeroWeaponUp = 3012,

		HeroDecompose = 3013,

		HeroSkillLevelUpOnekey = 3014,

		/// <summary>
		/// Equipment requests start at 5002, not 5001, and then run unbroken to 5023.
		/// </summary>
		EquipWearFree = 5002,

		EquipWearOccupied = 5003,

		EquipUnfix = 5004,

		EquipUpgrade = 5005,

		EquipAddStar = 5006,

		EquipAddSoul = 5007,

		EquipCompose = 5008,

		//精炼
		EquipRefine = 5009,

		EquipRefineOnekey = 5010,

		EquipGlyphsSlotUnlock = 5011,

		EquipGlyphsRandom = 5012,

		EquipGlyphsQuickRandom = 5013,

		EquipGlyphsInlay = 5014,

		EquipGlyphsReplace = 5015,

		EquipGlyphsTemporary = 5016,

		EquipGlyphsDelete = 5017,

		EquipGlyphsUp = 5018,

		EquipHallowsUp = 5019,

		EquipHallowsBreak = 5020,

		EquipGlyphsTakeout = 5021,

		EquipDecompose = 5022,

		EquipSmelt = 5023,

		/// <summary>
		/// Stage requests run 6001–6011; CustomPassResult2 at 6011 is a separate value from
		/// CustomPassResult at 6002.
		/// </summary>
		CustomPassFight = 6001,

		CustomPassResult = 6002,

		CustomPassSweep = 6003,

		CustomPassReset = 6004,

		CustomPassReward = 6005,

		CustomPassQueryRankList = 6006,

		CustomPassExtraDrop = 6007,

		CustomPassStarReward = 6008,

		CustomPassBuyTimes = 6009,

		ChapterStarReward = 6010,

		CustomPassResult2 = 6011,

		/// <summary>
		/// Soul requests 7001–7005 and building requests 8001–8010 each form an unbroken run.
		/// </summary>
		SoulActivation = 7001,

		SoulAddRank = 7002,

		SoulUpgrade = 7003,

		SoulWear = 7004,

		SoulUnfix = 7005,

		BldgUpgrade = 8001,

		BldgUpgradeQuicken = 8002,

		BldgGarrison = 8003,

		BldgGarrisonReward = 8004,

		BldgCollect = 8005,

		BldgCollectQuicken = 8006,

		BldgGarrisonOnekey = 8007,

		BldgActivate = 8008,

		BldgGarrisonWithdraw = 8009,

		BldgGarrison2 = 8010,

		DrawHero = 9001,

		/// <summary>
		/// The second arena set mirrors the first at an offset of 9: ArenaMatchList 10001 pairs
		/// with ArenaMatchList2 10010, through ArenaQueryState 10007 and ArenaQueryState2 10016.
		/// ArenaBuyFightTimes has no second form.
		/// </summary>
		ArenaMatchList = 10001,

		ArenaFightMatch = 10002,

		ArenaFightResult = 10003,

		ArenaSweepMatch = 10004,

		ArenaRankList = 10005,

		ArenaQueryFightRecord = 10006,

		ArenaQueryState = 10007,

		ArenaBuyFightTimes = 10008,

		ArenaMatchList2 = 10010,

		ArenaFightMatch2 = 10011,

		ArenaFightResult2 = 10012,

		ArenaSweepMatch2 = 10013,

		ArenaRankList2 = 10014,

		ArenaQueryFightRecord2 = 10015,

		ArenaQueryState2 = 10016,

		/// <summary>
		/// ArenaClearCD at 10017 and ArenaFightResult3 at 10018 extend past the mirrored pairs.
		/// </summary>
		ArenaClearCD = 10017,

		ArenaFightResult3 = 10018,

		QueryShopInfo = 11001,

		ShopBuy = 11002,

		ShopRefresh = 11003,

		ChargeQueryShopInfo = 11050,

		QueryMailBox = 11500,

		ReadMail = 11501,

		ObtainMailItem = 11502,

		ObtainMailItemAndDelete = 11503,

		DeleteMail = 11504,

		ObtainMailItemAndDeleteBatch = 11505,

		/// <summary>
		/// Guide codes use two separate values, 11600 and 11650.
		/// </summary>
		SetGuideData = 11600,

		RequireGuideRewards = 11650,

		ChatReadPrivate = 11700,

		ChatReadWorld = 11701,

		ChatReadSys = 11702,

		ChatSendPrivate = 11703,

		ChatSendWorld = 11704,

		ChatRecentContacts = 11705,

		/// <summary>
		/// Friend requests run 11800–11814 without gaps.
		/// </summary>
		FriendGetAllReq = 11800,

		FriendQueryList = 11801,

		FriendApplyAdd = 11802,

		FriendMangerAdd = 11803,

		FriendAddForbid = 11804,

		FriendSearchName = 11805,

		FriendQueryRecdList = 11806,

		FriendDelete = 11807,

		FriendManagerAddOnekey = 11808,

		FriendGetForbidList = 11809,

		FriendDeleteForbid = 11810,

		FriendSendEnergy = 11811,

		FriendSendEnergyOnekey = 11812,

		FriendReceiveEnergy = 11813,

		FriendReceiveEnergyOnekey = 11814,

		/// <summary>
		/// Embattle and Ugc requests take 11910–11921 and 11930–11937.
		/// </summary>
		EmbattleQueueSave = 11910,

		EmbattleQueueQuery = 11911,

		UgcQueryScene = 11912,

		UgcQueryFightRecords = 11913,

		UgcQueryOpponentDetail = 11914,

		UgcRefreshOpponent = 11915,

		UgcSetAttackerForm = 11916,

		UgcSetDefenderForm = 11917,

		UgcAttackOpponent = 11918,

		UgcAttackOpponentWin = 11919,

		UgcAttackOpponentLose = 11920,

		UgcRemoveFightRecords = 11921,

		UgcQueryUpgradeMobCard = 11930,

		UgcQueryUpgradeTrap = 11931,

		UgcQueryUpgradeMapSkill = 11932,

		UgcQueryUpgradeCardScore = 11933,

		UgcQueryUpgradeTrapScore = 11934,

		UgcBroadcastDefenderForm = 11935,

		UgcQueryFightRecords2 = 11936,

		UgcSetGuideIslandWin = 11937,

		/// <summary>
		/// Guild base requests skip 12002, between GuildStartTBCD and GuildTurnOnTB.
		/// </summary>
		GuildLoadTBSet = 12000,

		GuildStartTBCD = 12001,

		GuildTurnOnTB = 12003,

		GuildQuickenTBCD = 12004,

		GuildLoadOthers = 12005,

		GuildTBTurnOnRN = 12006,

		/// <summary>
		/// General guild requests run 12100–12123, then 12130–12137.
		/// </summary>
		GuildCreate = 12100,

		GuildLeave = 12101,

		GuildSearchByNameOrId = 12102,

		GuildQueryRecommendList = 12103,

		GuildQueryMyJoinRequestList = 12104,

		GuildRequestJoin = 12105,

		GuildCancelJoinRequest = 12106,

		GuildQueryJoinRequestList = 12107,

		GuildRefuseJoin = 12108,

		GuildAcceptJoin = 12109,

		GuildQueryMyGuildInfo = 12110,

		GuildKick = 12111,

		GuildChangeName = 12112,

		GuildChangeIcon = 12113,

		GuildSetJobName = 12114,

		GuildChangeJob = 12115,

		GuildRefuseJoinAll = 12116,

		GuildAddChat = 12117,

		GuildQueryLogList = 12118,

		GuildQueryChatList = 12119,
		
		GuildQueryManageInfo = 12120,
		
		GuildSetDeclaration = 12121,
		
		GuildSetNotice = 12122,
		
		GuildSetJoinCondition = 12123,

		GuildQueryHeroShardHelpList = 12130,
		
		GuildRequestHeroShardHelp = 12131,
		
		GuildDonateHeroShard = 12132,
		
		GuildObtainHeroShard = 12133,
		
		GuildQueryUgcBoxHelpList = 12134,
		
		GuildRequestUgcBoxHelp = 12135,

		GuildHelpUgcBox = 12136,
		
		GuildQueryEnableJoinDelay = 12137,

		/// <summary>
		/// BF and FMPvE team requests list the same eleven actions in the same order, so each FMPvE
		/// value is the BF one plus 100: BFSetMatch 13009 becomes FMPvESetMatch 13109.
		/// </summary>
		BFCreateTeam = 13000,

		BFInviteJoin = 13001,

		BFAcceptJoin = 13002,

		BFRefuseJoin = 13003,

		BFLeaveTeam = 13004,

		BFKickTeammate = 13005,

		BFDestroyTeam = 13006,

		BFSetReady = 13007,

		BFCancelReady = 13008,

		BFSetMatch = 13009,

		BFCancelMatch = 13010,

		FMPvECreateTeam = 13100,

		FMPvEInviteJoin = 13101,

		FMPvEAcceptJoin = 13102,

		FMPvERefuseJoin = 13103,

		FMPvELeaveTeam = 13104,

		FMPvEKickTeammate = 13105,

		FMPvEDestroyTeam = 13106,

		FMPvESetReady = 13107,

		FMPvECancelReady = 13108,

		FMPvESetMatch = 13109,

		FMPvECancelMatch = 13110,

		/// <summary>
		/// Boss requests span 14000–14022, with 14002, 14006, 14007 and 14016 unused.
		/// </summary>
		BossCreateTeam = 14000,

		BossDestroyTeam = 14001,

		BossInviteJoin = 14003,

		BossGlobalInviteJoin = 14004,

		BossKickTeammate = 14005,

		BossBeginFight = 14008,

		BossAcceptJoin = 14009,

		BossRefuseJoin = 14010,

		BossLeaveTeam = 14011,

		BossSetReady = 14012,

		BossCancelReady = 14013,

		BossSetForm = 14014,

		BossQueryRankList = 14015,

		BossQueryBossProgress = 14017,

		BossDestroyAdvancingBoss = 14018,

		BossQueryInviteeList2 = 14019,

		BossSummon = 14020,

		BossBuyRewardTimes = 14021,

		BossDowngrade = 14022,

		/// <summary>
		/// Tower requests use 14200–14212. The second versions are added after the first set with
		/// no fixed offset: TowerFightWin 14202 becomes TowerFightWin2 at 14208, but TowerFightLose
		/// 14203 becomes TowerFightLose2 at 14207.
		/// </summary>
		TowerQueryProgress = 14200,

		TowerBeginFight = 14201,

		TowerFightWin = 14202,

		TowerFightLose = 14203,

		TowerQueryStarRewards = 14204,

		TowerQueryGainStarReward = 14205,

		TowerQueryRankList = 14206,

		TowerFightLose2 = 14207,

		TowerFightWin2 = 14208,

		TowerQueryGainStarReward2 = 14209,

		TowerQueryProgress2 = 14210,

		TowerRequireReset = 14211,

		TowerRequireSweep = 14212,

		/// <summary>
		/// Trial requests use 14220–14229, and each second version is 3 above the first:
		/// TrialFightWin 14224 becomes 14227, TrialFightLose 14225 becomes 14228, and
		/// TrialQuerySweep 14226 becomes 14229.
		/// </summary>
		TrialQueryDailyActivity = 14220,

		TrialQueryGradeStarProgress = 14221,

		TrialQueryGradeKillsProgress = 14222,

		TrialBeginFight = 14223,

		TrialFightWin = 14224,

		TrialFightLose = 14225,

		TrialQuerySweep = 14226,

		TrialFightWin2 = 14227,

		TrialFightLose2 = 14228,

		TrialQuerySweep2 = 14229,

		/// <summary>
		/// Task requests run 14250–14260 and leave 14257 unused.
		/// </summary>
		TaskQueryComplete = 14250,

		TaskQueryAchievement = 14251,

		TaskQueryDaily = 14252,

		TaskQueryAchievementPandect = 14253,

		TaskQueryAchievementScoreRewards = 14254,

		TaskQueryDailyVitalityRewards = 14255,

		TaskQueryMainLine = 14256,

		TaskQueryStoreAchievementShow = 14258,

		TaskQueryAchievementScoreRewards2 = 14259,

		TaskQueryDailyVitalityRewards2 = 14260,

		DuelistQueryScene = 14300,

		DuelistQueryRankList = 14301,

		DuelistBeginFight = 14302,

		DuelistCancelFight = 14303,

		DuelistClearFightEntrance = 14304,

		DuelistQueryOpen = 14305,

		ShardOwnerList = 14400,

		ShardOpponentList = 14401,

		ShardRobQuick = 14402,

		ShardRobRepeat = 14403,

		ShardQueryRobbedRecord = 14404,

		ShardRobOnekey = 14405,

		ShardFreeWar = 14406,

		ShardCompose = 14407,

		ActivityQuery = 14500,

		VipQueryInfo = 14600,

		VipBuyGift = 14601,

		/// <summary>
		/// Declared after the vip codes at 14600–14601, yet valued 14320 and 14390, numerically
		/// between the duelist block (14300–14305) and the shard block (14400–14407).
		/// </summary>
		PowerQueryRankList = 14320,

		RequireRedeemedRewards = 14390,

		//pvp
		CreateFightRoom = 99003,
		/// <summary>
		/// CreateFightRoom and JoinFightRoom are exactly 300 below InCodes CreateFightRoomOk
		/// (99303) and JoinFightRoomOk (99304). ChangeMatchingState 99008 and its notice at 99312
		/// do not keep that offset.
		/// </summary>
		JoinFightRoom = 99004,
		LeaveFightRoom = 99005,
		EnterFight = 99006,
		ReqFightResult = 99007,
		ChangeMatchingState = 99008,
		GetFightResult = 99009,

		/// <summary>
		/// The lowest nonzero codes, 1000–1002, are declared near the end but remain numerically
		/// below BindClient at 1010.
		/// </summary>
		GetServerGroupList = 1000,

		AccLogin = 1001,

		AccLogin2 = 1002,

		/// <summary>
		/// Fight-server requests take 99020–99025 and 99040–99065, with 99042 and 99046 unused.
		/// </summary>
		FSBindClient = 99020,
		FSGetServerTime = 99021, // 战斗服务器时间
		FSSetReady = 99022,
		FSBindClient2 = 99023, // 这个是关于邀战发的
		FSSetLoadingProgress = 99024,
		FSSetReady2 = 99025,  // 邀战发的

		FSMove = 99040,
		FSStop = 99041,

		FSCastSkill = 99043,
		FSSkillHit = 99044,
		FSSkillHitStop = 99045,

		FSBulletHit = 99047,

		FSRoll = 99048,
		FSRollStop = 99049,

		FSSwitchLeader = 99050,

		FSSkillRotateTo = 99051,
		FSSkillRotateStop = 99052,
		FSSkillMove = 99053,

		FSBulletExplosion = 99054, // 子弹爆炸
		FSBulletSummon = 99055,		// 子弹召唤出一个召唤物

		FSTrapHit = 99056,	// 陷阱打击目标

		FSSkillFin = 99057, // 技能结束通知

		FSSkillJump = 99058, // 跳转技能

		FSCasterTrapHit = 99059,	// 授术者陷阱打击目标,

		FSCastComboSkill = 99060,	// 释放连续技能，要索要召唤物的最后一击技能

		FSShadowSkillHit = 99061, // 影子技能打击目标

		FSCreateBulletGroundTrap = 99062, // 子弹召唤陷阱

		FSSetMoveIntention = 99063, // 设置玩家运动意图
		FSSetStopIntention = 99064, // 设置玩家停止意图

		/// <summary>
		/// Highest request code; the trailing comma leaves room to append members.
		/// </summary>
		FSShieldExplosion = 99065,//护盾爆炸修正怒气值
	}
}
