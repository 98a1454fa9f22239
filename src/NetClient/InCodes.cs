/*
 * Numeric codes for messages the client receives. Every member's value is set explicitly, so
 * declaration order carries no meaning and an int read off the wire maps straight to a member by
 * cast. Values fall into bands: a small old range below 25, account codes from 90001, feature
 * blocks spaced by hundreds from 91000 to 95528, and battle-field, room, fight-server and GM codes
 * from 99100 up. Casting an int that no member holds gives an unnamed enum value, not an error.
 */
namespace NetClient
{
	public enum InCodes
	{
		// 老的错误码，仅做对返回结果做特殊处理，仅在给测试用于做调试显示
		OpOk = 10, // 操作成功
		OpNg = 11, // 操作失败
		NotFound = 12, // 未找到相应数据
		OutOfResource = 13, // 资源不足
		/// <summary>
		/// PingNotify is the lowest old code but is declared fifth. The old band runs 9 to 17, then
		/// 20 to 24, leaving 18 and 19 unused.
		/// </summary>
		PingNotify = 9,
		AleadyExist = 14, // 数据已经存在
		ResetNotify = 15, // 清零通知
		MsgQuantity = 16, // 消息数量不足
		MsgRemainTm = 17, // 消息时间没到
		ExistInOther = 20, // 在其他地方数据没到
		ExistInSelf = 21, // 存在于概要
		AlreadyFull = 22, // 队列已经满了
		OpNg2 = 23, // 操作失败，但是要断线重连 
		/// <summary>
		/// Pairs by name with OutCodes.QueryOtherOnline = 1502. Reply and request values share no
		/// single offset, so one cannot be computed from the other.
		/// </summary>
		QueryOtherOnlineOk = 24,

		// 给协议的返回值
		GetServerGroupListOk = 90001,

		AccLoginOk = 90002, // 登录成功

		/// <summary>
		/// Account and role codes use 90001, 90002 and 90010–90016, leaving 90003–90009 unused.
		/// </summary>
		PlayerRoleList = 90010,

		PlayerRoleBriefInfo = 90011,

		NameAlreadyExists = 90012,

		MyPlayerInfo = 90013,

		AllocPlayerRoleNameOk = 90014,

		MsgPreAward = 90015,

		MyPlayerInfoNotify = 90016,

		TestOk = 91000,

		Guild = 91001,

		NewMailsNotify = 91002,

		RobotEchoNotify = 91003, //机器人服务器心跳包

		ExtraDataNotify = 91004, //登陆服务器推送的玩家附带额外数据(用以通知ZN更新社交信息)

		MaxPowerChangedNotify = 91005, //玩家最高战力改变通知

		GetServerTimeOk = 91006,
		NeedGetServerTimeNotify = 91007,

		GetProtocolVersionOk = 91008,

		OtherItem = 91110, // 数据结构，无意义，请勿使用

		/// <summary>
		/// In the 91110–91115 item band, only 91111 and 91112 are not flagged as bare data
		/// structures.
		/// </summary>
		GainItemBatch = 91111,

		CostItemBatch = 91112,

		HeroInfo2 = 91113, // 数据结构，无意义，请勿使用

		EquipInfo2 = 91114, // 数据结构，无意义，请勿使用

		OtherItem2 = 91115, // 数据结构，无意义，请勿使用

		/// <summary>
		/// Hero and equipment replies fill 91200–91218 with no gaps, with hero and equipment
		/// members interleaved rather than forming two runs.
		/// </summary>
		HeroUpgradeOk = 91200,

		EquipUpgradeOk = 91201,

		HeroAddRuneOnekeyOk = 91202,

		HeroBreachOk = 91203,

		EquipRefineOk = 91204, // 精炼

		EquipAddStarOk = 91205,

		HeroTrainRefreshOk = 91206,

		EquipGlyphsRandomOk = 91207,

		EquipGlyphsShardAdd = 91208,

		EquipGlyphsUpOk = 91209,

