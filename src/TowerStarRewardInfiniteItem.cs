/*
 * One recycled row in the tower star-reward list. Setting index looks up that reward through the
 * owning scroll rect's Biz and redraws the star count, up to three reward slots and the claim
 * state. Pressing the claim button sends a gain request through Biz unless the backpack is over
 * its stack limit. A successful reply redraws the same row and asks the scroll rect to slide by
 * one row. From Start to OnDestroy the row is subscribed to Biz's reconnect event, if Biz exists
 * at Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TowerStarRewardInfiniteItem : InfiniteItem
{
	private int __index;
	private TowerStarRewardScrollRect starRewardScrollRect;
	private Text txtStarNum;
	private GameObject[] Go_RewardArr;
	private Button btnGain;
	private Text txtHasGain;
	private StarRewardInfo __starRewardInfo;
	private ITowerModel dataModel;

	public int index
	{
		get
		{
			return this.__index;
		}
		set
		{
			// Every assignment redraws the row, even when the value is unchanged. Biz must already
			// be set on the scroll rect, because the redraw reads from it.
			this.__index = value;
			this.OnStarIndexChange(this.__index);
		}
	}

	private void OnStarIndexChange(int _index)
	{
		StarRewardInfo rewardInfo = this.starRewardScrollRect.Biz.GetRewardInfoByIndex(_index);
		// A missing entry leaves both the previous display and __starRewardInfo untouched.
		if (rewardInfo == null)
		{
			return;
		}
		this.__starRewardInfo = rewardInfo;
		this.txtStarNum.text = rewardInfo.starNum.ToString();
		// There are only three slots, so any rewards past the third are not shown. quanlity is
		// read at the same index as reward, so it needs at least as many entries.
		for (int i = 0; i < this.Go_RewardArr.Length; i++)
		{
			if (i < rewardInfo.refTowerStarReward.reward.Count)
			{
				this.Go_RewardArr[i].SetActive(true);
				this.Go_RewardArr[i].GetComponent<ItemSlotCtrl>().Init(rewardInfo.refTowerStarReward.reward[i], rewardInfo.refTowerStarReward.quanlity[i], true);
			}
			else
			{
				this.Go_RewardArr[i].SetActive(false);
			}
		}
		// A reached star count shows the claim button until the reward is gained and the received
		// label after that. An unreached count hides both and paints the number red. Example: with
		// TotalStars 12 and starNum 15, the row is red and has no button.
		if (rewardInfo.starNum <= this.dataModel.TotalStars)
		{
			this.btnGain.gameObject.SetActive(!rewardInfo.gained);
			this.txtHasGain.gameObject.SetActive(rewardInfo.gained);
			this.txtStarNum.color = Color.white;
		}
		else
		{
			this.btnGain.gameObject.SetActive(false);
			this.txtHasGain.gameObject.SetActive(false);
			this.txtStarNum.color = Color.red;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.starRewardScrollRect = (TowerStarRewardScrollRect)this.scrollRect;
		this.txtStarNum = UGUITool.GetChildControl<Text>(base.gameObject, "Go_StarNum/Txt_Num");
		this.Go_RewardArr = new GameObject[3];
		this.Go_RewardArr[0] = base.transform.Find("Go_RewardList/Go_Reward0").gameObject;
		this.Go_RewardArr[1] = base.transform.Find("Go_RewardList/Go_Reward1").gameObject;
		this.Go_RewardArr[2] = base.transform.Find("Go_RewardList/Go_Reward2").gameObject;
		this.btnGain = UGUITool.GetChildControl<Button>(base.gameObject, "Btn_Receive");
		this.txtHasGain = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_HasReceived");
		this.btnGain.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnGainStarReward));
		this.dataModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
	}

	protected override void Start()
	{
		base.Start();
		if (this.starRewardScrollRect.Biz != null)
		{
			this.starRewardScrollRect.Biz.OnReconnected += new Action(this.Reconnected);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.starRewardScrollRect.Biz != null)
		{
			this.starRewardScrollRect.Biz.OnReconnected -= new Action(this.Reconnected);
		}
	}

	private void Reconnected()
	{
	}

	private void OnGainStarReward()
	{
		if (this.__starRewardInfo != null && !this.__starRewardInfo.gained && this.starRewardScrollRect.Biz != null)
		{
			// When the item stack limit is exceeded, only a tip is shown and no request is sent.
			// Otherwise starNum is passed to the request as a ushort.
			if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
			{
				GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
			}
			else
			{
				this.starRewardScrollRect.Biz.TowerQueryGainStarReward((ushort)this.__starRewardInfo.starNum, new Action<bool>(this.GainStarRewardCallBack));
			}
		}
	}

	private void GainStarRewardCallBack(bool _ok)
	{
		if (!_ok)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GetRewardFailed"), 200f, 1f);
		}
		else
		{
			// The same index is redrawn so that the row picks up its new claim state, and then the
			// list slides by one row.
			this.OnStarIndexChange(this.__index);
			this.starRewardScrollRect.GetRewardMoveScrollRect();
		}
	}
}
