/*
 * Shows equipment from the backpack or hero shards, depending on the selected tab, and decomposes
 * the chosen items. The selection is held in the static RecycleBiz.selectList. Each tab switch or
 * window close clears it. The recycle button sends the decompose request through IRecycleModel.
 * The reply refreshes the list and opens the award window when rewards came back. Listeners are
 * added when the window opens and removed before it closes.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 回收界面：背包装备或英雄碎片选中后分解，得到的奖励在领奖窗口中显示
/// </summary>
public class RecycleWin : UIBaseWindow
{
    public static string recycleWinName = "RecycleWin";

    private Toggle togEquip;
    private Toggle togCardShard;
    private Button btnRecycle;
    private GameObject goEmpty;
    private RecycleScrollRect recycleScrollRect;

    private IRecycleModel recycleModel;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togEquip = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Recycle/Go_ToggleGroup/Tog_Equip");
        togCardShard = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Recycle/Go_ToggleGroup/Tog_CardShard");
        btnRecycle = UGUITool.GetChildControl<Button>(gameObject, "Go_Recycle/Btn_Recycle");
        recycleScrollRect = UGUITool.GetChildControl<RecycleScrollRect>(gameObject, "Go_Recycle/Go_Layout/Go_ScrollRect");
        // This is the placeholder shown when the current tab has no items.
        goEmpty = transform.Find("Go_Recycle/Go_Layout/Go_Null").gameObject;
        // 回收面板中的格子点击即加入回收选择
        RecycleItemProxy[] proxies = recycleScrollRect.GetComponentsInChildren<RecycleItemProxy>(true);
        for (int i = 0; i < proxies.Length; i++)
        {
            proxies[i].IsInRecycle = true;
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togEquip.onValueChanged.AddListener(OnTabChanged);
        togCardShard.onValueChanged.AddListener(OnTabChanged);
        btnRecycle.onClick.AddListener(BtnRecycle_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        togEquip.onValueChanged.RemoveAllListeners();
        togCardShard.onValueChanged.RemoveAllListeners();
        btnRecycle.onClick.RemoveAllListeners();
        // The selection is static, so clearing it here lets the next opening start with nothing
        // selected.
        RecycleBiz.selectList.Clear();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The model is looked up here, before the first list is drawn.
        recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        RefreshList();
    }

    private void OnTabChanged(bool _isOn)
    {
        // Switching tabs fires both toggles, one turning on and one turning off. Only the one
        // turning on clears and refreshes, so each switch refreshes once.
        if (_isOn)
        {
            RecycleBiz.selectList.Clear();
            RefreshList();
        }
    }

    private bool IsCardShardTab
    {
        get { return togCardShard.isOn; }
    }

    private void RefreshList()
    {
        List<ItemStack> list = new List<ItemStack>();
        if (IsCardShardTab)
        {
            list.AddRange(Singleton<ItemManager>.Instance.GetCardShardList());
        }
        else
        {
            foreach (HeroEquip equip in Singleton<ItemManager>.Instance.EquipBackpackDict.Values)
            {
                list.Add(equip);
            }
        }
        // The placeholder shows exactly when the list is empty.
        goEmpty.SetActive(list.Count == 0);
        recycleScrollRect.RefreshItem(list);
    }

    private void BtnRecycle_OnClick()
    {
        // With nothing selected, only a tip is shown and no request is sent.
        if (RecycleBiz.selectList.Count == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RecycleSelectNone"), 200f, 1f);
            return;
        }

        if (IsCardShardTab)
        {
            // 英雄碎片一次只能选一种
            ItemStack shard = RecycleBiz.selectList[0];
            // Only the first selected entry is sent. Its item id and count are cast to ushort.
            recycleModel.SendHeroDecompose((ushort)shard.Item.UniformRefdata.ItemID, (ushort)shard.Count.Value, OnRecycleCallBack);
        }
        else
        {
            List<uint> idList = new List<uint>();
            for (int i = 0; i < RecycleBiz.selectList.Count; i++)
            {
                // Entries that are not HeroEquip are skipped.
                HeroEquip equip = RecycleBiz.selectList[i] as HeroEquip;
                if (equip != null)
                {
                    idList.Add((uint)equip.InstanceId);
                }
            }
            recycleModel.SendEquipDecompose(idList, OnRecycleCallBack);
        }
    }

    private void OnRecycleCallBack(List<OtherItem2> _rewards)
    {
        // The list refreshes even when no rewards came back, because the items are gone either
        // way.
        RefreshList();
        if (_rewards != null && _rewards.Count > 0)
        {
            AwardReceiveBiz awardBiz = new AwardReceiveBiz(null, null, _rewards, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardBiz, null);
        }
    }
}