		EquipHallowsUpOk = 91210,

		EquipHallowsBreakOk = 91211,

		HeroSkillLevelUpOk = 91212,

		HeroWeaponUpOk = 91213,

		EquipDecomposeOk = 91214,

		HeroDecomposeOk = 91215,

		EquipComposeOk = 91216,

		EquipSmeltOk = 91217,

		HeroSkillLevelUpOnekeyOk = 91218,

		CustomPassFightOk = 91300,

		CustomPassResultOk = 91301,

		CustomPassSweepOk = 91302,

		CustomPassQueryRankListOk = 91303,

		CustomPassExtraDropOk = 91304,

		CustomPassStarRewardOk = 91305,

		CustomPassBuyTimesOk = 91306,

		ChapterStarRewardOk = 91307,

		CustomPassResult2Ok = 91308,

		SoulUpgradeOk = 91400,

		BldgUpgradeOk = 91500,

		BldgUpgradeQuickenOk = 91501,

		BldgGarrisonOk = 91502,

		BldgGarrisonRewardOk = 91503,

		BldgCollectQuickenOk = 91504,

		BldgGarrisonOnekeyOk = 91505,

		/// <summary>
		/// Arena codes span 91600–91615 and skip 91602 and 91610. The members suffixed 2 and 3 are
		/// separate values, so each variant can be told apart on receipt.
		/// </summary>
		ArenaMatchListOk = 91600,

		ArenaFightMatchOk = 91601,

		ArenaSweepMatchOk = 91603,

		ArenaRankListOk = 91604,

		/// <summary>
		/// Win and fail are distinct codes, 91605 and 91606, so the outcome is carried by the code
		/// itself.
		/// </summary>
		ArenaFightResultWin = 91605,

		ArenaFightResultFail = 91606,

		ArenaQueryFightRecordOk = 91607,

		ArenaQueryStateOk = 91608,

		ArenaBuyFightTimesOk = 91609,

		ArenaMatchListOk2 = 91611,

		ArenaFightResultWin2 = 91612,

		ArenaRankListOk2 = 91613,

		ArenaQueryFightRecordOk2 = 91614,

		ArenaFightResultWin3 = 91615,

		QueryShopInfoOk = 91700,

		ShopBuyOk = 91701,

		ShopRefreshOk = 91702,

		DrawHeroOk = 91800,

		/// <summary>
		/// Mail codes 91850–91852 sit in the same hundred as DrawHeroOk at 91800.
		/// </summary>
		RecvNewMailNotify = 91850,

		QueryMailBoxOk = 91851,

		ObtainMailItemAndDeleteBatchOk = 91852,

		ChatReadPrivateOk = 91900,

		ChatReadWorldOk = 91901,

		ChatReadSysOk = 91902,

		ChatPrivateNotify = 91903,

		ChatWorldNotify = 91904,

		ChatSysNotify = 91905,

		ChatRecentContactsOk = 91906,

		/// <summary>
		/// Friend codes run 92000–92006; FriendOpReturn has no Ok or Notify suffix, unlike its
		/// neighbours.
		/// </summary>
		FriendOpReturn = 92000,

		FriendGetAllReqOk = 92001,

		FriendQueryListOk = 92002,

		FriendSearchNameOk = 92003,

		FriendQueryRecdListOk = 92004,

		FriendGetForbidListOk = 92005,

		FriendReceiveEnergyOnekeyOk = 92006,

		/// <summary>
		/// The 92100 hundred holds Embattle and Ugc codes: 92100–92108, then 92120–92129, with
		/// 92109–92119 unused.
		/// </summary>
		EmbattleQueueQueryOk = 92100,

		UgcQuerySceneOk = 92101,

		UgcQueryOpponentDetailOk = 92102,

		UgcQueryFightRecordsOk = 92103,

		UgcRefreshOpponentOk = 92104,

		UgcAttackOpponentOk = 92105,

		UgcAttackOpponentWinOk = 92106,
		
