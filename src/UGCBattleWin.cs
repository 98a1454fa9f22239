/*
 * Drives the battle HUD window: it finds its widgets once in OnInitGUI, then on each open it
 * resets per-battle state, wires button listeners and messages, and configures one or two global
 * skill buttons from the skill manager's in-use ids. AddSubscribe binds reactive collections and
 * values on the battle biz object to handlers for monster cards, skill readiness, timers, hero
 * revives and the attacking headquarters' HP bar. Update runs three timers: the shared six-second
 * lockout after any global skill cast, button re-enabling once casting ends, and the return-home
 * cooldown mask. A single instantiated alert effect is shared by every press handler, parented
 * under the main hero while a button is held and detached on release. AddSubscribe reads
 * mUGCBattleBiz, which OnPreOpen assigns, so it must run after OnPreOpen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using EventSystem = UnityEngine.EventSystems;
using EventT = UnityEngine.Events;

public class UGCBattleWin : UIBaseWindow {
    GameObject mGoPlayCardRoot;
    GameObject mGoEnemyCardRoot;

    /// <summary>
    /// Each countdown, time-up and warning text has a same-named child text, and the Set helpers
    /// below always write both so the pair shows the same string.
    /// </summary>
    Text mTxtTime;
    Slider mSldRoundCoolDown;
    Text mTxtTimeUpCountDown;
    Text mTxtTimeUpCountDown1;
    GameObject Go_TimeRemainTip;
    Text mTxtTimesUp;
    Text mTxtTimesUp1;
    Text mTxtWarnning;
    Text mTxtWarnning1;

    Button mBtnGlobalSkill0;
    UIEventListener mBtnGlobalSkill0Listener;
    Button mBtnGlobalSkill1;
    UIEventListener mBtnGlobalSkill1Listener;
    Image mImgGlobalSkill0;
    Image mImgGlobalSkill1;
    Image mImgGlobalSkill0Mask;
    Image mImgGlobalSkill1Mask;
    Text mTxtGlobalSkill0CD;
    Text mTxtGlobalSkill1CD;
    Slider mSldEnergy;
    Text mTxtEnergyNum;
    /// <summary>
    /// Local copies of the biz can-cast values, written only by OnGlobalSkill0/1CanCastChange. They
    /// gate the click handlers and Update's re-enable step.
    /// </summary>
    private bool mGlobalSkill0CanCast = false;
    private bool mGlobalSkill1CanCast = false;
    UGCBattleBiz mUGCBattleBiz;

    GameObject mMainHeroReviveGo;
    GameObject mSecondHeroReviveGo;
    GameObject mThirdHeroReviveGo;
    Text mMainHeroReviveTime;
    Text mSecondHeroReviveTime;
    Text mThirdHeroReviveTime;

    GameObject mGlobalSkillTips;
    Text mTipName;
    Text mTidDescript;

    GameObject mGoHeadsquartHp;
    GameObject mGoHeadsquartHpBg;
    MultipleBar mHeadsquartHpMulipleBar;
    /// <summary>
    /// Zero means the bar has not been set up yet, so the next HP change initialises the bar
    /// instead of showing damage. OnPreOpen resets it to zero, so the max HP is read again on every
    /// open.
    /// </summary>
    float mAirShipMaxHp = 0;

    private UGCBattleCardCtrl[] m_AttackCard;
    private UGCBattleCardCtrl[] m_DefendCard;
    private IUGCMapInterface mMapInterface;
    private GameObject Go_UgcGlobalSkillWarningRang;
    /// <summary>
    /// __start_time is the Time.time of the last successful cast. While __cd_can_cast is false,
    /// both skill buttons share a lockout that Update lifts six seconds after that moment.
    /// </summary>
    private float __start_time = 0;
    private bool __cd_can_cast = true;
    private Button Btn_BackShip;
    /// <summary>
    /// The return-home cooldown runs in seconds. m_BackHomeCDTime counts down from
    /// m_BackHomeTotalCD, and the ratio of the two drives the button's fill mask.
    /// </summary>
    private bool m_StartBackHomeCD = false;
    private float m_BackHomeCDTime = 0;
    private float m_BackHomeTotalCD = 0;
    private Image Img_BackShipFillMask;
    /// <summary>
    /// The button slot (0 or 1) that hosts the particle cannon. OnParticleCannon_Press uses it to
    /// pick which manager can-cast flag to check.
    /// </summary>
    private int ParticleCannonIndex = 0;
    private GameObject BuffGo;
    private Image ImgBuffIcon;
    private Text TxtTip;
    private GameObject Go_PressTip;
    private Animator __hp_animator;
    GameObject __global_skill_1_effect;
    GameObject __global_skill_2_effect;

    /// <summary>
    /// The last whole second handled by OnFightCountDownTimeChange. The per-second colour flash and
    /// countdown run only when the truncated time differs from it.
    /// </summary>
    private int prevTime;

    /// <summary>
    /// Resolves every widget by hierarchy path once. Transform.Find returns null for a missing path
    /// and the following .gameObject then throws, so the prefab must contain each of these names.
    /// </summary>
    protected override void OnInitGUI() {
        base.OnInitGUI();
        mMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        this.mGoPlayCardRoot = this.transform.Find("Go_PlayerCard").gameObject;
        this.mGoEnemyCardRoot = this.transform.Find("Go_EnemyCard").gameObject;
        GameObject mGoTime = this.transform.Find("Go_Time").gameObject;
        mTxtTime = UGUITool.GetChildControl<Text>(mGoTime, "Txt_Time");
        GameObject mGoCountDown = this.transform.Find("Go_CountDown").gameObject;
        mSldRoundCoolDown = UGUITool.GetChildControl<Slider>(mGoCountDown, "Pgb_CoolDown");
        GameObject mGoGlobalSkillRoot = this.transform.Find("Go_GlobalSkill").gameObject;
        mBtnGlobalSkill0 = UGUITool.GetChildControl<Button>(mGoGlobalSkillRoot, "Btn_GlobalSkill_0");
        mBtnGlobalSkill1 = UGUITool.GetChildControl<Button>(mGoGlobalSkillRoot, "Btn_GlobalSkill_1");
        mImgGlobalSkill0 = UGUITool.GetChildControl<Image>(mGoGlobalSkillRoot, "Btn_GlobalSkill_0/Img_Icon");
        mImgGlobalSkill1 = UGUITool.GetChildControl<Image>(mGoGlobalSkillRoot, "Btn_GlobalSkill_1/Img_Icon");
        mTxtGlobalSkill0CD = UGUITool.GetChildControl<Text>(mGoGlobalSkillRoot, "Btn_GlobalSkill_0/Txt_CountDown");
        mTxtGlobalSkill1CD = UGUITool.GetChildControl<Text>(mGoGlobalSkillRoot, "Btn_GlobalSkill_1/Txt_CountDown");
        mImgGlobalSkill0Mask = UGUITool.GetChildControl<Image>(mGoGlobalSkillRoot, "Btn_GlobalSkill_0/Img_Mask");
        mImgGlobalSkill1Mask = UGUITool.GetChildControl<Image>(mGoGlobalSkillRoot, "Btn_GlobalSkill_1/Img_Mask");
        mSldEnergy = UGUITool.GetChildControl<Slider>(mGoGlobalSkillRoot, "Pgb_Energy");
        mTxtEnergyNum = UGUITool.GetChildControl<Text>(mGoGlobalSkillRoot, "Pgb_Energy/Txt_Num");
        mGlobalSkillTips = this.transform.Find("Go_GlobalSkillTips").gameObject;
        mTipName = UGUITool.GetChildControl<Text>(mGlobalSkillTips, "Txt_Name");
        mTidDescript = UGUITool.GetChildControl<Text>(mGlobalSkillTips, "Txt_Describe");
        this.mMainHeroReviveGo = this.transform.Find("Go_ActorCountDown/Go_UGCCountDown_1").gameObject;
        this.mSecondHeroReviveGo = this.transform.Find("Go_ActorCountDown/Go_UGCCountDown_2").gameObject;
        this.mThirdHeroReviveGo = this.transform.Find("Go_ActorCountDown/Go_UGCCountDown_3").gameObject;
        mMainHeroReviveTime = UGUITool.GetChildControl<Text>(mMainHeroReviveGo, "Txt_Dead");
        mSecondHeroReviveTime = UGUITool.GetChildControl<Text>(mSecondHeroReviveGo, "Txt_CountDown");
        mThirdHeroReviveTime = UGUITool.GetChildControl<Text>(mThirdHeroReviveGo, "Txt_CountDown");

        this.mGoHeadsquartHp = this.transform.Find("Go_AirshipHP").gameObject;
        this.mGoHeadsquartHpBg = this.transform.Find("Go_AirshipHP/Background").gameObject;
        this.__hp_animator = mGoHeadsquartHp.GetComponent<Animator>();

        mTxtTimeUpCountDown = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_TimeUpCountDown");
        mTxtTimeUpCountDown1 = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_TimeUpCountDown/Txt_TimeUpCountDown");

        this.Go_TimeRemainTip = this.transform.Find("Go_TimeRemainTip").gameObject;
        mTxtTimesUp = UGUITool.GetChildControl<Text>(this.Go_TimeRemainTip, "Txt_TimeUp");
        mTxtTimesUp1 = UGUITool.GetChildControl<Text>(this.Go_TimeRemainTip, "Txt_TimeUp/Txt_TimeUp");
        mTxtWarnning = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Warning");
        mTxtWarnning1 = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Warning/Txt_Warning");

        this.mHeadsquartHpMulipleBar = UGUITool.GetChildControl<MultipleBar>(this.gameObject, "Go_AirshipHP/MultipleBar");

        mBtnGlobalSkill0Listener = mBtnGlobalSkill0.GetComponent<UIEventListener>();
        mBtnGlobalSkill1Listener = mBtnGlobalSkill1.GetComponent<UIEventListener>();
        this.Btn_BackShip = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_BackShip");
        this.Img_BackShipFillMask = UGUITool.GetChildControl<Image>(this.gameObject, "Btn_BackShip/Img_Mask");
        // One alert effect is instantiated per window and reused by every press handler. It starts
        // hidden at half scale, and the handlers rescale and reparent it as needed.
        Go_UgcGlobalSkillWarningRang =
            UnityEngine.GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Effect("E_UGC_Alert")) as GameObject;
        if (Go_UgcGlobalSkillWarningRang != null) {
            Go_UgcGlobalSkillWarningRang.transform.localScale = new Vector3(0.5f, 1, 0.5f);
            Go_UgcGlobalSkillWarningRang.SetActive(false);
        }

        this.BuffGo = this.transform.Find("Go_Buff").gameObject;
        this.ImgBuffIcon = UGUITool.GetChildControl<Image>(BuffGo, "Img_BuffIcon");
        this.TxtTip = UGUITool.GetChildControl<Text>(BuffGo, "Go_PressTip/Txt_Tip");
        this.Go_PressTip = this.BuffGo.transform.Find("Go_PressTip").gameObject;

        // Press and release on the buff icon show and hide the tip through OnBuffIconPress and
        // OnBuffIconUp.
        UGUITool.AddMissingComponent<ImageAction>(ImgBuffIcon)
            .SetPressEvent(0, OnBuffIconPress, OnBuffIconUp);

        // Four card slots per side. The index of a monster card list event selects the slot
        // directly, so those lists must never report an index above 3.
        this.m_AttackCard = new UGCBattleCardCtrl[4];
        this.m_DefendCard = new UGCBattleCardCtrl[4];

        for (int i = 0; i < 4; i++) {
            m_AttackCard[i] = UGUITool.GetChildControl<UGCBattleCardCtrl>(mGoPlayCardRoot, string.Format("Go_UGCBattleCard_{0}", i));
            m_DefendCard[i] = UGUITool.GetChildControl<UGCBattleCardCtrl>(mGoEnemyCardRoot, string.Format("Go_UGCBattleCard_{0}", i));
            m_AttackCard[i].gameObject.SetActive(false);
            m_DefendCard[i].gameObject.SetActive(false);
        }
            
        // Preloads pooled copies of the effects this window plays: 8, 5 and 2 instances.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_UGCBattle", 8);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_AirshipHP_1", 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_SkillReady", 2);
    }

    void SetTimeUpCoundDownText(string _text) {
        this.mTxtTimeUpCountDown.text = _text;
        this.mTxtTimeUpCountDown1.text = _text;
    }

    void SetTimeUpText(string _text) {
        this.mTxtTimesUp.text = _text;
        this.mTxtTimesUp1.text = _text;
    }

    void SetWarnningText(string _text) {
        this.mTxtWarnning.text = _text;
        this.mTxtWarnning1.text = _text;
    }


    /// <summary>
    /// Update first handles the post-cast lockout, then re-enables ready buttons, then drains the
    /// return-home cooldown.
    /// </summary>
    protected override void Update() {
        if (!this.__cd_can_cast) {
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value
                && !this.mTxtGlobalSkill0CD.gameObject.activeSelf) {
                this.mTxtGlobalSkill0CD.gameObject.SetActive(true);
            }
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value
                && !this.mTxtGlobalSkill1CD.gameObject.activeSelf) {
                this.mTxtGlobalSkill1CD.gameObject.SetActive(true);
            }
            // Remaining lockout seconds, truncated. Example: a cast at Time.time 100 gives, at
            // 102.7, (int)(6 - 2.7) = 3. Between 5 and 6 seconds elapsed it shows 0.
            var cd = (int)(6f - (Time.time - this.__start_time));
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value) {
                this.mTxtGlobalSkill0CD.text = cd.ToString();
            }
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value) {
                this.mTxtGlobalSkill1CD.text = cd.ToString();
            }
            // The lockout ends on the first frame past six seconds. Countdown texts are hidden
            // only for slots whose manager flag is true, the same slots that showed them above.
            if (Time.time - this.__start_time > 6f) {
                this.__cd_can_cast = true;
                if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value) {
                    this.mTxtGlobalSkill0CD.gameObject.SetActive(false);
                }
                if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value) {
                    this.mTxtGlobalSkill1CD.gameObject.SetActive(false);
                }
            }
        }

        // Runs only while the manager is not casting. It restores a button when both the manager
        // flag and the local flag are true. It does not consult the lockout, but the click
        // handlers still reject clicks while __cd_can_cast is false.
        if (!Singleton<UGCGlobalSkillMgr>.Instance.isCasting) {
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value && this.mGlobalSkill0CanCast) {
                this.mBtnGlobalSkill0.interactable = this.mGlobalSkill0CanCast;
                this.mImgGlobalSkill0Mask.gameObject.SetActive(!this.mGlobalSkill0CanCast);
                // The null check keeps one ready effect per button. The slot 0 click handler nulls
                // these references when it stops the effects.
                if (__global_skill_1_effect == null) {
                    __global_skill_1_effect = Singleton<SFXPlay>.Instance.Play(this.mBtnGlobalSkill0.gameObject,
                        "E_UI_SkillReady", 1.0f, true, true);
                }
            }
            if (Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value && this.mGlobalSkill1CanCast) {
                this.mBtnGlobalSkill1.interactable = this.mGlobalSkill1CanCast;
                this.mImgGlobalSkill1Mask.gameObject.SetActive(!this.mGlobalSkill1CanCast);
                if (__global_skill_2_effect == null) {
                    __global_skill_2_effect = Singleton<SFXPlay>.Instance.Play(this.mBtnGlobalSkill1.gameObject,
                        "E_UI_SkillReady", 1.0f, true, true);
                }
            }
        }

        // Counts down by frame time and clamps at zero, which also ends the cooldown. Example:
        // with a total of 10 and 4 seconds left, the mask fill is 0.4.
        if (this.m_StartBackHomeCD) {
            this.m_BackHomeCDTime -= Time.deltaTime;
            if (this.m_BackHomeCDTime <= 0) {
                this.m_BackHomeCDTime = 0;
                this.m_StartBackHomeCD = false;
                this.Img_BackShipFillMask.fillAmount = 0;
            }
            this.Img_BackShipFillMask.fillAmount = this.m_BackHomeCDTime / this.m_BackHomeTotalCD;
        }
    }

    /// <summary>
    /// Resets all per-open state so a reopened window does not inherit timers, card slots or the HP
    /// bar from the previous battle. The onClick listeners added here are removed in OnPreClose.
    /// The press callbacks are assigned with =, so each open replaces them instead of stacking
    /// them.
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();
        mUGCBattleBiz = this.windowBiz as UGCBattleBiz;
        this.mBtnGlobalSkill0.onClick.AddListener(this.BtnGlobalSkill0_OnClick);
        this.mBtnGlobalSkill1.onClick.AddListener(this.BtnGlobalSkill1_OnClick);
        this.Btn_BackShip.onClick.AddListener(this.Btn_BackShipOnClick);
        mBtnGlobalSkill0Listener.onPress = BtnGlobalSkill0_OnPress;
        mBtnGlobalSkill0Listener.onPressEnd = BtnGlobalSkill0_OnPressEnd;
        mBtnGlobalSkill1Listener.onPress = BtnGlobalSkill1_OnPress;
        mBtnGlobalSkill1Listener.onPressEnd = BtnGlobalSkill1_OnPressEnd;
        this.__start_time = 0;
        this.__cd_can_cast = true;
        this.m_StartBackHomeCD = false;
        this.m_BackHomeCDTime = 0;
        this.m_BackHomeTotalCD = 0;
        this.mAirShipMaxHp = 0;
        this.ParticleCannonIndex = 0;

        for (int i = 0; i < 4; i++) {
            m_AttackCard[i].gameObject.SetActive(false);
            m_DefendCard[i].gameObject.SetActive(false);
        }

        this.mTxtGlobalSkill0CD.gameObject.SetActive(false);
        this.mTxtGlobalSkill1CD.gameObject.SetActive(false);
        this.mImgGlobalSkill0Mask.gameObject.SetActive(false);
        this.mImgGlobalSkill1Mask.gameObject.SetActive(false);

        // Cancels a hide coroutine still pending from the previous open. It was started by name in
        // OnAttackHeadsquartsHpChanged, so stopping it by the same name matches.
        this.StopCoroutine("DisableHeadsquartsHp");

        // The number of in-use skill ids decides the layout: one id shows only button 0, two ids
        // show both, and any other count hides both.
        switch (Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds.Count) {
            case 1:
                var skillRefData = RefUGCGlobalSkill.GetRefData(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[0]);
                if (skillRefData.SkillType == UGCGlobalSkillType.ParticleCannon) {
                    UGUITool.AddMissingComponent<ImageAction>(this.mBtnGlobalSkill0.gameObject)
                        .SetPressEvent(0, OnParticleCannon_Press, OnParticleCannon_PressEnd);
                    ParticleCannonIndex = 0;
                }

                RefIcon.SetSprite(this.mImgGlobalSkill0, skillRefData.IconFight);
                this.mBtnGlobalSkill0.gameObject.SetActive(true);
                this.mBtnGlobalSkill1.gameObject.SetActive(false);
                break;
            case 2:
                var skillRefData_0 = RefUGCGlobalSkill.GetRefData(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[0]);
                var skillRefData_1 = RefUGCGlobalSkill.GetRefData(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[1]);
                RefIcon.SetSprite(this.mImgGlobalSkill0, skillRefData_0.IconFight);
                RefIcon.SetSprite(this.mImgGlobalSkill1, skillRefData_1.IconFight);
                // Only one slot gets the particle cannon press handler. If both skills were that
                // type, the else-if would leave slot 1 without it and ParticleCannonIndex at 0.
                if (skillRefData_0.SkillType == UGCGlobalSkillType.ParticleCannon) {
                    UGUITool.AddMissingComponent<ImageAction>(this.mBtnGlobalSkill0.gameObject)
                        .SetPressEvent(0, OnParticleCannon_Press, OnParticleCannon_PressEnd);
                    ParticleCannonIndex = 0;
                }
                else if (skillRefData_1.SkillType == UGCGlobalSkillType.ParticleCannon) {
                    UGUITool.AddMissingComponent<ImageAction>(this.mBtnGlobalSkill1.gameObject)
                        .SetPressEvent(0, OnParticleCannon_Press, OnParticleCannon_PressEnd);
                    ParticleCannonIndex = 1;
                }
                this.mBtnGlobalSkill0.gameObject.SetActive(true);
                this.mBtnGlobalSkill1.gameObject.SetActive(true);
                break;
            default:
                this.mBtnGlobalSkill0.gameObject.SetActive(false);
                this.mBtnGlobalSkill1.gameObject.SetActive(false);
                break;
        }
        this.mGoHeadsquartHp.SetActive(false);
        // The total is read once per open. Btn_BackShipOnClick reads the biz cooldown again when
        // it starts the countdown.
        this.m_BackHomeTotalCD = mUGCBattleBiz.GetReturnHomeCD();
        MsgSender.RegisterMsg(SendType.UGCTimesUp, OnUGCTimeUpEvent);
        MsgSender.RegisterMsg(SendType.UGCBuffGained, OnUGCBuffGained);
    }

    /// <summary>
    /// objs[0] is an icon path and objs[1] is a language key for the tip. Both are converted with
    /// ToString, so neither may be null. An empty value keeps the previous icon or text.
    /// </summary>
    void OnUGCBuffGained(params object[] objs) {
        if (!this.BuffGo.activeSelf) {
            this.BuffGo.SetActive(true);
        }

        // load image
        string iconPath = objs[0].ToString();
        if (!string.IsNullOrEmpty(iconPath)) {
            RefIcon.SetSprite(this.ImgBuffIcon, iconPath);
        }

        // text
        string txtTip = objs[1].ToString();
        if (!string.IsNullOrEmpty(txtTip)) {
            this.TxtTip.text = GameMessage.GetLang(txtTip);
        }
    }

    /// <summary>
    /// _params[0] must be a bool. When true, the time-remaining tip appears, its legacy Animation
    /// replays, and both per-second countdown texts are hidden. When false, only the tip is hidden.
    /// </summary>
    void OnUGCTimeUpEvent(params object[] _params) {
        bool isCountDown = (bool)_params[0];
        this.Go_TimeRemainTip.SetActive(isCountDown);
        if (isCountDown) {
            if (this.Go_TimeRemainTip.animation != null) {
                this.Go_TimeRemainTip.animation.Play();
            }
            this.mTxtTimeUpCountDown.gameObject.SetActive(false);
            this.mTxtTimeUpCountDown1.gameObject.SetActive(false);
        }
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
    }

    /// <summary>
    /// Only onClick listeners and messages are removed here. The press callbacks stay assigned
    /// until the next OnPreOpen overwrites them.
    /// </summary>
    protected override void OnPreClose() {
        base.OnPreClose();
        this.mBtnGlobalSkill0.onClick.RemoveAllListeners();
        this.mBtnGlobalSkill1.onClick.RemoveAllListeners();
        this.Btn_BackShip.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.UGCTimesUp, OnUGCTimeUpEvent);
        MsgSender.UnregisterMsg(SendType.UGCBuffGained, OnUGCBuffGained);
    }

    /// <summary>
    /// The biz is disposed after closing, so nothing in this window may use mUGCBattleBiz until
    /// OnPreOpen assigns a new one.
    /// </summary>
    protected override void OnAfterClose() {
        base.OnAfterClose();
        mUGCBattleBiz.Dispose();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();
        // 监控第一个敌方怪物卡的加入和移除
        subscribe.Add(mUGCBattleBiz.mAtkMonsterCardList.ObserveAdd().Subscribe(OnAtkMonsterAdd));
        subscribe.Add(mUGCBattleBiz.mAtkMonsterCardList.ObserveRemove().Subscribe(OnAtkMonsterRemove));

        // 监控第一个友方怪物卡的加入和移除
        subscribe.Add(mUGCBattleBiz.mDefMonsterCardList.ObserveAdd().Subscribe(OnDefMonsterAdd));
        subscribe.Add(mUGCBattleBiz.mDefMonsterCardList.ObserveRemove().Subscribe(OnDefMonsterRemove));

        // 监控第一个全局技能的状态变化
        subscribe.Add(mUGCBattleBiz.mGlobalSkill0CanCast.Subscribe(x => { OnGlobalSkill0CanCastChange(x); }));
        // 监控第二个全局技能的状态变化
        subscribe.Add(mUGCBattleBiz.mGlobalSkill1CanCast.Subscribe(x => { OnGlobalSkill1CanCastChange(x); }));

        // Replace events on the manager's per-slot cooldown list feed the button countdown texts.
        // Only indexes 0 and 1 are handled.
        subscribe.Add(Singleton<UGCGlobalSkillMgr>.Instance.skillCds.ObserveReplace().Subscribe(x => { OnGlobalSkillManagerChange(x); }));

        // 战场倒计时
        subscribe.Add(mUGCBattleBiz.mFightCountDownTime.Subscribe(x => { OnFightCountDownTimeChange(x); }));
        // 回合倒计时
        subscribe.Add(mUGCBattleBiz.mSendCardCountDownTime.Subscribe(x => { OnSendCountDownTimeChange(x); }));

        // 主角的死亡倒计时
        subscribe.Add(mUGCBattleBiz.mActorIsRevive.ObserveReplace().Subscribe(x => { OnActorIsReviveStateChange(x); }));
        // 主角复活时间
        subscribe.Add(mUGCBattleBiz.mActorReviceCDTime.ObserveReplace().Subscribe(x => { OnActorReviveCDChange(x); }));
        // 攻击方总部的血量变化
        subscribe.Add(mUGCBattleBiz.mAttackHeadsquartesHpPerMaxHp.Subscribe(OnAttackHeadsquartsHpChanged));
    }

    /// <summary>
    /// The first call after an open only reads the attacking headquarters' max HP from the current
    /// stage's battle manager and initialises the bar full, ignoring value. Later calls with a
    /// non-zero value show the bar and play the hit feedback. A value of 0 is ignored.
    /// </summary>
    private void OnAttackHeadsquartsHpChanged(float value) {
        if (mAirShipMaxHp == 0) {
            NewUGCDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
            NewUGCBattleManager battleMgr = stage.BattleMgr as NewUGCBattleManager;
            mAirShipMaxHp = battleMgr.attackHq.ActorCache.ActorData.Properties.MaxHp.Value;
            mHeadsquartHpMulipleBar.Init(new string[] { "AirShipBloodBar" }, 1, mAirShipMaxHp, mAirShipMaxHp);
        }
        else
        {
            if (value == 0) {
                return;
            }
            if (!mGoHeadsquartHp.activeSelf) {
                mGoHeadsquartHp.SetActive(true);
            }
            // SetValue receives the event value together with the cached max HP.
            this.mHeadsquartHpMulipleBar.SetValue(value, mAirShipMaxHp);
            Singleton<SFXPlay>.Instance.PlayUIEffect(this.mHeadsquartHpMulipleBar.gameObject, "E_AirshipHP_1", 1.0f, true, WindowType.Normal, 0);
            if (this.__hp_animator != null) {
                this.__hp_animator.Play("AirshipHP_hurt");
            }
            // 发出提示
            if (!this.mTxtWarnning.gameObject.activeSelf) {
                this.mTxtWarnning.gameObject.SetActive(true);
            }
            if (this.mTxtWarnning.gameObject.animation != null) {
                this.mTxtWarnning.gameObject.animation.Play();
            }
            // Restarting the coroutine on every hit keeps the bar visible until two seconds after
            // the most recent hit. Example: hits at t=0 and t=1.5 hide the bar at t=3.5.
            this.StopCoroutine("DisableHeadsquartsHp");
            this.StartCoroutine("DisableHeadsquartsHp");
        }
    }

    /// <summary>
    /// Hides the HP bar and warning text two seconds after the last hit, unless a newer hit
    /// restarts it first.
    /// </summary>
    IEnumerator DisableHeadsquartsHp() {
        yield return new WaitForSeconds(2f);
        if (mGoHeadsquartHp.activeSelf) {
            mGoHeadsquartHp.SetActive(false);
        }
        if (this.mTxtWarnning.gameObject.activeSelf) {
            this.mTxtWarnning.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// While a slot's manager flag is false, this shows that slot's cooldown as a truncated integer
    /// (3.7 becomes "3"). A new value of 0 hides the text. When the flag is true, the Update
    /// lockout countdown owns the same text instead.
    /// </summary>
    private void OnGlobalSkillManagerChange(CollectionReplaceEvent<float> _val) {
        if (_val.Index == 0) {
            if (!Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value) {
                if (!mTxtGlobalSkill0CD.gameObject.activeSelf && _val.NewValue != 0) {
                    mTxtGlobalSkill0CD.gameObject.SetActive(true);
                }
                if (_val.NewValue == 0) {
                    mTxtGlobalSkill0CD.gameObject.SetActive(false);
                }
                mTxtGlobalSkill0CD.text = ((int)_val.NewValue).ToString();
            }
        }
        else if (_val.Index == 1) {
            if (!Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value) {
                if (!mTxtGlobalSkill1CD.gameObject.activeSelf && _val.NewValue != 0) {
                    mTxtGlobalSkill1CD.gameObject.SetActive(true);
                }
                if (_val.NewValue == 0) {
                    mTxtGlobalSkill1CD.gameObject.SetActive(false);
                }
                mTxtGlobalSkill1CD.text = ((int)_val.NewValue).ToString();
            }
        }
    }

    /// <summary>
    /// Ignored once the battle is over or while the cooldown is running. The return-home time from
    /// the biz is multiplied by 1000 for the control duration (3 gives 3000). Update then drains
    /// the fill from 1 to 0.
    /// </summary>
    void Btn_BackShipOnClick() {
        if (mUGCBattleBiz.IsUGCBattleOver()) {
            return;
        }
        if (this.m_StartBackHomeCD) {
            return;
        }
        Player mPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mPlayer != null) {
            mPlayer.UnderControlMgr.AddUnderControl(UnderControl.ReturnHome, mUGCBattleBiz.GetReturnHomeTime() * 1000, null, 0);
        }
        this.m_StartBackHomeCD = true;
        this.m_BackHomeCDTime = mUGCBattleBiz.GetReturnHomeCD();
        this.Img_BackShipFillMask.fillAmount = 1;
    }

    /// <summary>
    /// Holding button 0 shows its tooltip once per press. The skill id comes from the map
    /// interface's in-use list, not from usingSkillIds. Area-type skills also show the alert effect
    /// at 1/6 scale, centred on the main hero as its child.
    /// </summary>
    void BtnGlobalSkill0_OnPress(EventSystem.PointerEventData eventData) {
        if (!this.mGlobalSkillTips.activeSelf) {
            this.mGlobalSkillTips.SetActive(true);
            var skillList = mMapInterface.GetAtkInUsedSkillRefDataIdList();
            var skillRefData = RefUGCGlobalSkill.GetRefData(skillList[0]);
            this.mTipName.text = GameMessage.GetLang(skillRefData.NameKey);
            this.mTidDescript.text = GameMessage.GetLang(skillRefData.Describe);
            if (Go_UgcGlobalSkillWarningRang != null) {
                if (skillRefData.SkillType == UGCGlobalSkillType.ElectromagneticAreas
                    || skillRefData.SkillType == UGCGlobalSkillType.EnergyAreas
                    || skillRefData.SkillType == UGCGlobalSkillType.FrostAreas) {
                    Go_UgcGlobalSkillWarningRang.SetActive(true);

                    Go_UgcGlobalSkillWarningRang.transform.localScale = new Vector3(1 / 6.0f, 1, 1 / 6.0f);
                    Go_UgcGlobalSkillWarningRang.transform.SetParent(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                    Go_UgcGlobalSkillWarningRang.transform.localPosition = Vector3.zero;


                }
            }

        }
    }

    /// <summary>
    /// Hides the tooltip and detaches the alert effect from the hero so it does not move with a
    /// later hero or get destroyed with it.
    /// </summary>
    void BtnGlobalSkill0_OnPressEnd() {
        this.mGlobalSkillTips.SetActive(false);
        if (Go_UgcGlobalSkillWarningRang != null) {
            Go_UgcGlobalSkillWarningRang.SetActive(false);
            Go_UgcGlobalSkillWarningRang.transform.SetParent(null);
        }
    }

    /// <summary>
    /// Same flow as the button 0 press, using entry 1 of the map interface list, so that list must
    /// hold at least two ids when button 1 is visible.
    /// </summary>
    void BtnGlobalSkill1_OnPress(EventSystem.PointerEventData eventData) {
        if (!this.mGlobalSkillTips.activeSelf) {
            this.mGlobalSkillTips.SetActive(true);
            var skillList = mMapInterface.GetAtkInUsedSkillRefDataIdList();
            var skillRefData = RefUGCGlobalSkill.GetRefData(skillList[1]);
            this.mTipName.text = GameMessage.GetLang(skillRefData.NameKey);
            this.mTidDescript.text = GameMessage.GetLang(skillRefData.Describe);
            if (Go_UgcGlobalSkillWarningRang != null) {
                if (skillRefData.SkillType == UGCGlobalSkillType.ElectromagneticAreas
                    || skillRefData.SkillType == UGCGlobalSkillType.EnergyAreas
                    || skillRefData.SkillType == UGCGlobalSkillType.FrostAreas) {
                    Go_UgcGlobalSkillWarningRang.SetActive(true);

                    Go_UgcGlobalSkillWarningRang.transform.localScale = new Vector3(1 / 6.0f, 1, 1 / 6.0f);
                    Go_UgcGlobalSkillWarningRang.transform.SetParent(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                    Go_UgcGlobalSkillWarningRang.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    void BtnGlobalSkill1_OnPressEnd() {
        if (this.mGlobalSkillTips.activeSelf) {
            this.mGlobalSkillTips.SetActive(false);
        }
        if (Go_UgcGlobalSkillWarningRang != null) {
            Go_UgcGlobalSkillWarningRang.SetActive(false);
            Go_UgcGlobalSkillWarningRang.transform.SetParent(null);
        }
    }

    /// <summary>
    /// Rejected during the shared lockout or when slot 0 cannot cast. If the manager's condition
    /// check passes, it casts at the main hero's position, starts the six-second lockout, disables
    /// and masks both buttons, and stops both ready effects. It nulls the effect references so
    /// later ready checks can start new ones. The tooltip is hidden whether or not the cast
    /// happened.
    /// </summary>
    void BtnGlobalSkill0_OnClick() {
        var player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (!this.__cd_can_cast || !this.mGlobalSkill0CanCast) {
            return;
        }
        if (Singleton<UGCGlobalSkillMgr>.Instance.CheckCondition(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[0])) {
            Singleton<UGCGlobalSkillMgr>.Instance.CastUGCGlobalSkill(player.Position, Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[0]);
            this.__cd_can_cast = false;
            this.__start_time = Time.time;

            this.mBtnGlobalSkill1.interactable = false;
            this.mBtnGlobalSkill0.interactable = false;
            this.mImgGlobalSkill0Mask.gameObject.SetActive(true);
            this.mImgGlobalSkill1Mask.gameObject.SetActive(true);

            if (__global_skill_1_effect != null) {
                Singleton<SFXPlay>.Instance.StopSfx(__global_skill_1_effect);
                __global_skill_1_effect = null;
            }
            if (__global_skill_2_effect != null) {
                Singleton<SFXPlay>.Instance.StopSfx(__global_skill_2_effect);
                __global_skill_2_effect = null;
            }
        }
        if (this.mGlobalSkillTips.activeSelf) {
            this.mGlobalSkillTips.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as the slot 0 click, using usingSkillIds[1]. It starts the same shared lockout and
    /// disables both buttons.
    /// </summary>
    void BtnGlobalSkill1_OnClick() {
        var player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (!this.__cd_can_cast || !this.mGlobalSkill1CanCast) {
            return;
        }
        if (Singleton<UGCGlobalSkillMgr>.Instance.CheckCondition(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[1])) {
            Singleton<UGCGlobalSkillMgr>.Instance.CastUGCGlobalSkill(player.Position, Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds[1]);
            this.__cd_can_cast = false;
            this.__start_time = Time.time;
            this.mBtnGlobalSkill1.interactable = false;
            this.mBtnGlobalSkill0.interactable = false;
            this.mImgGlobalSkill0Mask.gameObject.SetActive(true);
            this.mImgGlobalSkill1Mask.gameObject.SetActive(true);
        }
        if (this.mGlobalSkillTips.activeSelf) {
            this.mGlobalSkillTips.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the dictionary key to a hero position by matching ref ids in AllHeroList. Positions 0
    /// to 2 each own one revive text, so a key found at position 3 or later, or not found at all,
    /// is ignored. Example: a key matching the third hero writes (int)NewValue into the third text.
    /// </summary>
    void OnActorReviveCDChange(DictionaryReplaceEvent<int, float> obj) {
        var heroIndex = -1;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++) {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorData.Refdata.Id == obj.Key) {
                heroIndex = i;
                break;
            }
        }
        if (heroIndex == -1) {
            return;
        }
        if (heroIndex == 0) {
            this.mMainHeroReviveTime.text = ((int)obj.NewValue).ToString();
        }
        else if (heroIndex == 1) {
            this.mSecondHeroReviveTime.text = ((int)obj.NewValue).ToString();
        }
        else if (heroIndex == 2) {
            this.mThirdHeroReviveTime.text = ((int)obj.NewValue).ToString();
        }
    }

    /// <summary>
    /// Uses the same id-to-position lookup as OnActorReviveCDChange. NewValue true shows that
    /// hero's revive countdown object and false hides it.
    /// </summary>
    void OnActorIsReviveStateChange(DictionaryReplaceEvent<int, bool> obj) {
        var heroIndex = -1;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++) {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorData.Refdata.Id == obj.Key) {
                heroIndex = i;
                break;
            }
        }
        if (heroIndex == -1) {
            return;
        }

        GameObject reviveCountDownGo = null;

        if (heroIndex == 0) {
            reviveCountDownGo = this.mMainHeroReviveGo;
        }
        if (heroIndex == 1) {
            reviveCountDownGo = this.mSecondHeroReviveGo;
        }
        if (heroIndex == 2) {
            reviveCountDownGo = this.mThirdHeroReviveGo;
        }
        if (reviveCountDownGo != null) {
            reviveCountDownGo.SetActive(obj.NewValue);
        }

    }

    /// <summary>
    /// Mirrors the biz flag onto the button state and mask. The ready effect starts only outside
    /// the lockout and only if none is already playing.
    /// </summary>
    void OnGlobalSkill0CanCastChange(bool canCast) {
        CatDebugger.Log("第一个全局技能的状态由：" + mGlobalSkill0CanCast + " 变为：" + canCast);
        this.mGlobalSkill0CanCast = canCast;
        this.mBtnGlobalSkill0.interactable = this.mGlobalSkill0CanCast;
        this.mImgGlobalSkill0Mask.gameObject.SetActive(!this.mGlobalSkill0CanCast);
        if (__cd_can_cast 
            && __global_skill_1_effect == null) {
            __global_skill_1_effect = Singleton<SFXPlay>.Instance.Play(mBtnGlobalSkill0.gameObject, 
                "E_UI_SkillReady", 1.0f, true, true);
        }
    }

    void OnGlobalSkill1CanCastChange(bool canCast) {
        CatDebugger.Log("第二个全局技能的状态由：" + mGlobalSkill1CanCast + " 变为：" + canCast);
        this.mGlobalSkill1CanCast = canCast;
        this.mBtnGlobalSkill1.interactable = this.mGlobalSkill1CanCast;
        this.mImgGlobalSkill1Mask.gameObject.SetActive(!this.mGlobalSkill1CanCast);
        if (__cd_can_cast 
            && __global_skill_2_effect == null) {
            __global_skill_2_effect = Singleton<SFXPlay>.Instance.Play(mBtnGlobalSkill1.gameObject,
                "E_UI_SkillReady", 1.0f, true, true);
        }
    }

    /// <summary>
    /// Acts once per whole-second change. At 30 seconds or less, the timer text alternates red on
    /// even seconds and white on odd ones (30 red, 29 white). Below 11, the big countdown shows the
    /// number and replays its animation. Because prevTime starts at 0, a first value that truncates
    /// to 0 is skipped.
    /// </summary>
    void OnFightCountDownTimeChange(float time) {
        var t = (int)time;
        if (prevTime != t) {
            prevTime = t;
            if (prevTime <= 30) {
                if (t % 2 == 0) {
                    mTxtTime.color = Color.red;
                }
                else {
                    mTxtTime.color = Color.white;
                }
            }
            if (prevTime < 11) {
                if (!this.mTxtTimeUpCountDown.gameObject.activeSelf) {
                    this.mTxtTimeUpCountDown.gameObject.SetActive(true);
                }
                SetTimeUpCoundDownText(prevTime.ToString());
                if (this.mTxtTimeUpCountDown.gameObject.animation != null) {
                    this.mTxtTimeUpCountDown.gameObject.animation.Play();
                }
            }
        }

        // The minutes-and-seconds text is refreshed on every event, not only when the whole second
        // changes.
        mTxtTime.text = TimeUtil.ConvertSecondsToFormatStringMS((int)time);
    }
    /// <summary>
    /// The raw time goes straight into the slider, so the slider's min and max in the prefab must
    /// match the biz's time range.
    /// </summary>
    void OnSendCountDownTimeChange(float time) {
        mSldRoundCoolDown.value = time;
    }

    /// <summary>
    /// The collection index chooses the slot. The card is activated before InitCtrl receives the
    /// biz, the card's ref data and the card itself.
    /// </summary>
    void OnAtkMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val) {
        this.m_AttackCard[val.Index].gameObject.SetActive(true);
        this.m_AttackCard[val.Index].InitCtrl(mUGCBattleBiz, val.Value.__refdata, val.Value);
    }

    /// <summary>
    /// The slot is not deactivated here. That is left to the card's OnRemove.
    /// </summary>
    void OnAtkMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val) {
        // 播放退场特效
        m_AttackCard[val.Index].OnRemove();
    }

    void OnDefMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val) {
        this.m_DefendCard[val.Index].gameObject.SetActive(true);
        this.m_DefendCard[val.Index].InitCtrl(mUGCBattleBiz, val.Value.__refdata, val.Value);
    }

    void OnDefMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val) {
        // 播放退场特效
        m_DefendCard[val.Index].OnRemove();
    }

    /// <summary>
    /// The tip is activated on the first press and from then on toggled by scale, so later presses
    /// and releases only change its size.
    /// </summary>
    void OnBuffIconPress() {
        if (!this.Go_PressTip.activeSelf) {
            this.Go_PressTip.SetActive(true);
        }
        this.Go_PressTip.transform.localScale = Vector3.one;
    }

    void OnBuffIconUp() {
        this.Go_PressTip.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Looks for a target for the particle cannon within the attack radius of ref data id 301.
    /// Candidates are the turrets of the front barrack when the defending headquarters has
    /// barracks, otherwise the headquarters' own turrets. If no target is found, pos stays zero and
    /// the alert effect is shown around the hero, but only when this slot's manager flag allows
    /// casting.
    /// </summary>
    void OnParticleCannon_Press() {
        var dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        var battleMgr = dungeon.BattleMgr as NewUGCBattleManager;
        Vector3 pos = Vector3.zero;
        var skillRef = RefUGCGlobalSkill.GetRefData(301);
        var localHero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
        float minDis = skillRef.AttackRadius;

        List<NewUGCBuilding> cornTurrents;
        if (battleMgr.defendHq.Barracks.Count > 0) {
            cornTurrents = (battleMgr.defendHq.Barracks.Peek() as NewUGCBarrack).Turrents;
        }
        else {
            cornTurrents = battleMgr.defendHq.Turrents;
        }
        // Keeps the closest turret strictly inside the radius. Example: radius 20 with turrets at
        // distances 15 and 8 selects the turret at 8 and sets minDis to 8.
        for (int i = 0; i < cornTurrents.Count; i++) {
            var dis = Vector3.Distance(cornTurrents[i].Position, localHero.Actor.transform.position);
            if (dis < minDis) {
                pos = cornTurrents[i].Position;
                minDis = dis;
            }
        }

        // The front barrack replaces the turret when it is at least as close as the current
        // minDis. With the turret at 8, a barrack at 8 wins. With no turret in range, the barrack
        // must be within the full radius.
        if (battleMgr.defendHq.Barracks.Count > 0) {
            var barrack = battleMgr.defendHq.Barracks.Peek() as NewUGCBarrack;
            if (barrack != null) {
                var dis = Vector3.Distance(barrack.Position, localHero.Actor.transform.position);
                if (dis <= minDis) {
                    pos = barrack.Position;
                }
            }
        }

        if (Go_UgcGlobalSkillWarningRang != null) {
            if (ParticleCannonIndex == 0) {
                if (pos == Vector3.zero
                    && Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value) {
                    Go_UgcGlobalSkillWarningRang.SetActive(true);

                    Go_UgcGlobalSkillWarningRang.transform.localScale = new Vector3(0.5f, 1, 0.5f);
                    Go_UgcGlobalSkillWarningRang.transform.SetParent(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                    Go_UgcGlobalSkillWarningRang.transform.localPosition = Vector3.zero;
                }
            }
            else if (ParticleCannonIndex == 1) {
                if (pos == Vector3.zero
                    && Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value) {
                    Go_UgcGlobalSkillWarningRang.SetActive(true);

                    Go_UgcGlobalSkillWarningRang.transform.localScale = new Vector3(0.5f, 1, 0.5f);
                    Go_UgcGlobalSkillWarningRang.transform.SetParent(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                    Go_UgcGlobalSkillWarningRang.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Hides the alert effect and detaches it from the hero, the same cleanup as the other
    /// press-end handlers.
    /// </summary>
    void OnParticleCannon_PressEnd() {
        if (Go_UgcGlobalSkillWarningRang != null) {
            Go_UgcGlobalSkillWarningRang.SetActive(false);
            Go_UgcGlobalSkillWarningRang.transform.SetParent(null);
        }
    }
}
