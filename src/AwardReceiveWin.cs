/*
 * Shows items just acquired after first presenting each new hero in turn. On open, the three
 * containers are hidden and map input is turned off. AddSubscribe takes the AwardReceiveBiz from
 * windowBiz and starts Co_DrawAwardList. That coroutine steps through the hero queue one show at a
 * time, fills pooled ItemSlotCtrl slots under one of three grid layouts chosen by item count,
 * animates each slot, and finally sets canClick. canClick gates every close path: background,
 * continue text and Esc. On close, input and listeners are restored, and afterwards the biz gets
 * OnAfterClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 物品获取界面
/// </summary>

public class AwardReceiveWin : UIBaseWindow, IEscapeClickHandler
{
	private GridLayoutGroup gridAward;
	private GridLayoutGroup gridAward2;
	private GridLayoutGroup gridAward3;
	private GameObject goScroll;		//奖励容器一
	private GameObject goScroll2;		//奖励容器二
	private GameObject goScroll3;		//奖励容器三
	private Text txtTitle;
	private Text txtContinueTip;
	private Button btnBg;		//防误点
	private Button txtContinue;
	private RectTransform rect;

    /// <summary>
    /// Stays false until every item has animated, so early clicks and Esc are ignored.
    /// </summary>
    private bool canClick = false;
	
	private AwardReceiveBiz biz;

	/// <summary>
	/// True while a hero show runs; the show's completion callback sets it back to false.
	/// </summary>
	private bool pause = false;

	//用来缓存UI奖励
    private List<ItemSlotCtrl> itemSlotCtrlPool = new List<ItemSlotCtrl>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
		txtTitle = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BuildingItemDrop/Txt_DropItem");
		gridAward = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll/Go_Item");
		gridAward2 = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll2/Go_Item");
		gridAward3 = UGUITool.GetChildControl<GridLayoutGroup>(this.gameObject, "Go_BuildingItemDrop/Go_Scroll3/Go_Item");
		goScroll = transform.Find("Go_BuildingItemDrop/Go_Scroll").gameObject;
		goScroll2 = transform.Find("Go_BuildingItemDrop/Go_Scroll2").gameObject;
		goScroll3 = transform.Find("Go_BuildingItemDrop/Go_Scroll3").gameObject;
		txtContinueTip = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Continue");
		txtContinue = txtContinueTip.GetComponent<Button>();
		btnBg = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Bg");
		rect = goScroll3.transform.Find("Go_Item").GetComponent<RectTransform>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
		ReSetAwardList();
		// Input is turned off only outside UGCMode; OnPreClose turns it back on under the same
		// condition.
		if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode)
		{
			SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = false;
		}
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
		// Listeners added here are removed in OnPreClose, so reopening does not stack handlers.
		btnBg.onClick.AddListener(BtnEnsure_OnClick);
		txtContinue.onClick.AddListener(BtnEnsure_OnClick);
		Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_BuildingItemDrop_1", 1, true, WindowType.Modal, 0);
    }

    protected override void OnPreClose()
    {
		if(Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode)
		{
			SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = true;
		}
		btnBg.onClick.RemoveAllListeners();
		txtContinue.onClick.RemoveAllListeners();
		Singleton<SFXPlay>.Instance.Stop(this.gameObject);
        base.OnPreClose();
    }

	protected override void OnAfterClose()
	{
		base.OnAfterClose();
		this.biz.OnAfterClose();
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		this.biz = this.windowBiz as AwardReceiveBiz;
		this.txtTitle.text = (!string.IsNullOrEmpty(this.biz.title)) ? GameMessage.GetLang(this.biz.title) : GameMessage.GetLang("$Win_AwardReceive_01");
		// Copies heroList into a queue so the coroutine can dequeue it without changing the biz's
		// list.
		Queue<HeroInfo1> heroInfo1s = new Queue<HeroInfo1>(this.biz.heroList);
		
		this.StartCoroutine(this.Co_DrawAwardList(heroInfo1s, this.biz.GetPileUpAward()));
	}
	
	private void BtnEnsure_OnClick()
	{
		if (canClick)
			Singleton<UIWindowController>.Instance.CloseWindow(base.GetType().Name);
	}

	/// <summary>
	/// 重置奖励列表
	/// </summary>
	private void ReSetAwardList()
	{
		this.canClick = false;
		this.txtContinueTip.gameObject.SetActive(false);
		this.goScroll.SetActive(false);
		this.goScroll2.SetActive(false);
		this.goScroll3.SetActive(false);
	}

	/// <summary>
	/// 等待奖励列表加载，加载完延迟表现
	/// </summary>
	private IEnumerator Co_DrawAwardList(Queue<HeroInfo1> _heroQueue, List<Reward> _rewardList)
	{
		// Keeps looping while heroes remain or a show is still running. Each unpaused frame
		// dequeues one hero and starts its show, so heroes appear strictly one after another.
		while (_heroQueue.Count > 0 || this.pause)
		{
			if (!this.pause)
			{
				HeroInfo1 heroInfo = _heroQueue.Dequeue();
				SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.ShowNewHero(heroInfo._hero_id, heroInfo._star / 10, () => this.pause = false, false);
				this.pause = true;
			}
			yield return null;
		}

		int awardCount = _rewardList.Count;
		// With no rewards the window closes as soon as the hero shows finish.
		if (awardCount <= 0)
		{
			Singleton<UIWindowController>.Instance.CloseWindow(base.GetType().Name);
			yield break;
		}
        LoadItemCtrl(awardCount);
		//这个是用来对同一行的奖励图标设置父物体以达到动态排版
		Transform parent = null;
		// The count picks the layout: 3 items use the first container, 7 the second, 12 the third.
		this.goScroll.SetActive(awardCount <= 5); //道具数量不超过5时，按照第一行布局显示
		this.goScroll2.SetActive(awardCount > 5 && awardCount <= 10); //道具数量大于5且不超过10时，按照第二行布局显示
		this.goScroll3.SetActive(awardCount > 10); //道具数量大于10时，按照第三行布局显示
		if (awardCount <= 5)
			parent = this.gridAward.transform;
        else if (awardCount > 5 && awardCount <= 10)
            parent = this.gridAward2.transform;
        else
            parent = this.gridAward3.transform;

        // The pool can be larger than this reward list from an earlier open; surplus slots are
        // hidden.
        for (int i = 0; i < this.itemSlotCtrlPool.Count; i++)
        {
            if (i < _rewardList.Count)
            {
                this.itemSlotCtrlPool[i].gameObject.SetActive(true);
                this.itemSlotCtrlPool[i].Init(_rewardList[i], true, true);
                this.itemSlotCtrlPool[i].transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.zero);
            }
            else
                this.itemSlotCtrlPool[i].gameObject.SetActive(false);
        }
			
		//将第三行转回初始位置
		this.rect.localPosition = new Vector3(this.rect.localPosition.x, 0, 0);
		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < itemSlotCtrlPool.Count; i++)
		{
			// Only slots activated above are animated, each followed by the configured wait
			// (default 0).
			if(itemSlotCtrlPool[i].gameObject.activeInHierarchy)
			{
				itemSlotCtrlPool[i].PlayAnimation();
				Singleton<SFXPlay>.Instance.PlayUIEffect(this.itemSlotCtrlPool[i].gameObject, "E_Chouka_Qiubaozha_2", 1, false, winInfo.windowType, 0);
				// When the 11th, 16th and 21st slots animate, the third grid is scrolled by
				// another row.
				if (i == 10 || i == 15 || i == 20)
					this.StartCoroutine("Co_ChangeRect");
				yield return new WaitForSeconds(RefGeneral.GetFloatValue("AwardReceiveWinPlayAnimWaitTime", 0));
			}
		}

		this.txtContinueTip.gameObject.SetActive(true);
		this.txtContinueTip.text = RefLanguage.GetLanguage("ClickBlankClose").Content;
		this.canClick = true;
	}

	/// <summary>
	/// Moves the third grid up 180 units over 0.5 seconds. t = moveTime/totalTime falls from 1 to
	/// 0, and Mathf.Lerp clamps t, so y goes from pos to exactly pos+180. Starting at 0, it ends at
	/// 180.
	/// </summary>
	private IEnumerator Co_ChangeRect()
	{
		float moveTime = 0.5f;
		float totalTime = moveTime;
		Vector3 currentPos = this.rect.localPosition;
		float pos = currentPos.y;
		while (moveTime >= 0)
		{
			moveTime -= Time.deltaTime;
			this.rect.localPosition = new Vector3(this.rect.localPosition.x, Mathf.Lerp(pos + 180, pos, moveTime / totalTime), 0);
			yield return null;
		}
	}

    /// <summary>
    /// 根据当前奖励数量创建缓存池
    /// </summary>
    private void LoadItemCtrl(int _rewardCount)
    {
        GameObject rewardGO = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ItemDrop_Building", false);
        // Only the shortfall is instantiated: with 8 pooled slots and 12 rewards, 4 new slots are
        // created. They stay inactive and unparented until Co_DrawAwardList places them.
        if (this.itemSlotCtrlPool.Count < _rewardCount)
        {
            int diffCount = _rewardCount - this.itemSlotCtrlPool.Count;
            for (int i = 0; i < diffCount; i++)
            {
                GameObject go = Instantiate(rewardGO) as GameObject;
                this.itemSlotCtrlPool.Add(go.GetComponent<ItemSlotCtrl>());
                go.SetActive(false);
            }
        }
    }

	#region 按键实现
    // 按ESC键退出当前窗口
    public bool OnEscapeClick()
    {
        // Esc is ignored until the reward animation has finished and canClick is set.
        if (windowState == WindowState.Opened && canClick)
        {
            BtnEnsure_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