		/// <summary>
		/// This push value sits between the attack win reply at 92106 and the lose reply at 92108.
		/// </summary>
		UgcResourceChangedNotify = 92107,

		UgcAttackOpponentLoseOk = 92108,

		UgcQueryUpgradeMobCardOk = 92120,

		UgcQueryUpgradeTrapOk = 92121,

		UgcQueryUpgradeMapSkillOk = 92122,

		UgcQueryUpgradeCardScoreOk = 92123,

		UgcQueryUpgradeTrapScoreOk = 92124,

		UgcGainSourceNotify = 92125,

		UgcDefenderFormNotify = 92126,

		UgcQueryFightRecords2Ok = 92127,

		UgcQuerySceneOkWithGuide = 92128,

		UgcSetGuideIslandWinOk = 92129,

		/// <summary>
		/// Guild base codes are 92300–92304; the larger guild set sits separately from 95501 up.
		/// </summary>
		GuildLoadTBSetOk = 92300,

		GuildTurnOnTBOk = 92301,

		GuildLoadOthersOk = 92302,

		GuildUgcBoxCDChangeNotify = 92303,

		GuildTBTurnOnRNOk = 92304,

		VipQueryInfoOk = 92400,

		/// <summary>
		/// The BF and FMPvE team blocks declare the same twelve events in the same order, so each
		/// FMPvE value is its BF counterpart plus 100: BFKickedNotify 93008 becomes
		/// FMPvEKickedNotify 93108.
		/// </summary>
		BFInviteJoinNotify = 93000,

		BFAcceptJoinOk = 93001,

		BFAddTeammateNotify = 93002,

		BFRefuseJoinNotify = 93003,

		BFUpdateTeammateNotify = 93004,

		BFUpdateReadyStateNotify = 93005,

		BFDestroyTeamNotify = 93006,

		BFKickTeammateNotify = 93007,

		BFKickedNotify = 93008,

		BFLeaveTeamNotify = 93009,

		BFSetMatchNotify = 93010,

		BFCancelMatchNotify = 93011,

		FMPvEInviteJoinNotify = 93100,

		FMPvEAcceptJoinOk = 93101,

		FMPvEAddTeammateNotify = 93102,

		FMPvERefuseJoinNotify = 93103,

		FMPvEUpdateTeammateNotify = 93104,

		FMPvEUpdateReadyStateNotify = 93105,

		FMPvEDestroyTeamNotify = 93106,

		FMPvEKickTeammateNotify = 93107,

		FMPvEKickedNotify = 93108,

		FMPvELeaveTeamNotify = 93109,

		FMPvESetMatchNotify = 93110,

		FMPvECancelMatchNotify = 93111,

		/// <summary>
		/// Boss codes span 94000–94027, with 94003, 94006, 94007, 94018, 94019, 94021 and 94025
		/// unused.
		/// </summary>
		BossGainNotify = 94000,

		BossTriggerNotify = 94001,

		BossDestroyTeamNotify = 94002,

		BossInviteJoinNotify = 94004,

		BossKickTeammateNotify = 94005,

		BossBeginFightNotify = 94008,

		BossCancelFightNotify = 94009,

		BossAcceptJoinOk = 94010,

		BossAddTeammateNotify = 94011,

		BossRefuseJoinNotify = 94012,

		BossLeaveTeamNotify = 94013,

		BossSetReadyNotify = 94014,

		BossCancelReadyNotify = 94015,

		BossChangeFormNotify = 94016,

		BossSetFormOk = 94017,

		BossQueryRankListOk = 94020,

		BossQueryBossProgressOk = 94022,

		BossFightResult = 94023,

		BossQueryInviteeList2Ok = 94024,

		BossBuyRewardTimesOk = 94026,

		BossDowngradeOk = 94027,

		/// <summary>
		/// Tower, trial and task replies take 95000–95008, 95020–95026 and 95050–95059, each a
		/// gap-free run.
		/// </summary>
		TowerQueryProgressOk = 95000,

