/*
 * Turns equipment shards into equipment. On open, RefreshWindow reads the shard stack from
 * RecycleBiz.compoundItemStack. It fills the shard and result icons, the unit cost and the batch
 * cost, and sets oneCost and shardEnough. Both compound buttons go through CompoundHandle, which
 * checks gold and then shards before sending the compose request. On success the stack is re-read
 * from ItemManager and the effect plays. After a delay this window closes and AwardReceiveWin
 * opens with the gained items. The shard button hands off to ItemAcquiringWayWin, which reopens
 * this window through ClosedAction.
 */
using System.Collections;
using NetClient;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备合成界面
/// </summary>
public class BackPackEquipCompoundWin : UIBaseWindow, IEscapeClickHandler 
{
	private ItemStack equipShard;

	private GameObject goConnent;
	private Image imgEquipIconBg;
	private Image imgEquipIcon;
	private Image imgEquipQualityFrame;
	private Text txtEquipName;

	private Image imgShardIconBg;
	private Image imgShardIcon;
	private Image imgShardQualityFrame;
	private Text txtShardName;
	private Text txtCompoundDesc;
	private Text txtShardNum;
	
	private Button btngoShard;
	private Button btnCompound;
	private Button btnCompoundAll;
	private Text txtOnePrice;
	private Text txtTotalPrice;

	/// <summary>
	/// Set only in RefreshWindow; if that returns before reaching it, the previous value (0 at
	/// first) remains.
	/// </summary>
	private int oneCost;        //单个装备碎片消耗的金币数量
	/// <summary>
	/// True when at least one shard is held; it is not compared with the shards needed per
	/// compound.
	/// </summary>
	private bool shardEnough = true;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		this.goConnent = this.transform.Find("Go_EquipCompound").gameObject;
		this.imgEquipIconBg = UGUITool.GetChildControl<Image>(goConnent, "Go_Icon/Img_Bg");
		this.imgEquipIcon = UGUITool.GetChildControl<Image>(goConnent, "Go_Icon/Img_Icon");
		this.imgEquipQualityFrame = UGUITool.GetChildControl<Image>(goConnent, "Go_Icon/Img_Frame");
		this.txtEquipName = UGUITool.GetChildControl<Text>(goConnent, "Go_Icon/Go_Name/Txt_Name");

		this.imgShardIconBg = UGUITool.GetChildControl<Image>(goConnent, "Go_Shard/Img_Bg");
		this.imgShardIcon = UGUITool.GetChildControl<Image>(goConnent, "Go_Shard/Img_Icon");
		this.imgShardQualityFrame = UGUITool.GetChildControl<Image>(goConnent, "Go_Shard/Img_Frame");
		this.txtShardName = UGUITool.GetChildControl<Text>(goConnent, "Go_Shard/Txt_Name");
		this.txtShardNum = UGUITool.GetChildControl<Text>(goConnent, "Go_Shard/Txt_Num");
		this.txtCompoundDesc = UGUITool.GetChildControl<Text>(goConnent, "Go_Arrow/Go_Tip/Txt_Tip");

		this.btnCompound = UGUITool.GetChildControl<Button>(this.goConnent, "Btn_Compound");
		this.btngoShard = UGUITool.GetChildControl<Button>(this.goConnent, "Go_Shard");
		this.btnCompoundAll = UGUITool.GetChildControl<Button>(this.goConnent, "Btn_Compound5");
		this.txtOnePrice = UGUITool.GetChildControl<Text>(this.goConnent, "Go_Cost/Txt_Num");
		this.txtTotalPrice = UGUITool.GetChildControl<Text>(this.goConnent, "Go_Cost5/Txt_Num");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
		// Listeners are removed again in OnPreClose, so each open has exactly one handler per
		// button.
		this.btnCompound.onClick.AddListener(this.BtnCompound_OnClick);
		this.btnCompoundAll.onClick.AddListener(this.BtnCompoundAll_OnClick);
		this.btngoShard.onClick.AddListener(this.BtngoShard_OnClick);

