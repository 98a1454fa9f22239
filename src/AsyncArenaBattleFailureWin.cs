/*
 * Shows the defeat screen after an asynchronous battle and picks one of three result panels based
 * on the business object the window was opened with. OnInitGUI caches child controls by hierarchy
 * path. OnAfterOpen casts windowBiz to the duelist, UGC or arena-fail type, shows the matching
 * panel, fills in names and head icons, and starts animations for the numeric values. Each
 * animated value is wrapped in a TextInfo and passed to CO_EnarningShrink, which starts
 * CO_EnarningValuceAnim when it finishes. Button listeners added on open are removed in
 * OnPreClose, and the confirm button leaves the stage by a different route for duelist battles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AsyncArenaBattleFailureWin : UIBaseWindow 
{
    private Button Btn_Data;
    private Button Btn_Confirm;
    private GameObject Go_BoomEffect;

    //ugc战斗失败
    private GameObject Go_UGCBattle;
    private Text Txt_Ugc_Coin;
    private Text txt_ugc_curScore;

    private Text txt_enemyName;      //敌人名
    private Text txt_playerName;     //玩家名

    private Image img_playerIcon;    //玩家图标
    private Image img_enemyIcon;     //敌人图标

    //决斗者战斗失败
    private GameObject go_duelistBattle;
    private Text txt_curScore_duelist;

    private GameObject go_extraScore;
    private Text txt_extraScore_duelist;

    private Text text_nextTitleScore_duelist;
    private GameObject go_coin;
    private Text txt_coin;

    private NewUGCBattleResBiz ugcBattleResBiz;
    private DuelistBattleResBiz duelistBattleResBiz;

    //峡谷竞技场战斗失败
    private GameObject go_AsyncArena;
    private Text arean_coin;
    private Text arena_Rank;
    private Image Img_GradeIcon;

    private AsyncBattleFailBiz failBiz;
    /// <summary>
    /// True only when windowBiz was a DuelistBattleResBiz. OnAfterOpen checks this before the other
    /// modes, and On_BtnConfirm uses it to choose how to quit.
    /// </summary>
    private bool IsDuelist
    {
        get { return duelistBattleResBiz != null; }
    }

    /// <summary>
    /// The name and icon controls under Go_PeakBattle are shared by all three modes, while each
    /// mode has its own panel root. Every path here must match the prefab hierarchy.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Data = UGUITool.GetChildControl<Button>(gameObject, "Btn_Data");
        Btn_Confirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
        Go_BoomEffect = transform.Find("Failure/Go_BoomEffect").gameObject;
        Go_UGCBattle = transform.Find("Go_UGCBattle").gameObject;
        Txt_Ugc_Coin = UGUITool.GetChildControl<Text>(Go_UGCBattle, "Go_Coin/Txt_Coin");
        txt_ugc_curScore = UGUITool.GetChildControl<Text>(Go_UGCBattle, "Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum");

        txt_enemyName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_Name");
        txt_playerName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_Name");

        img_playerIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        img_enemyIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");

        go_duelistBattle = transform.FindChild("Go_DuelistBattle").gameObject;
        txt_curScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_Rank/Go_CurrentRank/Txt_CurrentRankNum");
        go_extraScore = transform.FindChild("Go_DuelistBattle/Go_Rank/Go_ExtraRank").gameObject;
        txt_extraScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_Rank/Go_ExtraRank/Txt_RankNum");
        text_nextTitleScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_NextRank/Txt_NextRankNum");
        go_coin = transform.Find("Go_DuelistBattle/Go_Coin").gameObject;
        txt_coin = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_Coin/Txt_Coin");

        go_AsyncArena = transform.Find("Go_AsyncArena").gameObject;
        arean_coin = UGUITool.GetChildControl<Text>(go_AsyncArena, "Go_Coin/Txt_Coin");
        arena_Rank = UGUITool.GetChildControl<Text>(go_AsyncArena, "Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum");
        Img_GradeIcon = UGUITool.GetChildControl<Image>(go_AsyncArena, "Go_RankUp/Img_GradeIcon");

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Each as-cast leaves its field null when windowBiz is not that type. The if-chain below
        // tests duelist first, then UGC, then arena, so only the first match fills the screen.
        ugcBattleResBiz = windowBiz as NewUGCBattleResBiz;
        duelistBattleResBiz = windowBiz as DuelistBattleResBiz;
        failBiz = windowBiz as AsyncBattleFailBiz;

        // Listeners are added on every open and cleared in OnPreClose, so each open/close cycle
        // leaves one handler per button.
        Btn_Data.interactable = true;
        Btn_Data.onClick.AddListener(On_BtnData);
        Btn_Confirm.onClick.AddListener(On_BtnConfirm);
        if (IsDuelist)
        {
            Go_UGCBattle.SetActive(false);
            go_duelistBattle.SetActive(true);
            go_AsyncArena.SetActive(false);

            txt_playerName.text = duelistBattleResBiz.MyName;
            txt_enemyName.text = duelistBattleResBiz.EnemyName;

            // GetRefData can return null here, and an empty sprite name is passed to SetSprite
            // instead of dereferencing it.
            RefActor myActor = RefActor.GetRefData(duelistBattleResBiz.MyIcon);
            RefIcon.SetSprite(img_playerIcon, myActor == null ? string.Empty : myActor.HeadIcon);

            RefActor enemyActor = RefActor.GetRefData(duelistBattleResBiz.EnemyIcon);
            RefIcon.SetSprite(img_enemyIcon, enemyActor == null ? string.Empty : enemyActor.HeadIcon);

            txt_curScore_duelist.text = duelistBattleResBiz.Score.ToString();
            // Only a negative AddScore shows the lost-score row, and its magnitude is displayed.
            // For example, -15 shows "15". The row is hidden explicitly when there is no loss.
            if (duelistBattleResBiz.AddScore < 0)
            {
                go_extraScore.SetActive(true);
                txt_extraScore_duelist.text = Mathf.Abs(duelistBattleResBiz.AddScore).ToString();
            }
            else
            {
                go_extraScore.SetActive(false);
            }
            text_nextTitleScore_duelist.text = duelistBattleResBiz.NextTitleScore.ToString();

            // The coin row appears only for a positive reward and is hidden otherwise, so a reward
            // of 0 shows no coin row.
            if (duelistBattleResBiz.RewardGold > 0)
            {
                go_coin.SetActive(true);
                txt_coin.text = duelistBattleResBiz.RewardGold.ToString();
            }
            else
            {
                go_coin.SetActive(false);
            }
        }
        else if(ugcBattleResBiz != null)
        {
            Go_UGCBattle.SetActive(true);
            go_duelistBattle.SetActive(false);
            go_AsyncArena.SetActive(false);
            txt_playerName.text = ugcBattleResBiz.MyName;
            txt_enemyName.text = ugcBattleResBiz.EnemyName;
            RefActor myActor = RefActor.GetRefData(ugcBattleResBiz.MyIcon);
            RefIcon.SetSprite(img_playerIcon, myActor == null ? string.Empty : myActor.HeadIcon);

            RefActor enemyActor = RefActor.GetRefData(ugcBattleResBiz.EnemyIcon);
            RefIcon.SetSprite(img_enemyIcon, enemyActor == null ? string.Empty : enemyActor.HeadIcon);

            Txt_Ugc_Coin.text = ugcBattleResBiz.Gold.ToString();
            // The data window is opened with duelistBattleResBiz, which is null in this branch, so
            // the button is hidden.
            Btn_Data.gameObject.SetActive(false);
            TextInfo gold = new TextInfo(ugcBattleResBiz.Gold, Txt_Ugc_Coin);
            // The UGC score comes from CharacterMgr and is written directly without animation. The
            // gold text set above is overwritten by the coroutine.
            txt_ugc_curScore.text = Singleton<CharacterMgr>.Instance.UgcScore.Value.ToString();
            // Coroutines are started by method name, so renaming CO_EnarningShrink requires
            // changing these strings too.
            StartCoroutine("CO_EnarningShrink", gold);
        }
        else if(failBiz != null)
        {
            Go_UGCBattle.SetActive(false);
            go_duelistBattle.SetActive(false);
            go_AsyncArena.SetActive(true);
            txt_playerName.text = failBiz.MyName;
            txt_enemyName.text = failBiz.enemyAsyncTeamInfo.OpponentName;
            RefActor myActor = RefActor.GetRefData(failBiz.MyIcon);
            RefIcon.SetSprite(img_playerIcon, myActor == null ? string.Empty : myActor.HeadIcon);

            RefActor enemyActor = RefActor.GetRefData(failBiz.enemyAsyncTeamInfo.Icon);
            RefIcon.SetSprite(img_enemyIcon, enemyActor == null ? string.Empty : enemyActor.HeadIcon);
            // The sprite name is built from the stage number, so stage 3 gives "Icon_Grade_3".
            RefIcon.SetSprite(Img_GradeIcon, string.Format("Icon_Grade_{0}", failBiz.mMyStage));

            TextInfo gold = new TextInfo(failBiz.goldReward, arean_coin);
            StartCoroutine("CO_EnarningShrink", gold);
            int MyRank = failBiz.rank;
            // Rank uses the same animation as gold, so a rank of 0 or below shows the
            // out-of-leaderboard text instead of a number.
            TextInfo rank = new TextInfo(MyRank, arena_Rank);
            StartCoroutine("CO_EnarningShrink", rank);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // RemoveAllListeners also drops any handler other code attached to these buttons.
        Btn_Data.onClick.RemoveAllListeners();
        Btn_Confirm.onClick.RemoveAllListeners();
    }

    void On_BtnData()
    {
        // Raycasts on the button are blocked for half a second, so a quick second tap does not
        // open the data window twice.
        UGUITool.IgnoreRaycast(Btn_Data.gameObject, 0.5f);
        Singleton<UIWindowController>.Instance.OpenWindow(
            "BattleDateInfoWin", duelistBattleResBiz, null);
    }

    private void On_BtnConfirm()
    {
        if (IsDuelist)
        {
            // When the current stage is not a DungeonStage, the confirm tap does nothing.
            DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if(dungeonStage != null)
            {
                // The quit callback _cb is invoked only after the duelist main window has opened
                // and ResourceWin and MainWin are closed, so leaving the stage finishes after
                // those UI changes.
                dungeonStage.QuitStage(-1, (_cb) =>
                {
                    DuelistMainBiz.OpenDuelistMainWin(() =>
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                        _cb();
                    });
                });
            }
        }
        else
        {
            // Non-duelist modes leave the stage by sending a QuitStage message rather than calling
            // the stage directly.
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }

    void PlayBoomEffect()
    {
        if (Go_BoomEffect == null) { return; }
        // Stopping first makes a repeated call restart the effect on the same object.
        Singleton<SFXPlay>.Instance.Stop(Go_BoomEffect);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect, "E_UI_BattleFailure_1", 100f, true, WindowType.Normal, 0);
    }
    /// <summary>
    /// A value of 0 or below shows the localized OutLeaderboard text and ends. Otherwise the text
    /// reads "0" and shrinks from 1.5x to normal scale over 0.3 seconds before the count-up starts.
    /// </summary>
    private IEnumerator CO_EnarningShrink(TextInfo _info)
    {
        if (_info.EndValue <= 0)
        {
            _info.ShowText.text = GameMessage.GetLang("OutLeaderboard");
        }
        else
        {
            _info.ShowText.text = "0";
            float startScale = 1.5f;
            _info.ShowText.transform.localScale = Vector3.one * startScale;
            float duration = 0.3f;
            float timer = 0f;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                // The clamp makes the last step land exactly on the duration. For example, a timer
                // at 0.28 plus a frame of 0.05 gives 0.33, which is clamped to 0.3, so the scale
                // ends at exactly 1 and the loop exits.
                timer = Mathf.Clamp(timer, 0f, duration);
                _info.ShowText.transform.localScale = Vector3.Lerp(Vector3.one * startScale, Vector3.one, timer / duration);
                yield return null;
            }
            // The count-up begins only after the shrink completes, so the number stays at "0"
            // while it scales.
            StartCoroutine("CO_EnarningValuceAnim", _info);
        }
    }

    private IEnumerator CO_EnarningValuceAnim(TextInfo _info)
    {
        float value = 0f;
        float duration = 1f;
        float timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, duration);
            // The value is interpolated linearly over one second and truncated for display. For an
            // EndValue of 200, a timer at 0.25 shows "50".
            value = Mathf.Lerp(0f, _info.EndValue, timer / duration);
            _info.ShowText.text = ((int)value).ToString();
            yield return null;
        }
        // The final write shows the target value regardless of frame timing, truncated to an
        // integer.
        _info.ShowText.text = ((int)_info.EndValue).ToString();
    }
}
/// <summary>
/// Pairs a target number with the Text it animates. Integer gold and rank values widen to float on
/// construction. Being a struct, a copy is handed to each coroutine.
/// </summary>
public struct TextInfo
{
    public float EndValue;
    public Text ShowText;
    public TextInfo(float _endValue, Text _ShowText)
    {
        this.EndValue = _endValue;
        this.ShowText = _ShowText;
    }
}