		TowerFightWinOk = 95001,

		TowerQueryStarRewardsOk = 95002,

		TowerQueryGainStarRewardOk = 95003,

		TowerQueryRankListOk = 95004,

		TowerFightWinOk2 = 95005,

		TowerQueryGainStarRewardOk2 = 95006,

		TowerQueryProgress2Ok = 95007,

		TowerRequireSweepOk = 95008,

		TrialQueryDailyActivityOk = 95020,

		TrialQueryGradeStarProgressOk = 95021,

		TrialQueryGradeKillsProgressOk = 95022,

		TrialFightWinOk = 95023,

		TrialQuerySweepOk = 95024,

		TrialFightWin2Ok = 95025,

		TrialQuerySweep2Ok = 95026,

		TaskQueryCompleteOk = 95050,

		TaskQueryAchievementOk = 95051,

		TaskQueryDailyOk = 95052,

		TaskQueryAchievementPandectOk = 95053,

		TaskQueryAchievementScoreRewardsOk = 95054,

		TaskGlobalCountNotify = 95055,

		TaskQueryDailyVitalityRewardsOk = 95056,

		TaskQueryMainLineOk = 95057,

		TaskQueryAchievementScoreRewardsOk2 = 95058,

		TaskQueryDailyVitalityRewardsOk2 = 95059, //领取挑战目标宝箱奖励

		DuelistQuerySceneOk = 95100,

		DuelistQueryRankListOk = 95101,

		DuelistCancelFightNotify = 95102,

		DuelistFightResult = 95103,

		ShardOwnerListOk = 95200,

		ShardOpponentListOk = 95201,

		ShardRobQuickOk = 95202,

		ShardRobRepeatOk = 95203,

		ShardQueryRobbedRecordOk = 95204,

		ShardRobOnekeyOk = 95205,

		ShardFreeWarOk = 95206,

		ShardComposeOk = 95207,

		ShardRobbedNotify = 95208,

		/// <summary>
		/// Declared after the shard block but valued 95120, between the duelist codes (95100–95103)
		/// and the charge codes (95140–95142); declaration order does not track value.
		/// </summary>
		PowerQueryRankListOk = 95120,

		/// <summary>
		/// Likewise, 95190 lies numerically between blocks declared elsewhere, just below the shard
		/// codes at 95200.
		/// </summary>
		RequireRedeemedRewardsOk = 95190,

		ChargeOkNotify = 95140,

		ChargeRollbackNotify = 95141,

		ChargeQueryShopInfoOk = 95142,

		/// <summary>
		/// Resource and stat update pushes run 95300–95316 without gaps.
		/// </summary>
		UpdateTeamLevelNotify = 95300,

		UpdateDiamondNotify = 95301,

		UpdateGoldNotify = 95302,

		UpdateEnergyNotify = 95303,

		UpdateVigourNotify = 95304,

		UpdateCrystalNotify = 95305,

		UpdateCloudIronNotify = 95306,

		UpdateTowerCoinNotify = 95307,

		UpdateBossCoinNotify = 95308,

		UpdateDuelistCoinNotify = 95309,

		UpdateOtherItemNotify = 95310,

		UpdateReputationNotify = 95311,

		UpdateMagicSparNotify = 95312,

		UpdateVipInfoNotify = 95313,

		UpdateOtherCurrency = 95314,

		UpdateTeamLevelUpRewardNotify = 95315,

		UpdateHeroPower = 95316,

		ActivityUpdateNotify = 95400,

		ActivityQueryResult = 95401,

		ActivityFirstRechargeOkNotify = 95402,

		ActivityMsgNotify = 95403,

		LuckyDiscountNotify = 95404,

		/// <summary>
		/// Guild codes begin at 95501 rather than 95500 and skip 95510, so GuildAddChatNotify is
		/// two above GuildAddLogNotify.
		/// </summary>
		GuildCreateOk = 95501,
		
