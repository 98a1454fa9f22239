/*
 * Shows both sides of an asynchronous PvP battle and enforces its time limit. OnInitGUI binds
 * controls, and AddSubscribe takes the AsyncBattleBiz and fills in names, powers and both hero
 * panels. OnAfterOpen wires the buttons, the PVPOVER message, the stage-entry event and the
 * countdown coroutine, and OnPreClose undoes each of these and disposes the hero panels. When the
 * countdown in biz reaches zero, the current stage is marked a defender win and timed out.
 */
using System.Collections;

using UnityEngine;

using UnityEngine.UI;
public class AsyncBattleWin : UIBaseWindow
{

    //左边队伍名称
    private GameObject Go_TeamInfo1;
    private Text textMyName;
    private Text txtMyPower;

    //右边队伍名称
    private GameObject Go_TeamInfo2;
    private Text textPlayerName;
    private Text txtPlayPower;

    //自动战斗按钮
    private Button Btn_AutoBattle;

    //跳过按钮
    private Button Btn_Skip;

    private Text Txt_Countdown;
    //Go_heroinfo
    private BattleTeamControl Go_HeroInfo1;

    private BattleTeamControl Go_HeroInfo2;


    private AsyncBattleBiz biz;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_TeamInfo1 = transform.Find("Go_TeamInfo1").gameObject;
        textMyName = UGUITool.GetChildControl<Text>(Go_TeamInfo1, "Go_PlayerName/Text_MyName");
        txtMyPower = UGUITool.GetChildControl<Text>(Go_TeamInfo1, "Go_PlayerPower/Text_PlayerPower");

        Go_TeamInfo2 = transform.Find("Go_TeamInfo2").gameObject;
        textPlayerName = UGUITool.GetChildControl<Text>(Go_TeamInfo2, "Go_PlayerName/Text_PlayerName");
        txtPlayPower = UGUITool.GetChildControl<Text>(Go_TeamInfo2, "Go_PlayerPower/Text_PlayerPower");

        Btn_AutoBattle = UGUITool.GetChildControl<Button>(gameObject, "Btn_AutoBattle");
        Btn_Skip = UGUITool.GetChildControl<Button>(gameObject, "Btn_Skip");

        Txt_Countdown = UGUITool.GetChildControl<Text>(gameObject, "Go_VS/Txt_Countdown");

        Go_HeroInfo1 = UGUITool.GetChildControl<BattleTeamControl>(gameObject, "Go_HeroInfo1");
        Go_HeroInfo2 = UGUITool.GetChildControl<BattleTeamControl>(gameObject, "Go_HeroInfo2");

    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as AsyncBattleBiz;

        InitInfo();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The opening label is fixed at 180 seconds regardless of biz.countdown, until
        // ShowCountDown's first tick replaces it.
        Txt_Countdown.text = GameMessage.GetLang("$Win_AsyncBattle_01", TimeUtil.ConvertSecondsToFormatStringMS(180));
    }

    void InitInfo()
    {
        textMyName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;	//这个名字是内部使用，这个是 团队名 
        // Own power comes from biz.CurPower; the opponent's name and power come from biz.Playinfo.
        txtMyPower.text = biz.CurPower.ToString();


        textPlayerName.text = biz.Playinfo.name;
        txtPlayPower.text = biz.Playinfo.combatPower.ToString();

        Go_HeroInfo1.Init();
        Go_HeroInfo2.Init();


    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_AutoBattle.onClick.AddListener(BtnAutoBattle_OnClick);
        Btn_Skip.onClick.AddListener(BtnSkip_OnClick);


        // A PVPOVER message stops the countdown, so a battle that has already ended cannot time
        // out afterwards.
        MsgSender.RegisterMsg(SendType.PVPOVER, StopCountDown);
        // Every stage entry opens CountDownWin; the handler is removed in OnPreClose.
        Singleton<BattleWinMgr>.Instance.EnterStageEvent += OnEnterStage;

        StartCoroutine("ShowCountDown");
    }

    void StopCountDown(params object[] _objs)
    {
        StopCoroutine("ShowCountDown");
    }

    void OnEnterStage(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.OpenWindow("CountDownWin");
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_AutoBattle.onClick.RemoveAllListeners();
        Btn_Skip.onClick.RemoveAllListeners();

        MsgSender.UnregisterMsg(SendType.PVPOVER, StopCountDown);
        Singleton<BattleWinMgr>.Instance.EnterStageEvent -= OnEnterStage;

        Go_HeroInfo1.Dispose();
        Go_HeroInfo2.Dispose();
    }

    IEnumerator ShowCountDown()
    {
        // After a three-second grace period, biz.countdown drops by one each second, so a value of
        // 180 times out about 183 seconds after opening. The biz field itself is decremented, so
        // any other reader sees the same value.
        yield return new WaitForSeconds(3f);
        while (biz.countdown > 0)
        {
            yield return new WaitForSeconds(1f);
            biz.countdown--;

            Txt_Countdown.text = GameMessage.GetLang("$Win_AsyncBattle_01", TimeUtil.ConvertSecondsToFormatStringMS(biz.countdown));

            if (biz.countdown == 0)
            {
                // The current stage must be an AsyncBattleDungeonStage; the result is set to
                // DefencerWin before Timeout is called.
                AsyncBattleDungeonStage stage = Singleton<StageMgr>.Instance.Stage as AsyncBattleDungeonStage;
                stage.CompleteType.Value = PVPCompleteType.DefencerWin;
                //自己失败跳转下一关
                stage.Timeout();
            }
        }
    }

    private void BtnAutoBattle_OnClick()
    {

    }

    private void BtnSkip_OnClick()
    {
        // Skipping is handed off to whatever listens for SKITPVPStage.
        MsgSender.SendMsg(SendType.SKITPVPStage);
    }

}
