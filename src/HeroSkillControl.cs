/*
 * Drives the battle HUD's skill buttons for the controlled hero: two skill slots, a special skill,
 * a staged rage skill, the common attack and a team skill. Init reads the rage thresholds from
 * config and subscribes to the show-time, team-energy, controlled-player and rage-stage streams.
 * It also binds the button handlers and registers for actor cast, interrupt, complete,
 * force-enable and dungeon-end messages; Dispose undoes these bindings and registrations. A rage
 * value becomes an AngerStage, capped by the hero's unlocked rage skills, and each stage change
 * swaps the rage icon and its effects. Cast, complete, interrupt, show-time and force messages all
 * end in SkillBtnEnable, which recomputes whether every button can be used. A long press shows a
 * ground range preview and, after one second counted in Update, opens a skill info window;
 * releasing the button closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Most handlers look up the controlled player from BattleWinMgr each time they run instead of
/// caching it, so a controlled player with ActorData must be set while this HUD is live.
/// </summary>
public class HeroSkillControl : MonoBehaviour
{
    #region public Obj

    /// <summary>
    /// Effect played on a button when its cooldown ends; Awake passes it to
    /// LocalAssetMgr.PreLoadEffect with a count of 1 before any cooldown can finish.
    /// </summary>
    private const string SKILLCOOLDOWNOK_EFFECTNAME = "E_UI_SkillReady";
    /// <summary>
    /// First of two effects played on the team skill button when team energy becomes ready; the
    /// second one, which loops, is kept in __teamskill_effect_duration so it can be stopped later.
    /// </summary>
    private const string TEAMSKILL_BAR_EFFECTNAME = "E_UI_TeamSkill_Activate_1";

    /// <summary>
    /// 技能1按钮
    /// </summary>
    public CooldownButton btnSkill01;

    /// <summary>
    /// 技能2按钮
    /// </summary>
    public CooldownButton btnSkill02;

    /// <summary>
    /// 技能3按钮（特殊技能（偏移），需要根据目标朝向进行攻击）
    /// </summary>
    public CooldownButton btnSpecialSkill;

    /// <summary>
    /// 怒气技能按钮
    /// </summary>
    public CooldownButton btnRageSkill;

    /// <summary>
    /// 团队技技能按钮
    /// </summary>
    public Button btnTeamSkill;
    /// <summary>
    /// 普攻
    /// </summary>
    public ButtonEx btnCommonAttack;

    /// <summary>
    /// 技能按钮1的Icon
    /// </summary>
    public ImageEffect imgSkill01;

    /// <summary>
    /// 技能按钮2的Icon
    /// </summary>
    public ImageEffect imgSkill02;

    /// <summary>
    /// 特殊技能按钮的Icon
    /// </summary>
    public ImageEffect imgSpecialSkill;

    /// <summary>
    /// 怒气技能按钮的Icon
    /// </summary>
    public ImageEffect imgRageSkill;

    /// <summary>
    /// 怒气技能等阶提示icon
    /// </summary>
    public ImageEffect imgRageSkillStageTip;

    /// <summary>
    /// 普攻按钮的Icon
    /// </summary>
    public ImageEffect imgCommonAttack;

    /// <summary>
    /// 技能按钮1的上锁
    /// </summary>
    private Image imgMoba1Lock;

    /// <summary>
    /// 技能按钮1的解锁等级文本
    /// </summary>
    private Text txtMoba1LockLevel;

    /// <summary>
    /// 技能按钮2的上锁
    /// </summary>
    private Image imgMoba2Lock;

    /// <summary>
    /// 技能按钮2的解锁等级文本
    /// </summary>
    private Text txtMoba2LockLevel;

    /// <summary>
    /// 特殊技能按钮的上锁
    /// </summary>
    private Image imgSpecialLock;

    /// <summary>
    /// 技能按钮1的灰色遮罩
    /// </summary>
    private Image imgMoba1Mask;

    /// <summary>
    /// 技能按钮2的灰色遮罩
    /// </summary>
    private Image imgMoba2Mask;

    /// <summary>
    /// 怒气技能按钮的灰色遮罩
    /// </summary>
    private Image imgRageMask;

    /// <summary>
    /// 特殊技能按钮的灰色遮罩
    /// </summary>
    private Image imgSpecialMask;

    /// <summary>
    /// 怒气技能按钮的上锁图标
    /// </summary>
    private Image imgRageLockRound;

    /// <summary>
    /// 怒气1-2等阶闪烁动画
    /// </summary>
    public Animator rageAnim0_1;

    /// <summary>
    /// 怒气2-3等阶闪烁动画
    /// </summary>
    public Animator rageAnim1_2;

    /// <summary>
    /// 怒气3-4等阶闪烁动画
    /// </summary>
    public Animator rageAnim2_3;

    /// <summary>
    /// 团队技能能量条
    /// </summary>
    public Slider teamSkillSlider;

    #endregion

    #region private Obj

    /// <summary>
    /// 是否禁用技能
    /// </summary>
    private bool forceSkillDisable = false;

    /// <summary>
    /// 英雄技能整合节点以控制是否显示
    /// </summary>
    public GameObject goTeamSkill;

    /// <summary>
    /// 怒气技能连击提示节点（包括背景贴图）
    /// </summary>
    public GameObject goRageSkillTip;
    /// <summary>
    /// 切换角色时 怒气按钮背景激活
    /// </summary>
    public GameObject goRageSkillBg;

    /// <summary>
    /// True while the team-skill ready effects are showing. It makes the ready effects play once
    /// each time energy becomes ready, and the blast effect play once each time energy stops being
    /// ready.
    /// </summary>
    bool isTeamSkillHint;

    /// <summary>
    /// Looping ready effect on the team skill button, kept so that OnTeamSkillEnergyChange can stop
    /// it when the team skill is no longer ready.
    /// </summary>
    GameObject __teamskill_effect_duration;

    /// <summary>
    /// 被控制角色相关的订阅
    /// </summary>
    private List<IDisposable> BCPSubscribe = new List<IDisposable>();

    #region 怒气技能部分
    /// <summary>
    /// 怒气阶段0-
    /// </summary>
    private int RAGE_STAGE_CEILING_01 = 1000;
    /// <summary>
    /// Init overwrites these defaults from RefGeneral. OnRageChange maps anger below CEILING_01 to
    /// None, below 02 to Stage01, below 03 to Stage02 and anything higher to Stage03; CEILING_04 is
    /// used only to scale the outer ring fill.
    /// </summary>
    private int RAGE_STAGE_CEILING_02 = 2000;
    private int RAGE_STAGE_CEILING_03 = 3000;
    private int RAGE_STAGE_CEILING_04 = 4500;

    /// <summary>
    /// 怒气相关状态
    /// </summary>
    public enum AngerStage
    {
        None,     //怒气值不足
        Stage01,      //可释放怒气1
        Stage02,      //可释放怒气2
        Stage03,      //可释放怒气3
        Stage04       //可释放怒气终结
    }

    /// <summary>
    /// 当前释放怒气技能阶段
    /// </summary>
    public ReactiveProperty<AngerStage> ControlledPlayerAngerStage { get; private set; }

    /// <summary>
    /// 上文释放怒气技能阶段
    /// </summary>
    private AngerStage lastRageStage;

    /// <summary>
    /// 怒气技能各等阶亮圈不断闪烁
    /// </summary>
    private GameObject rageEffectDuration;
    #endregion

    #region 技能长按显示相关参数

    /// <summary>
    /// 长按显示技能详情计时其
    /// </summary>
    private float m_ShowSkillInfoDuration;

    /// <summary>
    /// 开始显示技能详情框
    /// </summary>
    private bool m_StartShowSkillInfoWin;

    /// <summary>
    /// 待显示的技能数据
    /// </summary>
    private RefSkill m_ShowSkillData;

    /// <summary>
    /// 待显示的技能等级
    /// </summary>
    private int m_ShowSkillLevel;
    /// <summary>
    /// 显示的技能类型
    /// </summary>
    private SkillCategory m_ShowSkillInfoType;

    #endregion

    #region 技能范围特效相关参数


    /// <summary>
    /// 技能显示范围特效
    /// </summary>
    private GameObject skillRangeEffect;

    /// <summary>
    /// 特效范围放大系数
    /// </summary>
    private float rangeScaleValue = 0.037037037f;

#endregion

    #endregion

    #region 队长技接口
    /// <summary>
    /// Shows only the controls whose ids are in the list: 1 is the common attack, 2 and 3 are the
    /// skill slots, 4 is the special skill, 5 is the rage button with its tip and background, and 6
    /// is the team skill. A null list hides all of them, and so does an empty list, because
    /// Contains then returns false for every id.
    /// </summary>
    public void SetButtonActive(List<int> _activeList)
    {
        if (_activeList == null)
        {
            btnCommonAttack.gameObject.SetActive(false);
            btnSkill01.gameObject.SetActive(false);
            btnSkill02.gameObject.SetActive(false);
            btnSpecialSkill.gameObject.SetActive(false);
            btnRageSkill.gameObject.SetActive(false);
            goRageSkillTip.gameObject.SetActive(false);
            goRageSkillBg.gameObject.SetActive(false);
            goTeamSkill.SetActive(false);
        }
        else
        {
            btnCommonAttack.gameObject.SetActive(_activeList.Contains(1));
            btnSkill01.gameObject.SetActive(_activeList.Contains(2));
            btnSkill02.gameObject.SetActive(_activeList.Contains(3));
            btnSpecialSkill.gameObject.SetActive(_activeList.Contains(4));
            btnRageSkill.gameObject.SetActive(_activeList.Contains(5));
            goRageSkillTip.SetActive(_activeList.Contains(5));
            goRageSkillBg.SetActive(_activeList.Contains(5));
            goTeamSkill.SetActive(_activeList.Contains(6));
        }
    }
    #endregion
    /// <summary>
    /// Runs before Init and preloads the cooldown-ready effect that PlayButtonCoolDownEndEffect
    /// plays later.
    /// </summary>
    private void Awake()
    {
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(SKILLCOOLDOWNOK_EFFECTNAME, 1);
    }

    private void Start()
    {

    }

    /// <summary>
    /// A range preview started by a long press would stay on the ground if the HUD were disabled
    /// before the press was released. Clearing the field also stops OnPressedUp or the next long
    /// press from stopping the same effect again.
    /// </summary>
    void OnDisable()
    {
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }
    }

    /// <summary>
    /// Reverses Init: it clears button click handlers, disposes the subscriptions tied to the
    /// controlled player, and unregisters each message and event handler that Init registered. The
    /// streams that Init tied to gameObject with AddTo are not touched here; they end when the
    /// GameObject is destroyed.
    /// </summary>
    public void Dispose()
    {
        RemoveBtnListener();
        for (int i = 0; i < BCPSubscribe.Count; i++)
        {
            BCPSubscribe[i].Dispose();
        }
        // Emptying the list after disposing leaves no disposed subscription in it.
        BCPSubscribe.Clear();
        MsgSender.UnregisterMsg(SendType.ActorForceSkillEnable, OnActorForceSkillEnable);
        MsgSender.UnregisterMsg(SendType.ActorSkillInterruptted, OnActorSkillInterruptted);
        MsgSender.UnregisterMsg(SendType.ActorCastSkill, OnActorCastSkill);
        // ActorCastSpecialSkill has two handlers, so both are removed, matching the two
        // registrations in Init.
        MsgSender.UnregisterMsg(SendType.ActorCastSpecialSkill, OnActorCastSkill);
        MsgSender.UnregisterMsg(SendType.ActorCastSpecialSkill, OnSpecialSkillCast);
        MsgSender.UnregisterMsg(SendType.ActorCastRageSkill, OnActorCastSkill);
        MsgSender.UnregisterMsg(SendType.Victory, OnDungeonOver);
        MsgSender.UnregisterMsg(SendType.DungeonFail, OnDungeonOver);
        MsgSender.UnregisterMsg(SendType.ActorCastSkillComplete, OnActorSkillComplete);
        MsgSender.UnregisterMsg(SendType.ActorCastOffsettingSkillComplete, OnActorSkillComplete);
        MsgSender.UnregisterMsg(SendType.ActorCaskRageSkillComplete, OnActorSkillComplete);

        Singleton<MobaSkillManager>.Instance.ExitMobaSkillEvent -= OnExitMobaSkill;
        Singleton<GameGuideManager>.Instance.OpenMoba1 -= OpenUnlockSkillId;
    }

    /// <summary>
    /// Reads the stage, dungeon, player, team-skill and battle managers, so all of them must be
    /// ready first. The order matters: lock and mask children are looked up before AddBtnListener
    /// uses them, and ControlledPlayerAngerStage is created before any stream that reaches
    /// OnRageChange or SkillBtnEnable.
    /// </summary>
    public void Init()
    {
        // Thresholds for the rage stages, read from config with 0 as the second argument; see
        // OnRageChange for how they are used.
        RAGE_STAGE_CEILING_01 = RefGeneral.GetIntValue("RageSkillStageCeiling01", 0);
        RAGE_STAGE_CEILING_02 = RefGeneral.GetIntValue("RageSkillStageCeiling02", 0);
        RAGE_STAGE_CEILING_03 = RefGeneral.GetIntValue("RageSkillStageCeiling03", 0);
        RAGE_STAGE_CEILING_04 = RefGeneral.GetIntValue("RageSkillStageCeiling04", 0);

        // The team skill group is shown only when the dungeon allows team skills and a second hero
        // exists.
        if (goTeamSkill != null)
        {
            if (!Singleton<DungeonMgr>.Instance.TeamSkillAllowable)
            {
                goTeamSkill.SetActive(false);
            }
            else if (Singleton<PlayerMgr>.Instance.GetSecondHero() == null)
            {
                goTeamSkill.SetActive(false);
            }
            else
            {
                // Activating and then deactivating leaves the button hidden;
                // OnTeamSkillEnergyChange shows it once the team skill is ready.
                goTeamSkill.SetActive(true);
                btnTeamSkill.gameObject.SetActive(true);
                btnTeamSkill.gameObject.SetActive(false);
            }
        }

        // The lock, unlock-level text and grey mask are found by child name under each button, so
        // the button prefabs must contain children with exactly these names.
        imgMoba1Lock = btnSkill01.gameObject.GetChildControl<Image>("Img_Lock");
        txtMoba1LockLevel = btnSkill01.gameObject.GetChildControl<Text>("Txt_UnlockTip");
        imgMoba2Lock = btnSkill02.gameObject.GetChildControl<Image>("Img_Lock");
        txtMoba2LockLevel = btnSkill02.gameObject.GetChildControl<Text>("Txt_UnlockTip");
        imgSpecialLock = btnSpecialSkill.gameObject.GetChildControl<Image>("Img_Lock");
        imgMoba1Mask = btnSkill01.gameObject.GetChildControl<Image>("Img_GreyMask");
        imgMoba2Mask = btnSkill02.gameObject.GetChildControl<Image>("Img_GreyMask");
        imgRageMask = btnRageSkill.gameObject.GetChildControl<Image>("Img_GreyMask");
        imgSpecialMask = btnSpecialSkill.gameObject.GetChildControl<Image>("Img_GreyMask");
        imgRageLockRound = btnRageSkill.gameObject.GetChildControl<Image>("Img_LockBG");

        // Starts at Stage01. It is created before the subscriptions below because
        // OnControlledPlayerChange leads to OnRageChange, which writes this property, and
        // SkillBtnEnable reads it.
        ControlledPlayerAngerStage = new ReactiveProperty<AngerStage>(AngerStage.Stage01);
        // 不可输入时，置灰
        Singleton<StageMgr>.Instance.Stage.InShowTime.Subscribe(x =>
        {
            // While show time is on, every skill button is turned off; when show time ends, the
            // buttons are recomputed through SkillBtnEnable(true).
            OnInAndOutTeamSkillShow(x);
        }).AddTo(gameObject);
        NewTeamSkillMgr.Instance.TeamEnergyObserverable.Subscribe(x =>
        {
            // Team energy drives both the slider and the ready state of the team button.
            OnTeamSkillEnergyChange(x);
        }).AddTo(gameObject);
        Singleton<BattleWinMgr>.Instance.ControlledPlayer.Subscribe(x =>
        {
            // Each new controlled player replaces the hero and rage subscriptions held in
            // BCPSubscribe.
            OnControlledPlayerChange(x);
        }).AddTo(gameObject);
        ControlledPlayerAngerStage.Subscribe(x =>
        {
            // A UniRx ReactiveProperty sends its current value when subscribed, so
            // OnRageStageChange runs once right here for the current stage.
            OnRageStageChange(x);
        }).AddTo(gameObject);

        // Button handlers and lock visuals depend on the main hero's unlock state as it is at this
        // moment.
        AddBtnListener();
        MsgSender.RegisterMsg(SendType.ActorForceSkillEnable, OnActorForceSkillEnable);
        MsgSender.RegisterMsg(SendType.ActorSkillInterruptted, OnActorSkillInterruptted);
        MsgSender.RegisterMsg(SendType.ActorCastSkill, OnActorCastSkill);
        MsgSender.RegisterMsg(SendType.ActorCastSpecialSkill, OnActorCastSkill);
        MsgSender.RegisterMsg(SendType.ActorCastSpecialSkill, OnSpecialSkillCast);
        MsgSender.RegisterMsg(SendType.ActorCastRageSkill, OnActorCastSkill);
        MsgSender.RegisterMsg(SendType.Victory, OnDungeonOver);
        MsgSender.RegisterMsg(SendType.DungeonFail, OnDungeonOver);
        MsgSender.RegisterMsg(SendType.ActorCastSkillComplete, OnActorSkillComplete);
        MsgSender.RegisterMsg(SendType.ActorCastOffsettingSkillComplete, OnActorSkillComplete);
        MsgSender.RegisterMsg(SendType.ActorCaskRageSkillComplete, OnActorSkillComplete);

        // MobaSkillManager reports when a slot's skill ends so that its cooldown can restart; the
        // guide manager can open skill 1 during a tutorial.
        Singleton<MobaSkillManager>.Instance.ExitMobaSkillEvent += OnExitMobaSkill;
        Singleton<GameGuideManager>.Instance.OpenMoba1 += OpenUnlockSkillId;
    }

    /// <summary>
    /// 关卡结束
    /// </summary>
    /// <param name="_objs"></param>
    private void OnDungeonOver(params System.Object[] _objs)
    {
        // Ending the dungeon cancels any pending long press, range preview and open skill info
        // window, exactly as releasing the button does.
        OnPressedUp();
    }

    /// <summary>
    /// 开启适用于高手教学的技能按钮
    /// </summary>
    public void OpenUnlockSkillId()
    {
        // Hides skill 1's lock and mask and binds the same click, long-press, release and
        // cooldown-end handlers that AddBtnListener binds for an unlocked slot; interactable and
        // the unlock-level text are left as they are.
        imgMoba1Lock.gameObject.SetActive(false);
        imgMoba1Mask.gameObject.SetActive(false);

        // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
        btnSkill01.SetOnClickEvent(BtnCastSkill_OnClick01);
        btnSkill01.SetLongPressedEvent(() => OnMoba1LongPressed());
        btnSkill01.SetPressedUpEvent(() => OnPressedUp());
        // When the cooldown ends, the ready effect plays unless skills are force-disabled. During
        // show time the icon stays grey, because the buttons are disabled then.
        btnSkill01.SetOnCoolDownEvent(() =>
            {
                if (!forceSkillDisable)
                {
                    PlayButtonCoolDownEndEffect(btnSkill01.gameObject);
                    if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                    {
                        return;
                    }
                    imgSkill01.EndGray();
                }
            });
    }

    /// <summary>
    /// 绑定按钮事件
    /// </summary>
    private void AddBtnListener()
    {
        // Unlock state is checked against the main hero, not the controlled player. With no main
        // hero, an error is logged and no handler is bound.
        Player m_heroPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (m_heroPlayer == null)
        {
            CatDebugger.LogError("Get Main Player Fail!");
        }
        // In these stage types every slot counts as unlocked whatever the hero's training;
        // OnRageChange and OnSwitchControlledHero decide this from EDungeonType instead.
        bool isNoviceStage = Singleton<StageMgr>.Instance.Stage is NoviceStage || Singleton<StageMgr>.Instance.Stage is NewHeroDungeonStage;

        if (m_heroPlayer != null)
        {
            // Click and cooldown-end handlers are bound even when the slot is locked; a locked
            // slot is blocked only by interactable being false.
            btnSkill01.SetOnClickEvent(BtnCastSkill_OnClick01);
            btnSkill01.SetOnCoolDownEvent(() =>
            {
                if (!forceSkillDisable)
                {
                    PlayButtonCoolDownEndEffect(btnSkill01.gameObject);
                    if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                    {
                        return;
                    }
                    imgSkill01.EndGray();
                }
            });

            // mobaSkillIds[0] and [1] map to the first and second slot, so the list must hold at
            // least two entries.
            if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.mobaSkillIds[0]) || isNoviceStage)
            {
                imgMoba1Lock.gameObject.SetActive(false);
                imgMoba1Mask.gameObject.SetActive(false);
                txtMoba1LockLevel.gameObject.SetActive(false);

                // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                btnSkill01.SetLongPressedEvent(() => OnMoba1LongPressed());
                btnSkill01.SetPressedUpEvent(() => OnPressedUp());
            }
            else
            {
                // A locked slot shows its unlock level from HeroSkillTrainBiz and gets no
                // long-press handler, so no info window can open for it.
                txtMoba1LockLevel.gameObject.SetActive(true);
                txtMoba1LockLevel.text = HeroSkillTrainBiz.QuerySkillUnLockLevel(m_heroPlayer.ActorData.Refdata.mobaSkillIds[0]).ToString();
                imgMoba1Lock.gameObject.SetActive(true);
                imgMoba1Mask.gameObject.SetActive(true);
                btnSkill01.interactable = false;
            }

            btnSkill02.SetOnClickEvent(BtnCastSkill_OnClick02);
            btnSkill02.SetOnCoolDownEvent(() =>
            {
                if (!forceSkillDisable)
                {
                    PlayButtonCoolDownEndEffect(btnSkill02.gameObject);
                    if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                    {
                        return;
                    }
                    imgSkill02.EndGray();
                }
            });
            if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.mobaSkillIds[1]) || isNoviceStage)
            {
                imgMoba2Lock.gameObject.SetActive(false);
                imgMoba2Mask.gameObject.SetActive(false);
                txtMoba2LockLevel.gameObject.SetActive(false);

                // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                btnSkill02.SetLongPressedEvent(() => OnMoba2LongPressed());
                btnSkill02.SetPressedUpEvent(() => OnPressedUp());
            }
            else
            {
                imgMoba2Lock.gameObject.SetActive(true);
                imgMoba2Mask.gameObject.SetActive(true);
                txtMoba2LockLevel.gameObject.SetActive(true);
                txtMoba2LockLevel.text = HeroSkillTrainBiz.QuerySkillUnLockLevel(m_heroPlayer.ActorData.Refdata.mobaSkillIds[1]).ToString();
                btnSkill02.interactable = false;
            }

            btnSpecialSkill.SetOnClickEvent(BtnSpecialSkill_OnClick);
            btnSpecialSkill.SetOnCoolDownEvent(() =>
            {
                if (!forceSkillDisable)
                {
                    PlayButtonCoolDownEndEffect(btnSpecialSkill.gameObject);
                    if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                    {
                        return;
                    }
                    imgSpecialSkill.EndGray();
                }
            });

            // The special slot's lock is keyed on OffsettingSkillId; a locked special slot gets no
            // long-press handler either.
            if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.OffsettingSkillId) || isNoviceStage)
            {
                imgSpecialLock.gameObject.SetActive(false);
                imgSpecialMask.gameObject.SetActive(false);

                // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                btnSpecialSkill.SetLongPressedEvent(() => OnSpecialSkillLongPressed());
                btnSpecialSkill.SetPressedUpEvent(() => OnPressedUp());
            }
            else
            {
                imgSpecialMask.gameObject.SetActive(true);
                imgSpecialLock.gameObject.SetActive(true);
                btnSpecialSkill.interactable = false;
            }

            //怒气技能按钮解锁显示
            if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.RageSkill_1_Ids[2]) || isNoviceStage)
            {
                // The ring over the rage button depends on which rage skills are unlocked. If the
                // third is unlocked or this is a novice stage, the fill is 0. If only up to the
                // second is unlocked, it is 0.59. Otherwise it is 0.78.
                imgRageLockRound.fillAmount = 0f;
            }
            else if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.RageSkill_1_Ids[1]))
            {
                imgRageLockRound.fillAmount = 0.59f;
            }
            else
            {
                imgRageLockRound.fillAmount = 0.78f;
            }

            // The rage click handler is always bound; BtnAngerSkill_OnClick decides from the
            // current stage whether anything is cast.
            btnRageSkill.SetOnClickEvent(BtnAngerSkill_OnClick);
            if (HeroModule.BizHero.IsSkillUnlock(m_heroPlayer.ActorData.Refdata.Id, m_heroPlayer.ActorData.Refdata.RageSkill_1_Ids[0]) || isNoviceStage)
            {
                imgRageMask.gameObject.SetActive(false);

                // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                btnRageSkill.SetLongPressedEvent(() => OnRageSkillLongPressed());
                btnRageSkill.SetPressedUpEvent(() => OnPressedUp());

                // The team skill and common attack listeners are added only in this branch, so
                // they are bound only when the first rage skill is unlocked or the stage is a
                // novice stage.
                if (btnTeamSkill != null)
                    btnTeamSkill.onClick.AddListener(BtnTeamSkill_OnClick);
                btnCommonAttack.onClick.AddListener(BtnCommonAttack_OnClick);
                btnCommonAttack.onPress.AddListener(BtnCommonAttack_OnPress);
            }
            else
            {
                // A locked rage skill stays grey and cannot be pressed. OnRageStageChange and
                // SkillBtnEnable keep it that way, because both check the first rage skill's
                // unlock.
                imgRageMask.gameObject.SetActive(true);
                btnRageSkill.interactable = false;
                imgRageSkill.BeginGray();
            }
        }
    }

    /// <summary>
    /// 取消按钮事件
    /// </summary>
    private void RemoveBtnListener()
    {
        // Removes the click handlers from each button; the team button is optional and is checked
        // for null.
        btnSkill01.RemoveClickEvent();
        btnSkill02.RemoveClickEvent();
        btnSpecialSkill.RemoveClickEvent();
        btnRageSkill.RemoveClickEvent();
        if (btnTeamSkill != null)
            btnTeamSkill.onClick.RemoveAllListeners();
        btnCommonAttack.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 普攻事件
    /// </summary>
    private void BtnCommonAttack_OnClick()
    {
        // A tap and a press both send the same common attack request to BattleWinMgr.
        Singleton<BattleWinMgr>.Instance.DoCommonAttack();
    }

    /// <summary>
    /// 长按普攻事件
    /// </summary>
    private void BtnCommonAttack_OnPress()
    {
        Singleton<BattleWinMgr>.Instance.DoCommonAttack();
    }

    /// <summary>
    /// 特殊技能事件
    /// </summary>
    private bool BtnSpecialSkill_OnClick()
    {
        // The bool result is the cast outcome from BattleWinMgr, handed back to the CooldownButton
        // click event.
        return Singleton<BattleWinMgr>.Instance.DoCastSpecialSkill();
    }

    /// <summary>
    /// 怒气技能事件
    /// </summary>
    /// <returns></returns>
    private bool BtnAngerSkill_OnClick()
    {
        //怒气技能 主动技能
        switch (ControlledPlayerAngerStage.Value)
        {
            // Stage01 to Stage03 map to rage skill indexes 0 to 2. None and Stage04 fall out of
            // the switch and return false without casting.
            case HeroSkillControl.AngerStage.Stage01:
                return Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(0);
            case HeroSkillControl.AngerStage.Stage02:
                return Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(1);
            case HeroSkillControl.AngerStage.Stage03:
                return Singleton<BattleWinMgr>.Instance.DoCastAngerSkill(2);
        }
        return false;
    }

    /// <summary>
    /// 技能1事件
    /// </summary>
    /// <returns></returns>
    private bool BtnCastSkill_OnClick01()
    {
        // The slot numbers passed to DoCastSkill are 1 and 2, while the mobaSkillIds indexes used
        // elsewhere are 0 and 1.
        return Singleton<BattleWinMgr>.Instance.DoCastSkill(1);
    }

    /// <summary>
    /// 技能2事件
    /// </summary>
    /// <returns></returns>
    private bool BtnCastSkill_OnClick02()
    {
        return Singleton<BattleWinMgr>.Instance.DoCastSkill(2);
    }

    /// <summary>
    /// 团队技事件
    /// </summary>
    private void BtnTeamSkill_OnClick()
    {
        Singleton<BattleWinMgr>.Instance.DoCastTeamSkill();
    }

    /// <summary>
    /// 被控制角色更新
    /// </summary>
    /// <param name="_player"></param>
    private void OnControlledPlayerChange(Player _player)
    {
        // Drops the previous player's subscriptions before adding new ones, so that only the
        // current player's rage feeds OnRageChange.
        UGUITool.DisposeSubscribeList(BCPSubscribe);
        // OnSwitchControlledHero runs through this inner subscription to the same ControlledPlayer
        // stream, not directly from this handler.
        BCPSubscribe.Add(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Subscribe(x =>
        {
            OnSwitchControlledHero(x.ActorData);
        }));
        // Subscribes to the rage of ControlledPlayer.Value, which is expected to be the same
        // player as _player here.
        BCPSubscribe.Add(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Rage.Subscribe(x => { OnRageChange(x); }));
    }

    /// <summary>
    /// 技能操作按钮进入退出显示阶段状态
    /// </summary>
    /// <param name="_inShow"></param>
    private void OnInAndOutTeamSkillShow(bool _inShow)
    {
        // Entering show time passes false, which greys and disables every skill button; leaving
        // show time passes true.
        SkillBtnEnable(!_inShow);
    }

    /// <summary>
    /// 团队技能能量变化
    /// </summary>
    /// <param name="_energy"></param>
    private void OnTeamSkillEnergyChange(int _energy)
    {
        // Energy is shown as a fraction of the upper limit: 30 out of 100 sets the slider to 0.3.
        float ratio = (float)_energy / (float)NewTeamSkillMgr.Instance.TeamEnergyUpperLimit;
        if (teamSkillSlider != null)
        {
            teamSkillSlider.value = ratio;
        }
        if (btnTeamSkill != null)
        {
            if (NewTeamSkillMgr.Instance.TeamSkillReady)
            {
                // The ready effects start once, when energy first becomes ready; later energy
                // updates while still ready skip this block.
                if (!isTeamSkillHint)
                {
                    isTeamSkillHint = true;
                    Singleton<SFXPlay>.Instance.PlayUIEffect(btnTeamSkill.gameObject, TEAMSKILL_BAR_EFFECTNAME, 100f);
                    __teamskill_effect_duration = Singleton<SFXPlay>.Instance.PlayUIEffect(btnTeamSkill.gameObject, "E_UI_TeamSkill_Activate_2", 100f);
                    var effectCtrl = __teamskill_effect_duration.GetComponent<EffectCtrl>();
                    // The looping effect's stopTime is set to -1, and the effect is ended later
                    // through StopEffect when the team skill stops being ready.
                    effectCtrl.stopTime = -1;
                }
                btnTeamSkill.gameObject.SetActive(true);
            }
            else
            {
                // Leaving the ready state stops the looping effect and plays a one-shot blast
                // effect once.
                if (isTeamSkillHint)
                {
                    isTeamSkillHint = false;
                    var effectCtrl = __teamskill_effect_duration.GetComponent<EffectCtrl>();
                    effectCtrl.StopEffect();
                    Singleton<SFXPlay>.Instance.PlayUIEffect(btnTeamSkill.gameObject, "E_UI_TeamSkill_Blast", 100f);
                }
                btnTeamSkill.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 怒气数值变化
    /// </summary>
    /// <param name="_anger"></param>
    private void OnRageChange(int _anger)
    {
        // The rage stage is the lower of two stages: the one the anger value reaches and the one
        // the hero has unlocked.
        var m_refActor = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata;
        bool isNoviceStage = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;  //是否是萌新引导关
        // The outer ring shows anger divided by the top ceiling, plus 0.02. With a ceiling of
        // 4500, anger 2250 gives 0.5 + 0.02 = 0.52.
        btnRageSkill.SetOuterRingFillAmount(((float)_anger / RAGE_STAGE_CEILING_04) + 0.02f);

        AngerStage m_unStage = AngerStage.None;
        //计算最大可解锁怒气技能类型
        if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[2]) || isNoviceStage)
        {
            // Unlocking the third rage skill, or being in a novice stage, caps the stage at
            // Stage04; the second skill caps it at Stage02 and the first at Stage01. With none
            // unlocked, the cap is None.
            m_unStage = AngerStage.Stage04;
        }
        else if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[1]) || isNoviceStage)
        {
            m_unStage = AngerStage.Stage02;
        }
        else if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[0]) || isNoviceStage)
        {
            m_unStage = AngerStage.Stage01;
        }
        // With ceilings of 1000, 2000 and 3000, anger 2500 falls in the third branch and gives
        // Stage02; any anger at or above the third ceiling gives Stage03.
        AngerStage m_tempStage = AngerStage.None;
        //根据怒气值计算当前可释放怒气技能类型
        if (_anger < RAGE_STAGE_CEILING_01)
        {
            m_tempStage = AngerStage.None;
        }
        else if (_anger < RAGE_STAGE_CEILING_02)
        {
            m_tempStage = AngerStage.Stage01;
        }
        else if (_anger < RAGE_STAGE_CEILING_03)
        {
            m_tempStage = AngerStage.Stage02;
        }
        else
        {
            m_tempStage = AngerStage.Stage03;
        }
        // 取当前英雄等阶解锁与怒气等阶最低等阶
        if (m_tempStage > m_unStage)
        {
            // Because of the enum order, this takes the minimum. For example, with only the first
            // rage skill unlocked, Stage02 from anger 2500 is lowered to Stage01.
            m_tempStage = m_unStage;
        }
        
        // UniRx's ReactiveProperty does not notify when it is set to the value it already holds,
        // so OnRageStageChange runs only when the stage actually changes.
        ControlledPlayerAngerStage.Value = m_tempStage;
    }

    /// <summary>
    /// 当前怒气释放阶段变化
    /// </summary>
    /// <param name="_stage"></param>
    private void OnRageStageChange(AngerStage _stage)
    {
        // Updates the rage icon, the stage tip, lastRageStage and the effects for the new stage.
        // If that stage's rage skill is not unlocked and this is not a novice dungeon, the button
        // is left as it was.
        var m_refActor = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata;
        bool isNoviceStage = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;  //是否是萌新引导关
        string m_skillIcon = "";
        switch (_stage)
        {
            case AngerStage.None: //怒气等阶未开启时，一直显示0阶效果
                // With no usable stage, the first rage skill's icon is shown greyed out, the
                // button is disabled, and the looping effect and the other UI effects on the icon
                // are stopped.
                m_skillIcon = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[0]).Icon;
                imgRageSkill.SetIcon(m_skillIcon);
                this.imgRageSkillStageTip.SetIcon("RageSkillStage01");
                lastRageStage = AngerStage.None;
                imgRageSkill.BeginGray();
                btnRageSkill.interactable = false;
                switch (lastRageStage)
                {
                    case AngerStage.Stage01:
                        rageAnim0_1.Play("RageSkill1-0");
                        break;
                    case AngerStage.Stage02:
                        rageAnim0_1.Play("RageSkill1-0");
                        rageAnim1_2.Play("RageSkill2-1");
                        break;
                    case AngerStage.Stage03:
                        rageAnim0_1.Play("RageSkill1-0");
                        rageAnim1_2.Play("RageSkill2-1");
                        rageAnim2_3.Play("RageSkill3-2");
                        break;
                }
                if (rageEffectDuration != null)
                {
                    rageEffectDuration.GetComponent<EffectCtrl>().StopEffect();
                }
                Singleton<SFXPlay>.Instance.Stop(imgRageSkill.gameObject);
                break;
            case AngerStage.Stage01:
                if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[0]) || isNoviceStage)
                {
                    m_skillIcon = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[0]).Icon;
                    imgRageSkill.SetIcon(m_skillIcon);
                    this.imgRageSkillStageTip.SetIcon("RageSkillStage01");
                    // lastRageStage is set before DisplayRageSkillIconEffect runs, because that
                    // method switches on it to choose the flash animations.
                    lastRageStage = AngerStage.Stage01;
                    DisplayRageSkillIconEffect(_stage);
                }
                break;
            case AngerStage.Stage02:
                if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[1]) || isNoviceStage)
                {
                    m_skillIcon = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[1]).Icon;
                    imgRageSkill.SetIcon(m_skillIcon);
                    this.imgRageSkillStageTip.SetIcon("RageSkillStage02");
                    lastRageStage = AngerStage.Stage02;
                    DisplayRageSkillIconEffect(_stage);
                }
                break;
            // Stage04 has no case in this switch, so reaching it changes nothing on the button.
            case AngerStage.Stage03:
                if (HeroModule.BizHero.IsSkillUnlock(m_refActor.Id, m_refActor.RageSkill_1_Ids[2]) || isNoviceStage)
                {
                    m_skillIcon = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[2]).Icon;
                    imgRageSkill.SetIcon(m_skillIcon);
                    this.imgRageSkillStageTip.SetIcon("RageSkillStage03");
                    lastRageStage = AngerStage.Stage03;
                    DisplayRageSkillIconEffect(_stage);
                }
                break;
        }
    }

    /// <summary>
    /// 怒气可释放时，display怒气图标以及阶段变化
    /// </summary>
    /// <param name="_stage"></param>
    private void DisplayRageSkillIconEffect(AngerStage _stage)
    {
        //播放闪烁的特效
        if (!forceSkillDisable)
        {
            // Runs only when skills are not force-disabled; the icon is then un-greyed and the
            // button enabled before the stage effects play.
            imgRageSkill.EndGray();
            btnRageSkill.interactable = true;
            // Both callers have already set lastRageStage to the stage being shown, so this picks
            // that stage's flash animations; Stage01 has no case and plays none.
            switch (lastRageStage)
            {
                case AngerStage.None:
                    rageAnim0_1.Play("RageSkill0-1");
                    break;
                case AngerStage.Stage02:
                    rageAnim1_2.Play("RageSkill2-1");
                    break;
                case AngerStage.Stage03:
                    rageAnim1_2.Play("RageSkill2-1");
                    rageAnim2_3.Play("RageSkill3-2");
                    break;
            }
            // Only one looping stage effect is kept: the previous one is stopped before the next
            // one starts.
            if (rageEffectDuration != null)
            {
                var effectCtrl = rageEffectDuration.GetComponent<EffectCtrl>();
                effectCtrl.StopEffect();
            }
            // Stage01 uses the _1 effects; Stage02 and Stage03 switch to their own pair below.
            string m_rageEffectName = "E_UI_RageSkill_Step_1";
            string m_rageEffectDurationName = "E_UI_RageSkill_Step_duration_1";
            switch (_stage)
            {
                case AngerStage.Stage02:
                    m_rageEffectName = "E_UI_RageSkill_Step_2";
                    m_rageEffectDurationName = "E_UI_RageSkill_Step_duration_2";
                    break;
                case AngerStage.Stage03:
                    m_rageEffectName = "E_UI_RageSkill_Step_3";
                    m_rageEffectDurationName = "E_UI_RageSkill_Step_duration_3";
                    break;
            }
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgRageSkill.gameObject, m_rageEffectName, 1);
            // The looping effect is stored so that OnRageStageChange, SkillBtnEnable or the next
            // call here can stop it.
            rageEffectDuration = Singleton<SFXPlay>.Instance.PlayUIEffect(imgRageSkill.gameObject, m_rageEffectDurationName, 1);
            rageEffectDuration.GetComponent<EffectCtrl>().stopTime = -1;
        }
    }

    /// <summary>
    /// 切换被操作的角色
    /// </summary>
    /// <param name="_heroInfo"></param>
    private void OnSwitchControlledHero(ActorInfo _heroInfo)
    {
        // Rebuilds every button for the new hero: icons and cooldown lengths, cooldown progress
        // for unlocked slots, lock visuals, the rage ring and icon, and the special skill, then
        // interactivity. A null hero is ignored.
        if (_heroInfo == null) return;
        bool isNoviceStage = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;
        imgCommonAttack.SetIcon(_heroInfo.Refdata.CommonAttackIcon);
        RefMobaSkill refMoba01 = RefMobaSkill.GetMobaSkill(_heroInfo.Refdata.mobaSkillIds[0]);
        RefSkill refSkill01 = RefSkill.GetRefData(refMoba01.mobaSkill[0]);
        var icon = refSkill01.Icon;
        // The configured skillCD is divided by 1000 before it is passed to Init, so 8000 becomes
        // 8.
        btnSkill01.Init(icon, refMoba01.skillCD / 1000f);
        if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.mobaSkillIds[0]) || isNoviceStage)
        {
            //1 根据技能id取得Icon
            //2 根据CD数值和剩余CD时间初始化按钮状态
            var cd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillCD(refMoba01.Id);
            // An unlocked slot resumes from the total and remaining cooldown that MobaSkillManager
            // reports for that skill; a locked slot has its cooldown stopped instead.
            var resdueCd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillResdueCD(refMoba01.Id);
            btnSkill01.StartCoolDown(cd, resdueCd);
            imgMoba1Lock.gameObject.SetActive(false);
            imgMoba1Mask.gameObject.SetActive(false);
        }
        else
        {
            btnSkill01.StopCoolDown();
            imgMoba1Lock.gameObject.SetActive(true);
            imgMoba1Mask.gameObject.SetActive(true);
        }
        RefMobaSkill refMoba02 = RefMobaSkill.GetMobaSkill(_heroInfo.Refdata.mobaSkillIds[1]);
        RefSkill refSkill02 = RefSkill.GetRefData(refMoba02.mobaSkill[0]);
        var icon2 = refSkill02.Icon;
        btnSkill02.Init(icon2, refMoba02.skillCD / 1000f);
        if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.mobaSkillIds[1]) || isNoviceStage)
        {
            //1 根据技能id取得Icon
            //2 根据CD数值和剩余CD时间初始化按钮状态
            var cd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillCD(refMoba02.Id);
            var resdueCd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillResdueCD(refMoba02.Id);
            btnSkill02.StartCoolDown(cd, resdueCd);
            imgMoba2Lock.gameObject.SetActive(false);
            imgMoba2Mask.gameObject.SetActive(false);
        }
        else
        {
            btnSkill02.StopCoolDown();
            imgMoba2Lock.gameObject.SetActive(true);
            imgMoba2Mask.gameObject.SetActive(true);
        }

        //根据英雄培养数据，获取怒气技能解锁状态，并根据解锁状态改变怒气技能按钮图片阶段
        if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.RageSkill_1_Ids[2]) || isNoviceStage)
        {
            // The same ring fill rule as in AddBtnListener, applied to the new hero.
            imgRageLockRound.fillAmount = 0f;
        }
        else if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.RageSkill_1_Ids[1]))
        {
            imgRageLockRound.fillAmount = 0.59f;
        }
        else
        {
            imgRageLockRound.fillAmount = 0.78f;
        }

        //根据怒气等阶和怒气等阶解锁情况判定怒气图片显示以及怒气Icon显示
        if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.RageSkill_1_Ids[0]) || isNoviceStage)
        {
            // Picks the rage icon for the current stage: the stage's enum value minus 1, clamped
            // to 0..5. None and Stage01 give index 0, and Stage03 gives index 2.
            int m_AngerLevel = Mathf.Clamp((int)ControlledPlayerAngerStage.Value - 1,0,5);
            var m_angerIcon = RefSkill.GetRefData(_heroInfo.Refdata.RageSkill_1_Ids[m_AngerLevel]).Icon;
            // The rage button is initialised with a cooldown of 0.
            btnRageSkill.Init(m_angerIcon, 0);
        }
        else
        {
            btnRageSkill.StopCoolDown();
        }

        ActorSkillInfo special = _heroInfo.SkillMgr.GetSpecialSkillInfo();
        if (special != null)
        {
            // The lock and mask are hidden whenever the hero has a special skill; the unlock check
            // only decides whether its cooldown is started.
            btnSpecialSkill.Init(special.Refdata.Icon, special.SkillCDms);
            if (HeroModule.BizHero.IsSkillUnlock(_heroInfo.Refdata.Id, _heroInfo.Refdata.OffsettingSkillId) || isNoviceStage)
            {
                btnSpecialSkill.StartCoolDown(special.SkillCDms, special.GetLeftSkillCDTime());
            }
            imgSpecialLock.gameObject.SetActive(false);
            imgSpecialMask.gameObject.SetActive(false);
        }
        else
        {
            btnSpecialSkill.StopCoolDown();
            imgSpecialLock.gameObject.SetActive(true);
            imgSpecialMask.gameObject.SetActive(true);
        }

        // Interactivity is recomputed last, once every button holds the new hero's data.
        SkillBtnEnable(true);
    }

    /// <summary>
    /// Restarts both slot cooldowns and the special cooldown from the current remaining times,
    /// without checking unlocks, then replays the current rage through OnRageChange so that the
    /// stage is recomputed.
    /// </summary>
    public void RefreshSkillCD(ActorInfo _heroInfo)
    {
        if (_heroInfo == null)
            return;

        RefMobaSkill refMoba01 = RefMobaSkill.GetMobaSkill(_heroInfo.Refdata.mobaSkillIds[0]);
        var cd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillCD(refMoba01.Id);
        var resdueCd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillResdueCD(refMoba01.Id);
        btnSkill01.StartCoolDown(cd, resdueCd);

        RefMobaSkill refMoba02 = RefMobaSkill.GetMobaSkill(_heroInfo.Refdata.mobaSkillIds[1]);
        cd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillCD(refMoba02.Id);
        resdueCd = Singleton<MobaSkillManager>.Instance.GetCaptainerMobaSkillResdueCD(refMoba02.Id);
        btnSkill02.StartCoolDown(cd, resdueCd);

        ActorSkillInfo special = _heroInfo.SkillMgr.GetSpecialSkillInfo();
        if (special != null)
        {
            btnSpecialSkill.StartCoolDown(special.SkillCDms, special.GetLeftSkillCDTime());
        }

        // Uses the controlled player's rage, while the cooldowns above come from _heroInfo.
        OnRageChange(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Rage.Value);
    }

    /// <summary>
    /// 播放按钮CD完成的特效
    /// </summary>
    /// <param name="_go"></param>
    private void PlayButtonCoolDownEndEffect(GameObject _go)
    {
        // The effect plays on the GameObject of the button whose cooldown just ended.
        Singleton<SFXPlay>.Instance.PlayUIEffect(_go, SKILLCOOLDOWNOK_EFFECTNAME, 1f, false);
    }

    /// <summary>
    /// 播放按钮可以释放时的特效
    /// </summary>
    /// <param name="_go"></param>
    private void PlaySkillCanUseEffect(GameObject _go)
    {
    }

    private void StopSkillCanUseEffect(GameObject _go)
    {
        Singleton<SFXPlay>.Instance.Stop(_go);
    }

    private void DisableHeroInputMoveAndTurn()
    {

    }

    private void EnableHeroInputMoveAndTurn()
    {
    }

    #region 以下技能操作事件监听

    /// <summary>
    /// 监听退出MobaSkill
    /// </summary>
    /// <param name="_info"></param>
    private void OnExitMobaSkill(ActorMobaSkillInfo _info, float _delayTime)
    {
        // Only the end of a skill cast by the controlled player updates the HUD.
        if (_info.Owner.Actor != Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value)
        {
            return;
        }

        RefMobaSkill refMobaSkill = RefMobaSkill.GetMobaSkill(_info.MobaSkillID);
        RefSkill refSkillData = RefSkill.GetRefData(refMobaSkill.mobaSkill[0]);
        string iconPath = refSkillData.Icon;
        // Slot index 0 maps to btnSkill01 and index 1 to btnSkill02; any other index is ignored.
        int index = _info.GetMobaSkillIndex();
        if (index == 0)
        {
            // Passing the full cooldown as both total and remaining starts the cooldown from the
            // beginning, and the icon is reset to the first skill of that slot's moba skill.
            btnSkill01.StartCoolDown(_info.MobaSkillCDms, _info.MobaSkillCDms);
            btnSkill01.SetIcon(iconPath);
        }
        else if (index == 1)
        {
            btnSkill02.StartCoolDown(_info.MobaSkillCDms, _info.MobaSkillCDms);
            btnSkill02.SetIcon(iconPath);
        }
    }

    /// <summary>
    /// 监听施放特殊技能
    /// </summary>
    /// <param name="_objs"></param>
    private void OnSpecialSkillCast(params System.Object[] _objs)
    {
        //判断是否施放者为本方角色
        ActorSkillInfo special = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.SkillMgr.GetSpecialSkillInfo();
        // _objs[1] is read as the casting actor; a cast by anyone other than the owner of the
        // controlled player's special skill is ignored. With no special skill, nothing happens.
        if (special != null && special.Owner.Actor != (_objs[1] as Actor))
        {
            return;
        }
        if (special != null)
        {
            // The total passed is SkillCDms and the remaining time is SkillCD divided by 1000.
            btnSpecialSkill.StartCoolDown(special.SkillCDms, special.SkillCD / 1000.0f);
        }
    }

    /// <summary>
    /// Moba技能1长按监听
    /// </summary>
    private void OnMoba1LongPressed()
    {
        // A long press on slot 1 shows the range preview of that moba skill's first skill, stores
        // its trained level and arms the one-second timer that Update counts down.
        RefMobaSkill refMobaSkill = RefMobaSkill.GetMobaSkill(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.mobaSkillIds[0]);
        m_ShowSkillData = RefSkill.GetRefData(refMobaSkill.mobaSkill[0]);
        // Any preview still showing is stopped first, so only one range effect exists at a time.
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }
        if (m_ShowSkillData != null)
        {
            PlaySkillRangeEffect(m_ShowSkillData);
            m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.Id).mobaLevel01;
            // Update opens the info window when this reaches 0; releasing the button before then,
            // through OnPressedUp, cancels it.
            m_ShowSkillInfoDuration = 1.0f;
            m_ShowSkillInfoType = SkillCategory.MobaSkill01;
            m_StartShowSkillInfoWin = true;
        }
    }

    /// <summary>
    /// Moba技能2长按监听
    /// </summary>
    private void OnMoba2LongPressed()
    {
        // Same flow as slot 1, but using mobaSkillIds[1] and the mobaLevel02 training value, which
        // is looked up by ModelId.
        RefMobaSkill refMobaSkill = RefMobaSkill.GetMobaSkill(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.mobaSkillIds[1]);
        m_ShowSkillData = RefSkill.GetRefData(refMobaSkill.mobaSkill[0]);
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }
        if (m_ShowSkillData != null)
        {
            PlaySkillRangeEffect(m_ShowSkillData);
            m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.ModelId).mobaLevel02;
            m_ShowSkillInfoDuration = 1.0f;
            m_ShowSkillInfoType = SkillCategory.MobaSkill02;
            m_StartShowSkillInfoWin = true;
        }
    }

    /// <summary>
    /// 特殊技能长按监听
    /// </summary>
    private void OnSpecialSkillLongPressed()
    {
        // Reads the special skill's config through the actor's special skill info, which is used
        // directly without a null check, so the hero must have a special skill.
        ActorSkillInfo special = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.SkillMgr.GetSpecialSkillInfo();
        m_ShowSkillData = RefSkill.GetRefData(special.Refdata.Id);
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }
        if (m_ShowSkillData != null)
        {
            PlaySkillRangeEffect(m_ShowSkillData);
            m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.Id).specialLevel;
            m_ShowSkillInfoDuration = 1.0f;
            m_ShowSkillInfoType = SkillCategory.SpecialSkill;
            m_StartShowSkillInfoWin = true;
        }
    }

    /// <summary>
    /// 怒气技能长按监听
    /// </summary>
    private void OnRageSkillLongPressed()
    {
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }
        var m_refActor = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata;
        // The skill shown follows lastRageStage, the last stage whose icon was displayed; Stage03
        // and Stage04 both show the third rage skill.
        switch (lastRageStage)
        {
            case AngerStage.Stage01:
                m_ShowSkillData = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[0]);
                m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.ModelId).rageLevel01;
                m_ShowSkillInfoType = SkillCategory.RageSkill01;
                break;
            case AngerStage.Stage02:
                m_ShowSkillData = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[1]);
                m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.ModelId).rageLevel02;
                m_ShowSkillInfoType = SkillCategory.RageSkill02;
                break;
            case AngerStage.Stage03:
            case AngerStage.Stage04:
                m_ShowSkillData = RefSkill.GetRefData(m_refActor.RageSkill_1_Ids[2]);
                m_ShowSkillLevel = HeroModule.BizHero.GetHeroSkillTrainData(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.ModelId).rageLevel03;
                m_ShowSkillInfoType = SkillCategory.RageSkill03;
                break;
        }
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }

        if (m_ShowSkillData != null)
        {
            PlaySkillRangeEffect(m_ShowSkillData);
            m_ShowSkillInfoDuration = 1.0f;
            m_StartShowSkillInfoWin = true;
        }
    }

    private void Update()
    {
        // Counts down the long-press timer. When it reaches 0 or below, BattleSkillInfoWin opens
        // once for the stored skill and level and the flag is cleared. At 60 frames per second,
        // 1.0 lasts about 60 frames.
        if (m_StartShowSkillInfoWin)
        {
            m_ShowSkillInfoDuration -= Time.deltaTime;
            if (m_ShowSkillInfoDuration <= 0)
            {
                BattleSkillInfoWinBiz skillInfo = new BattleSkillInfoWinBiz(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData.Refdata.ModelId,
                    m_ShowSkillData, m_ShowSkillLevel);
                // The window's offset depends on which slot was pressed; all three rage categories
                // share one offset.
                switch (m_ShowSkillInfoType)
                {
                    case SkillCategory.MobaSkill01:
                        skillInfo.positionOffset = new Vector3(-495.0f, 357.0f, 0.0f);
                        break;
                    case SkillCategory.MobaSkill02:
                        skillInfo.positionOffset = new Vector3(-318.0f, 492.0f, 0.0f);
                        break;
                    case SkillCategory.RageSkill01:
                    case SkillCategory.RageSkill02:
                    case SkillCategory.RageSkill03:
                        skillInfo.positionOffset = new Vector3(-543.0f, 167.0f, 0.0f);
                        break;
                    case SkillCategory.SpecialSkill:
                        skillInfo.positionOffset = new Vector3(-133.0f, 532.0f, 0.0f);
                        break;
                }
                Singleton<UIWindowController>.Instance.OpenWindow("BattleSkillInfoWin", skillInfo, null);
                m_StartShowSkillInfoWin = false;
            }
        }
    }

    /// <summary>
    /// 技能按钮由下变为松开事件监听
    /// </summary>
    private void OnPressedUp()
    {
        // Releasing the button cancels everything a long press started: the range preview, a
        // pending window and an open window. The timer is reset to 1.0 for the next press.
        if (skillRangeEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(skillRangeEffect);
            skillRangeEffect = null;
        }

        m_StartShowSkillInfoWin = false;
        m_ShowSkillInfoDuration = 1.0f;
        Singleton<UIWindowController>.Instance.CloseWindow("BattleSkillInfoWin", true);
    }

    /// <summary>
    /// 显示技能范围特效
    /// </summary>
    /// <param name="_skill">技能数据</param>
    private void PlaySkillRangeEffect(RefSkill _skill)
    {
        // Spawns a range preview from the skill's skillRangeShowType and its skillRangeShowVals
        // strings and stores it in skillRangeEffect. It is placed on the controlled player, or on
        // the player's target for a Circle flagged for that, and then lifted above the ground.
        float effectScale;
        float effectScaleY;
        string effectName;
        bool isTarget;
        switch (_skill.skillRangeShowType)
        {
            case SkillRangeShowType.Circle:
                if (_skill.skillRangeShowVals.Count < 2)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                    return;
                }
                // A value that fails to parse leaves 0, which gives a zero-size preview. A Circle
                // value of "8" scales x and z to 0.25 * 8 = 2.
                float.TryParse(_skill.skillRangeShowVals[0], out effectScale);
                // If the second value parses as true and the player has a target, the circle is
                // centred on the target; otherwise it is centred on the player.
                bool.TryParse(_skill.skillRangeShowVals[1], out isTarget);

                if (isTarget && Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.TargetActor != null)
                {
                    skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.TargetActor.gameObject, "E_Range_Rectangle_1", 1f, true, false);
                }
                else
                {
                    skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, "E_Range_Rectangle_1", 1f, true, false);
                }
                skillRangeEffect.transform.localScale = new Vector3(0.25f * effectScale, 1.0f, 0.25f * effectScale);
                Vector3 tmpPos = skillRangeEffect.transform.localPosition;
                tmpPos.y += 0.1f;
                skillRangeEffect.transform.localPosition = tmpPos;
                // SkillRangeShowOffset moves the preview forward along its local z axis.
                skillRangeEffect.transform.localPosition += new Vector3(0, 0, _skill.SkillRangeShowOffset);
                break;

            case SkillRangeShowType.Rect:
                if (_skill.skillRangeShowVals.Count < 2)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                    return;
                }
                float.TryParse(_skill.skillRangeShowVals[0], out effectScale);
                float.TryParse(_skill.skillRangeShowVals[1], out effectScaleY);
                skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, "E_Range_Rectangle_2", 1f, true, false);
                // Rect scales the width by 0.5 and the length by 0.25, so values "4" and "8" give
                // x = 2 and z = 2.
                skillRangeEffect.transform.localScale = new Vector3(0.5f * effectScale, 1.0f, 0.25f * effectScaleY);
                tmpPos = skillRangeEffect.transform.localPosition;
                tmpPos.y += 0.1f;
                skillRangeEffect.transform.localPosition = tmpPos;
                skillRangeEffect.transform.localPosition += new Vector3(0, 0, _skill.SkillRangeShowOffset);
                break;

            case SkillRangeShowType.Effect:
                if (_skill.skillRangeShowVals.Count < 1)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                    return;
                }
                effectName = _skill.skillRangeShowVals[0];
                // The Effect type takes the effect name from the config and the scale from the
                // skill's Distance_f. A Distance_f of 10000 gives 1, which multiplied by
                // rangeScaleValue gives about 0.037, and that value is passed to Play.
                effectScale = _skill.Distance_f * 0.0001f;
                skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, effectName, effectScale * rangeScaleValue, true, false);
                break;

            case SkillRangeShowType.Sector_90:
                if (_skill.skillRangeShowVals.Count < 1)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                }
                // Each sector type uses its own prefab for its angle and is scaled the same way as
                // Circle.
                float.TryParse(_skill.skillRangeShowVals[0], out effectScale);
                skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, "E_Range_Rectangle_3", 1f, true, false);
                skillRangeEffect.transform.localScale = new Vector3(0.25f * effectScale, 1.0f, 0.25f * effectScale);
                tmpPos = skillRangeEffect.transform.localPosition;
                tmpPos.y += 0.1f;
                skillRangeEffect.transform.localPosition = tmpPos;
                skillRangeEffect.transform.localPosition += new Vector3(0, 0, _skill.SkillRangeShowOffset);
                break;

            case SkillRangeShowType.Sector_120:
                if (_skill.skillRangeShowVals.Count < 1)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                }
                float.TryParse(_skill.skillRangeShowVals[0], out effectScale);
                skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, "E_Range_Rectangle_4", 1f, true, false);
                skillRangeEffect.transform.localScale = new Vector3(0.25f * effectScale, 1.0f, 0.25f * effectScale);
                tmpPos = skillRangeEffect.transform.localPosition;
                tmpPos.y += 0.1f;
                skillRangeEffect.transform.localPosition = tmpPos;
                skillRangeEffect.transform.localPosition += new Vector3(0, 0, _skill.SkillRangeShowOffset);
                break;

            case SkillRangeShowType.Sector_180:
                if (_skill.skillRangeShowVals.Count < 1)
                {
                    CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", _skill.Id));
                }
                float.TryParse(_skill.skillRangeShowVals[0], out effectScale);
                skillRangeEffect = Singleton<SFXPlay>.Instance.Play(Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.gameObject, "E_Range_Rectangle_5", 1f, true, false);
                skillRangeEffect.transform.localScale = new Vector3(0.25f * effectScale, 1.0f, 0.25f * effectScale);
                tmpPos = skillRangeEffect.transform.localPosition;
                tmpPos.y += 0.1f;
                skillRangeEffect.transform.localPosition = tmpPos;
                skillRangeEffect.transform.localPosition += new Vector3(0, 0, _skill.SkillRangeShowOffset);
                break;
        }
        // Runs for every type that produced an effect, including Effect, which gets no lift of its
        // own above.
        if (skillRangeEffect)
        {
            //设置范围特效节点为0.1高于地表
            Vector3 tmpPos = skillRangeEffect.transform.localPosition;
            tmpPos.y += 0.1f;
            skillRangeEffect.transform.localPosition = tmpPos;
        }
    }
    #endregion


    /// <summary>
    /// 监听技能释放被打断
    /// </summary>
    /// <param name="_objs"></param>
    private void OnActorSkillInterruptted(params System.Object[] _objs)
    {
        // _objs[1] is cast to Actor, so a payload of any other type throws here. Only an
        // interruption of the controlled player matters.
        Actor actor = (Actor)_objs[1];
        if (actor != Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value)
        {
            return;
        }
        // During show time the buttons stay off; the show-time stream re-enables them when show
        // time ends.
        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            return;
        }
        SkillBtnEnable(true);
    }

    /// <summary>
    /// 设置技能槽的锁定状态
    /// </summary>
    /// <param name="_skillCategory">技能槽</param>
    /// <param name="_enable">是否解锁</param>
    public void SetSkillEnable(SkillCategory _skillCategory, bool _enable)
    {
        // Locks or unlocks slot 1 or 2 at runtime; every other category is ignored. The handlers
        // are bound again on each call, and the locking branch takes the unlock-level text from
        // the main hero.
        Player m_heroPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        switch (_skillCategory)
        {
            case SkillCategory.MobaSkill01:
                btnSkill01.SetOnClickEvent(BtnCastSkill_OnClick01);
                btnSkill01.SetOnCoolDownEvent(() =>
                {
                    if (!forceSkillDisable)
                    {
                        PlayButtonCoolDownEndEffect(btnSkill01.gameObject);
                        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                        {
                            return;
                        }
                        imgSkill01.EndGray();
                    }
                });
                if (_enable)
                {
                    imgMoba1Lock.gameObject.SetActive(false);
                    imgMoba1Mask.gameObject.SetActive(false);
                    txtMoba1LockLevel.gameObject.SetActive(false);
                    btnSkill01.interactable = true;
                    // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                    btnSkill01.SetLongPressedEvent(() => OnMoba1LongPressed());
                    btnSkill01.SetPressedUpEvent(() => OnPressedUp());
                    imgSkill01.EndGray();
                }
                else
                {
                    imgMoba1Lock.gameObject.SetActive(true);
                    imgMoba1Mask.gameObject.SetActive(true);
                    txtMoba1LockLevel.gameObject.SetActive(true);
                    txtMoba1LockLevel.text = HeroSkillTrainBiz.QuerySkillUnLockLevel(m_heroPlayer.ActorData.Refdata.mobaSkillIds[0]).ToString();
                    btnSkill01.interactable = false;
                    // Clearing the long-press and release handlers stops a locked slot from
                    // opening the info window.
                    btnSkill01.SetLongPressedEvent(null);
                    btnSkill01.SetPressedUpEvent(null);
                    imgSkill01.BeginGray();
                }
                break;
            case SkillCategory.MobaSkill02:
                btnSkill02.SetOnClickEvent(BtnCastSkill_OnClick02);
                btnSkill02.SetOnCoolDownEvent(() =>
                {
                    if (!forceSkillDisable)
                    {
                        PlayButtonCoolDownEndEffect(btnSkill02.gameObject);
                        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
                        {
                            return;
                        }
                        imgSkill02.EndGray();
                    }
                });
                if (_enable)
                {
                    imgMoba2Lock.gameObject.SetActive(false);
                    imgMoba2Mask.gameObject.SetActive(false);
                    txtMoba2LockLevel.gameObject.SetActive(false);
                    btnSkill02.interactable = true;
                    // 添加新功能：技能按钮长按显示技能信息，松开超出按钮的时候隐藏
                    btnSkill02.SetLongPressedEvent(() => OnMoba2LongPressed());
                    btnSkill02.SetPressedUpEvent(() => OnPressedUp());
                    imgSkill02.EndGray();
                }
                else
                {
                    imgMoba2Lock.gameObject.SetActive(true);
                    imgMoba2Mask.gameObject.SetActive(true);
                    txtMoba2LockLevel.gameObject.SetActive(true);
                    txtMoba2LockLevel.text = HeroSkillTrainBiz.QuerySkillUnLockLevel(m_heroPlayer.ActorData.Refdata.mobaSkillIds[1]).ToString();
                    btnSkill02.interactable = false;
                    btnSkill02.SetLongPressedEvent(null);
                    btnSkill02.SetPressedUpEvent(null);
                    imgSkill02.BeginGray();
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// 技能按钮开启关闭
    /// </summary>
    /// <param name="_enable"></param>
    private void SkillBtnEnable(bool _enable)
    {
        // A button is usable only when all of these hold: _enable is true, skills are not
        // force-disabled, and the skill is unlocked or this is a novice or new-hero stage. Each
        // button also has its own readiness check: the cooldown for the slots and the special
        // skill, and a stage other than None for rage.
        ActorInfo pc_controlInfo = Singleton<BattleWinMgr>.Instance.ControlledPlayer.Value.ActorData;

        List<int> skillIdList = pc_controlInfo.Refdata.mobaSkillIds;

        #region MOBA技能状态
        bool isNoviceStage = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice || Singleton<StageMgr>.Instance.Stage is NewHeroDungeonStage;

        // Loops over every moba skill id, but only indexes 0 and 1 have buttons.
        for (int i = 0; i < skillIdList.Count; i++)
        {
            var moba_skill_info = pc_controlInfo.SkillMgr.GetMobaSkillInfo(skillIdList[i]);
            bool moba_interact = moba_skill_info.CheckMobaSkillCanUse(Time.time) && _enable && !forceSkillDisable && (isNoviceStage || HeroModule.BizHero.IsSkillUnlock(pc_controlInfo.Refdata.Id, pc_controlInfo.Refdata.mobaSkillIds[i]));
            if (i == 0)
            {
                btnSkill01.interactable = moba_interact;
                if (moba_interact)
                {
                    imgSkill01.EndGray();
                }
                else
                {
                    imgSkill01.BeginGray();
                }
            }
            else if (i == 1)
            {
                btnSkill02.interactable = moba_interact;
                if (moba_interact)
                {
                    imgSkill02.EndGray();
                }
                else
                {
                    imgSkill02.BeginGray();
                }
            }
        }

        #endregion MOBA技能状态

        #region 普攻状态
        // The common attack ignores unlocks. Its grey state follows _enable only, while
        // force-disable only blocks input.
        btnCommonAttack.interactable = _enable && !forceSkillDisable;
        if (_enable)
        {
            imgCommonAttack.EndGray();
        }
        else
        {
            imgCommonAttack.BeginGray();
        }
        #endregion

        #region 怒气状态
        {
            bool rage_interact = ControlledPlayerAngerStage.Value != AngerStage.None && _enable && !forceSkillDisable && (isNoviceStage || HeroModule.BizHero.IsSkillUnlock(pc_controlInfo.Refdata.Id, pc_controlInfo.Refdata.RageSkill_1_Ids[0]));
            btnRageSkill.interactable = rage_interact;
            if (rage_interact)
            {
                // Replays the stage effects for the last displayed stage, which also un-greys the
                // icon.
                DisplayRageSkillIconEffect(lastRageStage);
            }
            else
            {
                imgRageSkill.BeginGray();
                if (rageEffectDuration != null)
                {
                    rageEffectDuration.GetComponent<EffectCtrl>().StopEffect();
                }
                Singleton<SFXPlay>.Instance.Stop(imgRageSkill.gameObject);
            }
        }
        #endregion

        #region SPECIAL技能状态
        var special_skill_info = pc_controlInfo.SkillMgr.GetSpecialSkillInfo();
        // Special skill readiness comes from CheckSkillCanUse at the current time, with 0 as the
        // second argument; without a special skill, the button is off.
        bool special_interact = special_skill_info != null && special_skill_info.CheckSkillCanUse(Time.time, 0) && _enable && !forceSkillDisable && (isNoviceStage || HeroModule.BizHero.IsSkillUnlock(pc_controlInfo.Refdata.Id, pc_controlInfo.Refdata.OffsettingSkillId));
        btnSpecialSkill.interactable = special_interact;
        if (special_interact)
        {
            imgSpecialSkill.EndGray();
        }
        else
        {
            imgSpecialSkill.BeginGray();
        }

        #endregion
    }

    /// <summary>
    /// 监听施放技能
    /// </summary>
    /// <param name="_objs"></param>
    private void OnActorCastSkill(params System.Object[] _objs)
    {
        Actor actor = (Actor)_objs[1];
        // Compared against the main hero, not the controlled player. A cast disables every button
        // until OnActorSkillComplete or an interruption enables them again.
        if (actor != Singleton<PlayerMgr>.Instance.GetMainHero())
        {
            return;
        }
        SkillBtnEnable(false);
    }

    /// <summary>
    /// 所有技能释放完成
    /// </summary>
    /// <param name="_objs"></param>
    private void OnActorSkillComplete(params System.Object[] _objs)
    {
        Actor actor = (Actor)_objs[1];
        if (actor != Singleton<PlayerMgr>.Instance.GetMainHero())
        {
            return;
        }
        SkillBtnEnable(true);
    }

    
    /// <summary>
    /// 强制技能使能控制
    /// </summary>
    /// <param name="_objs"></param>
    private void OnActorForceSkillEnable(params System.Object[] _objs)
    {
        // _objs[0] is turned into text and parsed as a bool, so "True" disables skills and "False"
        // enables them again; any other text makes bool.Parse throw.
        forceSkillDisable = bool.Parse(_objs[0].ToString());
        SkillBtnEnable(!forceSkillDisable);
    }
}
