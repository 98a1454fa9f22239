/// <summary>
/// Event ids counted implicitly from zero, so each value is the member's position, and inserting or
/// reordering a member renumbers all that follow it.
/// </summary>
public enum SendType
{
	/// <summary>
	/// DungeonLoadFinished is 0 and ActorDead is 3, one step per member.
	/// </summary>
	DungeonLoadFinished,
	DungeonCameraRoamEnd,
	ActorCreate,
	ActorDead,
	BossAppear,
	BossPropertyChange,
	BossDead,
	HeroComeOnTheStage,
	HeroReborn,
	AppointCaptain,
	ChangeTeamMate,
	HeroHpChange,
	DungeonPass,
	DungeonFail,
	BattleEnd,
	ReStartBattle,
	Victory,
	ItemDrop,
	PathFindingEnd,
	HitCountChange,
	HitCountClear,
	ActorSuperArmorEmpty,
	ActorSuperArmorRegain,
	ActorComboAttack,
	ActorCastSpecialSkill,
	ActorCastSkill,
	ActorCastTeamSkill,
	ActorCastRageSkill,
	ActorNormalAttackComplete,
	ActorCastOffsettingSkillComplete,
	ActorCastSkillComplete,
	ActorCaskTeamSkillComplete,
	ActorCaskRageSkillComplete,
	ActorSkillInterruptted,
	BackToThePast,
	BackToNow,
	GoToTheFuture,
	BattleTeamShow,
	MapTriggerPrompt,
	TeamSkillShowStart,
	TeamSkillShowEnd,
	StartStagePhaseCountdown,
	EnterStage,
	QuitStage,
	EnterNextStage,
	/// <summary>
	/// The three star ratings hold the consecutive values 45, 46 and 47.
	/// </summary>
	StarRating1,
	StarRating2,
	StarRating3,
	ShowBuildingStationAward,
	GatherBuildingStationAward,
	BuildingStartUpgrade,
	HideBuildingUpgradeProgress,
	BuildingUpgradeComplete,
	BuildingUnLock,
	BuildingMailGet,
	BuildingMailColsed,
	ProductQuickenStart,
	ProductQuikenEnd,
	SKITPVPStage,
	PVPOVER,
	StartShowLuckDrawHero,
	StopShowLuckDrawHero,
	ResourceBuyReturn,
	MopupItemAniEnd,
	ArenaShopBuyReturn,
	MainCityCameraMovingEnd,
	AreaStageCamDrag,
	TeamLevelUpgrade,
	GeneralShopBuyReturn,
	OnEnterAreaMap,
	OnLeaveAreaMap,
	AreaChallengeNewPassAniEnd,
	BuildingWaitForUnLock,
	GradualePlayAnimation,
	GradualePlayEffectCircleChang,
	AccountLoginCallBack,
	LoginWinClose,
	UGCModeWin,
	UGCModeFail,
	UGCActorCreated,
	UGCCampInfoSaveSuccess,
	UGCBarrackAttacked,
	UGCBarrackCancelAttack,
	ActorForceSkillEnable,
	DefendTargetHpChange,
	HeroDeath,
	MobDeath,
	/// <summary>
	/// The thirteen consecutive members starting here hold 87 through 99.
	/// </summary>
	YayaRTSDKAuthResp,
	YayaRTSDKLoginResp,
	YayaRTSDKLoginWithTTAuthResp,
	YayaRTSDKLoginWithTTResp,
	YayaRTSDKReLoginResp,
	YayaRTSDKLogoutResp,
	YayaRTSDKChatMicResp,
	YayaRTSDKIsPlayingVoiceResp,
	YayaRTSDKSendRealTimeVoiceErrResp,
	YayaRTSDKUserStateChangeResp,
	YayaRTSDKKickOutResp,
	YayaRTSDKMicSettingResp,
	YayaRTSDKMicModeChangeResp,
	EnterUGCMap,
	LeaveUGCMap,
	UGCTimesUp,
	UGCBuffGained,
	ExitCastleEdit,
	DoubleClick,
	UGCCardStartDrag,
	UGCCardEndDrag,
	UGCCardDataChanged,
	DungeonStageMessageTip,
	BossHpChange,
	DungeonItemDrop,
	DungeonBreakBox,
	BossDeathByActorOrSkill,
	BossArriveInInterceptMode,
	HeroHurtByTrap,
	SaveNpc,
	GetSceneBuff,
	DefendTowerDeath,
	UGCChestOpened,
	UGCChestStateChange,
	EquipGlyStageChange,
	GetNewHero,
	HeroActiveSuccess,
	HeroTrainSuccess,
	HeroTrainSaveSuccess,
	HeroRankLevelUpSuccess,
	HeroStarUpSuccess,
	HeroExpChange,
	HeroSkillUp,
	StrotyComplete,
	CancleNetFightMatch,
	/// <summary>
	/// StageReVanquish is 132.
	/// </summary>
	StageReVanquish, // 副本关卡霸主击杀
	TrialRushSuccess,// 试炼扫荡
	BossInvadeFail,
	StagePassOk,
	StageFirstPass,
	RobLongRange, // 威力加强
	RobQuickEnd,//飓风速折
	TowerFightBegin,
	BuyExpBookSuccess,//经验书购买成功
	BossGetScoreRewardsSuccess,//积分领取成功
	SetBattleWinSkillButtonActive,
	/// <summary>
	/// GetStageStarRewardSuccess is 143; the blank lines below do not affect the numbering.
	/// </summary>
	GetStageStarRewardSuccess,	//领取关卡星级奖励成功

	/// <summary>
	/// NoviceStageSelectHero continues the count at 144.
	/// </summary>
	NoviceStageSelectHero, // 新手关卡选人
	NoviceStageCloseOrOpenCreateRoleWin,//新手关卡的时候开启或者关闭角色选择的界面

	GuildSceneCloseToBuilding,
	GuildSceneCloseToBuildingOpen,
	GuildSceneLeaveBuilding,

	StartPveBattleWinCountDown,	//打开pve结算界面时倒计时
	
	PveTaskProgress, // pve 任务进度更新
	TrailsTargetInfo,// 试炼任务
	GuideOver,		// 战斗界面新手引导结束
	BossEnterFinalStage,//BOSS入侵奥的弗洛德的最后预警
	PVPFailWinOpend,//战败界面打开
	TeamLevelUpWinClose,//升级界面关闭

	ResetChallangeNum,//重置挑战次数

	/// <summary>
	/// BuildingUpgrade is the last member at 157; its trailing comma is allowed and adds no value.
	/// </summary>
	BuildingUpgrade,//建筑开始升级

}