		GuildSearchByNameOrIdOk = 95502,
		
		GuildQueryRecommendListOk = 95503,
		
		GuildQueryMyJoinRequestListOk = 95504,
		
		GuildQueryJoinRequestListOk = 95505,
		
		GuildRefuseJoinNotify = 95506,
		
		GuildJoinNotify = 95507,
		
		GuildQueryMyGuildInfoOk = 95508,
		
		GuildAddLogNotify = 95509,	
		
		GuildAddChatNotify = 95511,
		
		GuildQueryLogListOk = 95512,

		GuildQueryChatListOk = 95513,
		
		GuildQueryManageInfoOk = 95514,
		
		GuildQueryHeroShardHelpListOk = 95515,
		
		GuildAddHeroShardHelpNotify = 95516,
		
		GuildObtainHeroShardOk = 95517,
		
		GuildUpdateHeroShardHelpNotify = 95518,
		
		GuildRequestHeroShardHelpOk = 95519,
		
		GuildRemoveHeroShardHelpNotify = 95520,
		
		GuildKickOutNotify = 95521,
		
		GuildQueryUgcBoxHelpListOk = 95522,
		
		GuildRequestUgcBoxHelpOk = 95523,
		
		GuildAddUgcBoxHelpNotify = 95524,
		
		GuildRemoveUgcBoxHelpNotify = 95525,
		
		GuildUpdateUgcBoxHelpNotify = 95526,
		
		GuildRedPointInfoNotify = 95527,
		
		GuildQueryEnableJoinDelayOk = 95528,

		/// <summary>
		/// Battle-field codes 99100–99102 are declared before the pvp block but sit just below the
		/// fight-server block, which starts at 99110.
		/// </summary>
		EnterPvEBattleFieldNotify = 99100,
		EnterPvEBattleFieldFailedNotify = 99101,
		BFFightResult = 99102, // 逻辑服务器回给逻辑服务器

		//pvp
		CreateFightRoomOk = 99303,
		/// <summary>
		/// Room codes use 99303, 99304, 99306, 99308 and 99309; 99305 and 99307 are unused.
		/// </summary>
		JoinFightRoomOk = 99304,
		FightResult = 99306,
		JoinRoomNotifyOthers = 99308, //有人加入了房间
		LeaveRoomNotifyOthers = 99309,

		EnterBattleFieldNotify = 99311, // 战斗服务器通知逻辑服务器通知玩家进入战场
		ChangeMatchingStateNotify = 99312,//对战标志更新
		NeedUpdateNotify = 99313,         //需要更新通知

		/// <summary>
		/// GM pushes take the highest values in the enum, 99900 and 99901.
		/// </summary>
		GmScrollerMessageNotify = 99900,
		GmPlayerBannedNotify = 99901,

		//FightServer
		FSBindClientOk = 99110,
		/// <summary>
		/// Fight-server codes run 99110–99124, jump to 99140, and continue to 99190 with
		/// 99147–99149 and 99154 unused.
		/// </summary>
		FSFightFinished = 99111, //战斗结束，退出战场，销毁角色等

		FSGetServerTimeOk = 99112,
		FSSetReadyOk = 99113,
		FSBeginFightNotify = 99114,
		FSAddHerosNotify = 99115, //新刷出怪物通知
		FSFinishFightNotify = 99116,  //战斗结束通知
		FSRemoveHerosNotify = 99117,  //销毁怪物通知
		FSSwitchLeaderNotify = 99118, //切换leader通知
		FSHpRecruitNotify = 99119,    //怪物击杀回复hp通知
		FSRefreshItemNotify = 99120,  //物品刷出通知
		FSUseItemNotify = 99121,      //英雄使用物品通知
		FSBindClient2Ok = 99122, // 邀战返回
		FSLoadingProgressNotify = 99123,  //进度条通知
		FSEnableSetReadyNotify = 99124,