		this.RefreshWindow();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();
		this.btnCompound.onClick.RemoveAllListeners();
		this.btnCompoundAll.onClick.RemoveAllListeners();
		this.btngoShard.onClick.RemoveAllListeners();
		// Stops the effect that CompoundSuccessHandler starts on the equipment icon.
		Singleton<SFXPlay>.Instance.Stop(this.imgEquipIcon.gameObject, "E_Resolve_1");
	}

	/// <summary>
	/// 刷新窗口显示,设置相关信息
	/// </summary>
	private void RefreshWindow()
	{
		this.equipShard = RecycleBiz.compoundItemStack;

		// With no stack set, every text and icon keeps what an earlier open showed.
		if (this.equipShard == null)
			return;
		RefUniformItem shardData = this.equipShard.Item.UniformRefdata;
		// Sprite names come from the quality, e.g. Quality 3 gives "equipQualityBG_3".
		RefIcon.SetSprite(this.imgShardIconBg, string.Format("equipQualityBG_{0}", shardData.Quality));
		if (!string.IsNullOrEmpty(shardData.Icon))
		{
			RefIcon.SetSprite(this.imgShardIcon, shardData.Icon);
			// Frame types other than Normal and Shard leave the frame sprite unchanged.
			if ((ItemFrameType)shardData.FrameType == ItemFrameType.Normal)
				RefIcon.SetSprite(this.imgShardQualityFrame, string.Format("equipQualityFrame_{0}", shardData.Quality));
			else if ((ItemFrameType)shardData.FrameType == ItemFrameType.Shard)
				RefIcon.SetSprite(this.imgShardQualityFrame, string.Format("shardQualityFrame_{0}", shardData.Quality));
		}
		this.txtShardName.text = GameMessage.GetLang(shardData.Name);
		this.txtShardNum.text = this.equipShard.Count.ToString();

		RefEquipShard equipShardData = RefEquipShard.GetRefdata(shardData.ItemID);
		// Without shard data, the costs and the equipment side are not updated.
		if (equipShardData == null)
			return;
        oneCost = equipShardData.CostGold;
		this.txtCompoundDesc.text = "<color=yellow>" + string.Format(GameMessage.GetLang("CompoundItem"), equipShardData.ShardCount) + "</color>";
		this.txtOnePrice.text = (Singleton<CurrencyMgr>.Instance.GoldCount.Value < this.oneCost ? "<color=red>" : "<color=white>") + this.oneCost + "</color>";
		// Batch cost example: 23 shards at ShardCount 10 gives 2 compounds. 500 gold at CostGold
		// 100 affords 5. The smaller value, 2, gives 200 gold. With only 5 shards the minimum is
		// 0, and Mathf.Max lifts it to 1, so one unit's cost is shown.
		int compoundCount = this.equipShard.Count.Value / equipShardData.ShardCount;
		int canByCount = Singleton<CurrencyMgr>.Instance.GoldCount.Value / this.oneCost;
		this.shardEnough = this.equipShard.Count.Value > 0;
		int canCompoundCount = (equipShardData.CostGold * Mathf.Max(1, Mathf.Min(compoundCount, canByCount)));
		this.txtTotalPrice.text = (Singleton<CurrencyMgr>.Instance.GoldCount.Value < canCompoundCount ? "<color=red>" : "<color=white>") + canCompoundCount + "</color>";
		RefUniformItem equipData = RefUniformItem.GetRefdata(equipShardData.EquipID);
		if (equipData == null)
			return;
		RefIcon.SetSprite(this.imgEquipIconBg, string.Format("equipQualityBG_{0}", equipData.Quality));
		if (!string.IsNullOrEmpty(equipData.Icon))
		{
			RefIcon.SetSprite(this.imgEquipIcon, equipData.Icon);
			if ((ItemFrameType)equipData.FrameType == ItemFrameType.Normal)
				RefIcon.SetSprite(this.imgEquipQualityFrame, string.Format("equipQualityFrame_{0}", equipData.Quality));
			else if ((ItemFrameType)equipData.FrameType == ItemFrameType.Shard)
				RefIcon.SetSprite(this.imgEquipQualityFrame, string.Format("shardQualityFrame_{0}", equipData.Quality));

		}

		this.txtEquipName.text = GameMessage.GetLang(equipData.Name);
	}

	private void BtngoShard_OnClick()
	{
		// ClosedWin reopens this window when the acquiring window raises ClosedAction.
		ItemAcquiringWayWin.ClosedAction += this.ClosedWin;
		// The static item id is set before OpenWindow so the acquiring window can read it.
		ItemAcquiringWayWin.ItemId = this.equipShard.Item.UniformRefdata.ItemID;
		Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
		Singleton<UIWindowController>.Instance.CloseWindow("BackPackEquipCompoundWin");
	}

	private void ClosedWin()
	{
		Singleton<UIWindowController>.Instance.OpenWindow("BackPackEquipCompoundWin");
	}

	private void BtnCompound_OnClick()
	{
		this.CompoundHandle(false);
	}

	private void BtnCompoundAll_OnClick()
	{
		this.CompoundHandle(true);
	}

	private void CompoundHandle(bool total)
	{
		// Gold is checked against one unit's cost, even for a batch. When it is short, the
		// resource purchase window opens instead of sending a request.
		if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < this.oneCost)
		{
			var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
			var biz = new ItemPurchaseBiz(shopData, 4004);
			Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
			return;
		}
		if (!this.shardEnough)
		{
			GameMessage.TipsMessage("RobShardNotEnough");
			return;
		}
		IRecycleModel recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
		// Sends the shard's item id as a ushort; total asks for a batch compose instead of one.
		recycleModel.SendEquipCompose((ushort)this.equipShard.Item.UniformRefdata.ItemID, total, this.CompoundSuccessHandler);
	}

	private void CompoundSuccessHandler(GainItemBatch gainItemBatch)
	{
		GameMessage.TipsMessage(GameMessage.GetLang("CompoundSucTips"));
		// Replaces equipShard with the current stack from EquipShardDict; if the id is absent,
		// TryGetValue sets it to null.
		Singleton<ItemManager>.Instance.EquipShardDict.TryGetValue(this.equipShard.Item.UniformRefdata.ItemID, out equipShard);
		Singleton<ItemManager>.Instance.AddEquipList(gainItemBatch._equip_set);
		Singleton<SFXPlay>.Instance.PlayUIEffect(this.imgEquipIcon.gameObject, "E_Resolve_1", 1, true, winInfo.windowType, 0);
		// Started by name with the batch as its argument, so the reward window opens only after
		// the delay.
		this.StartCoroutine("WaitShowItem", gainItemBatch);
	}

	private IEnumerator WaitShowItem(GainItemBatch gainItemBatch)
	{
		// Waits for the configured effect time (default 1 second) before swapping to the reward
		// window.
		yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompoundEffectLast", 1));
		Singleton<UIWindowController>.Instance.CloseWindow("BackPackEquipCompoundWin", true);
		var awardReceiveBiz = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
		Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
	}

	#region 按键处理方法实现

    public bool OnEscapeClick()
    {
        // Esc closes the window only while it is fully open; in any other state it returns false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        else
            return false;
    }
    #endregion
}
