/*
 * Plays a chest-opening reveal of up to two reward items after a battle and closes on a click once
 * the reveal has finished. OnAfterOpen wires three buttons but keeps them hidden, clears the close
 * flag and starts the PlayEffect coroutine. That coroutine plays the chest and background effects,
 * waits configured delays, fills the item slots from the window's BattleDrawBiz and tweens the
 * item group into view. AddSubscribe stores that biz and watches the draw count from
 * IAsyncBattleResultData, which can also allow closing. OnPreClose detaches the buttons, destroys
 * the effects and puts the item group back where it started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleDrawWin : UIBaseWindow, IPointerClickHandler, IEventSystemHandler, IEscapeClickHandler
{
    /// <summary>
    /// Number of item slots, Go_Item0 and Go_Item1; items past the second in the biz list are not
    /// shown.
    /// </summary>
    private const int MaxItem = 2;

    private Text txtClickTip;

    private Button btnAgain;

    private Button btnBack;

    private Button btnNext;

    private IAsyncBattleResultData iAsyncBattleResultData;

    /// <summary>
    /// Gates OnPointerClick: set at the end of PlayEffect or by HideOverTips, cleared on open and
    /// by the click that closes.
    /// </summary>
    private bool isCanClosed;

    private GameObject goChest;

    private GameObject goBgEffect;

    private GameObject chestgo;

    private GameObject bggo;

    private GameObject GoItemlist;

    private BattleDrawBiz Biz;

    private List<GameObject> Itemlist = new List<GameObject>();

    private List<ItemStack> Getitem = new List<ItemStack>();

    private Vector3 DefaultPos;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtClickTip = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_ClickTip");
        this.btnAgain = UGUITool.GetChildControl<Button>(base.gameObject, "Btn_Again");
        this.btnBack = UGUITool.GetChildControl<Button>(base.gameObject, "Btn_Back");
        this.btnNext = UGUITool.GetChildControl<Button>(base.gameObject, "Btn_Next");
        this.goChest = base.transform.Find("Go_Chest").gameObject;
        this.goBgEffect = base.transform.Find("Go_BgEffect").gameObject;
        this.GoItemlist = base.transform.Find("Go_BgEffect/Go_Item").gameObject;
        for (int i = 0; i < MaxItem; i++)
        {
            string path = string.Format("Go_BgEffect/Go_Item/Go_Item{0}", i);
            Itemlist.Add(base.transform.Find(path).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.btnAgain.onClick.AddListener(new UnityAction(this.On_BtnAgain));
        this.btnBack.onClick.AddListener(new UnityAction(this.On_BtnBack));
        this.btnNext.onClick.AddListener(new UnityAction(this.On_BtnNext));
        this.isCanClosed = false;
        txtClickTip.gameObject.SetActive(false);
        this.ButtonChange(false);
        DefaultPos = GoItemlist.transform.position;
        // Started by name, so the coroutine method must keep the name PlayEffect for this call to
        // find it.
        base.StartCoroutine("PlayEffect");
    }

    private IEnumerator PlayEffect()
    {
        // Picks effect lifetimes by aspect ratio: 1024x768 gives 1.3333, within 0.01 of 4/3, so
        // the chest and background effects last 3.75 and 3 seconds; 1920x1080 gives 1.7778 and
        // uses 5 and 4 seconds.
        if (Mathf.Abs((float)Screen.width / (float)Screen.height - 4f / 3f) <= 0.01f)
        {
            chestgo = Singleton<SFXPlay>.Instance.PlayUIEffect(this.goChest, "UI_ChestsEffect_1", 3.75f, false, winInfo.windowType, 0);
            // Delays are read from RefGeneral with 0 as the given default.
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("Chestsblink", 0f));
            this.bggo = Singleton<SFXPlay>.Instance.PlayUIEffect(this.goBgEffect, "UI_ChestsEffect_2", 3f, false, winInfo.windowType, 0);
        }
        else
        {
            chestgo = Singleton<SFXPlay>.Instance.PlayUIEffect(this.goChest, "UI_ChestsEffect_1", 5f, false, winInfo.windowType, 0);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("Chestsblink", 0f));
            this.bggo = Singleton<SFXPlay>.Instance.PlayUIEffect(this.goBgEffect, "UI_ChestsEffect_2", 4f, false, winInfo.windowType, 0);
        }
        this.Getitem.Clear();
        this.Getitem.AddRange(Biz.Getitem);
        // Biz.Getitem is copied before this wait, so the slots show the list as it stood at this
        // point.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("ChestsblinkToGet", 0f));

        for (int i = 0; i < MaxItem; ++i)
        {
            if (this.Getitem.Count > i)
            {
                this.Itemlist[i].GetComponent<DrawItem>().Init(this.Getitem[i]);
                this.Itemlist[i].SetActive(true);
            }
            else
            {
                this.Itemlist[i].SetActive(false);
            }
        }

        // Read again right before the move, so the restore in OnPreClose returns the group to its
        // position from before the tween.
        DefaultPos = GoItemlist.transform.position;
        // A single item fills only Go_Item0, and the group then moves by (1,2,0); with two items
        // it moves by (0,2,0), straight up.
        Vector3 movepos = (this.Getitem.Count == 1 ? new Vector3(1f, 2f, 0f) : new Vector3(0f, 2f, 0f));
        this.GoItemlist.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        iTween.ScaleTo(GoItemlist, iTween.Hash(new object[]
		{
			"x",
			1,
			"y",
			1,
			"z",
			1,
			"time",
			0.5f,
			"EaseType",iTween.EaseType.linear,
		}));
        iTween.MoveTo(this.GoItemlist, iTween.Hash(new object[]
		{
			"position",
			this.GoItemlist.transform.position+ movepos,
			"EaseType",iTween.EaseType.linear,
			"time",
			0.4f
		}));
        // The 0.5 second wait matches the scale tween, which outlasts the 0.4 second move, so both
        // have finished before the tip shows and clicks can close the window.
        yield return new WaitForSeconds(0.5f);
        txtClickTip.gameObject.SetActive(true);
        isCanClosed = true;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        WinMsg.SendMsg(WinMsgType.PvpGetItem);
    }

    private void ButtonChange(bool _isaction)
    {
        btnAgain.gameObject.SetActive(_isaction);
        btnBack.gameObject.SetActive(_isaction);
        btnNext.gameObject.SetActive(_isaction);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        btnAgain.onClick.RemoveAllListeners();
        btnNext.onClick.RemoveAllListeners();
        // Closing mid-animation still restores the default position saved on open.
        this.GoItemlist.transform.position = DefaultPos;
        if (chestgo != null)
        {
            UnityEngineExtends.Destroy(chestgo);
        }
        if (bggo != null)
        {
            UnityEngineExtends.Destroy(bggo);
        }

        for (int i = 0; i < this.Itemlist.Count; ++i)
        {
            this.Itemlist[i].SetActive(false);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as BattleDrawBiz;
        iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
        subscribe.Add(iAsyncBattleResultData.GetDrawNum().Subscribe<int>(x => { HideOverTips(x); }));
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void On_BtnAgain()
    {
        UGUITool.IgnoreRaycast(this.btnAgain.gameObject, 1f);
        MsgSender.SendMsg(SendType.ReStartBattle);
    }

    private void On_BtnBack()
    {
        UGUITool.IgnoreRaycast(this.btnBack.gameObject, 1f);
        MsgSender.SendMsg(SendType.QuitStage);
    }

    private void On_BtnNext()
    {
        UGUITool.IgnoreRaycast(this.btnNext.gameObject, 1f);
        // Only a LevelChallenge with a current stage is checked: posChallenge 0 shows the
        // NoNextStage tip and stays, the chapter's last challenge quits the stage, and every other
        // case, including other dungeon types, enters the next stage.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge &&
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null)
        {
            RefChallenge challenge = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
            if (challenge.posChallenge == 0)
            {
                GameMessage.TipsMessage(RefLanguage.GetLanguage("NoNextStage").Content, 200f, 1f);
                return;
            }
            ChapterModel interface2 = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (interface2.IsLastChallengeOfChapter(challenge.id))
            {
                MsgSender.SendMsg(SendType.QuitStage);
                return;
            }
        }
        MsgSender.SendMsg(SendType.EnterNextStage);
    }

    /// <summary>
    /// A draw count of zero or less allows closing even if PlayEffect has not reached its end;
    /// positive counts are ignored.
    /// </summary>
    private void HideOverTips(int _num)
    {
        if (_num > 0)
        {
            return;
        }
        isCanClosed = true;
    }

    /// <summary>
    /// With a count of zero or less, shows the three buttons and hides the click tip; positive
    /// counts change nothing.
    /// </summary>
    private void PveHideOverTips(int _num)
    {
        if (_num > 0)
        {
            return;
        }
        this.ButtonChange(true);
        txtClickTip.gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isCanClosed)
        {
            return;
        }
        // Cleared before closing, so a second click arriving before the window closes does
        // nothing.
        isCanClosed = false;
        UnityEngineExtends.Destroy(this.chestgo);
        UnityEngineExtends.Destroy(this.bggo);
        Singleton<UIWindowController>.Instance.CloseWindow(base.GetType().FullName, true);
    }

    public bool OnEscapeClick()
    {
        // Closes whatever the window state and always reports the press as handled.
        Singleton<UIWindowController>.Instance.CloseWindow(base.GetType().FullName, true);
        return true;
    }
}