		FSMoveNotify = 99140,	//移动通知
		FSMoveAlongNotify = 99141,	//移动通知
		FSStopNotify = 99142,	//停止通知

		/// <summary>
		/// Where a fight-server event has both forms, the Ok member is one below its Notify twin:
		/// FSCastSkillOk 99143 and FSCastSkillNotify 99144, or FSTrapHitOk 99160 and
		/// FSTrapHitNotify 99161.
		/// </summary>
		FSCastSkillOk = 99143,   //施放技能成功回复
		FSCastSkillNotify = 99144,	//施放技能通知
		FSSkillHitOk = 99145,  //技能打击目标成功回复
		FSSkillHitNotify = 99146,   //技能打击目标通知

		FSBulletHitOk = 99150,   //子弹一击伤害成功回复
		FSBulletHitNotify = 99151,   //子弹一击伤害通知

		FSRollNotify = 99152, //翻滚通知
		FSRollStopNotify = 99153, //翻滚停止通知

		FSDragBackNotify = 99155, //拉回操作通知

		FSSkillRotateToNotify = 99156, //技能旋转到某方向通知
		FSSkillRotateStopNotify = 99157, //技能停止旋转通知
		FSSkillMoveNotify = 99158, // 技能操作中走动通知
		FSFaceToNotify = 99159,

		FSTrapHitOk = 99160,  // 陷阱打击目标成功回复
		FSTrapHitNotify = 99161, // 陷阱打击目标通知

		FSAddBuffsNotify = 99162, // 增加buff通知

		FSDotHurtNotify = 99163, // dot伤害通知

		FSBulletSummonOk = 99164, // 子弹召唤回应
		FSBulletSummonNotify = 99165, // 子弹召唤通知

		FSSummonHeroLifetimeFinNotify = 99166, // 召唤英雄存活时间结束通知

		FSCastComboSkillNotify = 99167, // 释放连续技能通知

		FSUpdateTeamEnergyNotify = 99168, // 更新队伍怒气通知

		/// <summary>
		/// This is the only fight-server member ending in Ng rather than Ok or Notify.
		/// </summary>
		FSSkillHitStopNg = 99169, // 技能命中目标时停住通知

		FSChangeMoveSpeedNotify = 99170, // 改变移动速度通知, 客户端自己使用

		FSShadowSkillHitOk = 99171, // 影子技能打击目标成功回复

		FSShadowSkillHitNotify = 99172, // 影子技能打击目标通知,
		FSBulletGroundTrapAlreadyExists = 99173, //召唤陷阱时地面陷阱已存在
		FSShieldAddHpNotify = 99174, //护盾血疗通知
		FSShieldDotAddHpNotify = 99175, //护盾持续血疗
		FSShieldExplosionOk = 99176, //护盾爆炸通知
		FSShieldExplosionNotify = 99177, //护盾爆炸通知
		FSPlayerOfflineNotify = 99178, //玩家掉线通知
		FSPlayerOnlineNotify = 99179, //玩家重连通知
		FSChangeSpecialStateNotify = 99180, //改变玩家状态，某些情况下处于不能举石头的状态通知
		FSCastSkillToPosNotify = 99181, //请求向某个位置释放技能
		FSDuelistPlayerInfoNotify = 99182, //职业战玩家信息通知
		FSBeginRotateNotify = 99183, //开始旋转通知
		FSDuelistBindClient2Ok = 99184, // 邀战返回
		FSSkillMoveAlongNotify = 99185, // 技能范围内沿移动通知
		FSSetReady2Ok = 99186,
		FSUpdateAngerNotify = 99187, //怒气值更新通知
		FSRemoveShieldNotify = 99188, //销毁护盾通知
		FSShieldBeginExplosionNotify = 99189, //护盾爆炸倒计时通知

		/// <summary>
		/// Highest fight-server code; the trailing comma lets new members follow without editing
		/// this line.
		/// </summary>
		FSBossEnterFinalStageNotify = 99190, //boss进入终结技通知
	}
}
