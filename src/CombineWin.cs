/*
 * Equipment combine window. The player fills five slots with equips from a recycle scroll list and
 * compounds them into one result, shown with a timed animation. Selection runs through CombineBiz
 * events: the handlers subscribed in OnAfterOpen turn SelectSetEquip, CancelSetEquip and RefeshAll
 * into slot changes, Biz.SelectAdd/CancelSelect calls and RecycleSelectChange messages. itemList
 * holds the backpack's filtered equips. Picking the first equip narrows the list to that equip's
 * quality and sets price and rate from RefEquipSmeltSet. A successful compound turns UI raycasting
 * off, and PlayEffect turns it back on at its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public partial class CombineWin : UIBaseWindow
{
    private Button Btn_Rank;
    private Button Btn_AddAll;
    private GameObject goEmpty;
    private ImageEffect imgBtn;

    private Button Btn_Compound;
    private Text Txt_Price;
    private GameObject goItemList;
    private Animator Aim;
    private Animator shakeAim;
    private Go_CombineItem Go_CombineResult;
    /// <summary>
    /// The slots map to the children Go_CombineItem0..4. Their count of five matches the Count == 5
    /// limits used throughout.
    /// </summary>
    private Go_CombineItem[] CombineItemArray = new Go_CombineItem[5];
    /// <summary>
    /// Set in CompoundEquipCallBack and put into Go_CombineResult partway through PlayEffect.
    /// </summary>
    private ItemStack resultItem;
    private RecycleScrollRect recycleScrollRect;
    private Text txtRate;
    private Text txtBouns;
    private Text txtPrivilege; 

    private CombineBiz Biz;
    /// <summary>
    /// Replaced by RefeshList from EquipFiltration. RefeshQuality removes from it in place, and the
    /// rank toggle and auto-add sort it in place.
    /// </summary>
    List<ItemStack> itemList = new List<ItemStack>();

    /// <summary>
    /// True while the list shows FlashbackEquipSort order; BtnRankOnClick switches between this
    /// order and a fresh RefeshList.
    /// </summary>
    private Boolean IsFlashback = false;
    /// <summary>
    /// Shown by RefeshList both as the price and as the rate percent.
    /// </summary>
    private int cost;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Rank = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Btn_Rank");
        Btn_AddAll = UGUITool.GetChildControl<Button>(gameObject, "Go_AddEquip/Go_EquipList/Btn_AddAll");

        recycleScrollRect = UGUITool.GetChildControl<RecycleScrollRect>(gameObject, "Go_AddEquip/Go_EquipList/Go_Layout/Go_ScrollRect");
        goEmpty = UGUITool.GetChildControl<Transform>(gameObject, "Go_AddEquip/Go_EquipList/Go_Layout/Go_Null").gameObject;
        imgBtn = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_AddEquip/Go_EquipList/Btn_Rank/Img_Btn");

        goItemList = UGUITool.GetChildControl<Transform>(gameObject, "Go_Combine/Go_ItemList").gameObject;
        Aim = goItemList.GetComponent<Animator>();
        Btn_Compound = UGUITool.GetChildControl<Button>(gameObject, "Go_Combine/Btn_Compound");
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            // Each child must exist. Find returns null for a missing one, and the GetComponent
            // call on it then throws NullReferenceException.
            CombineItemArray[i] = transform.Find("Go_Combine/Go_ItemList/Go_CombineItem" + i).GetComponent<Go_CombineItem>();
        }
        Txt_Price = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_Cost/Txt_Price");
        Go_CombineResult = UGUITool.GetChildControl<Go_CombineItem>(gameObject, "Go_Combine/Go_ItemList/Go_CombineResult");
        shakeAim = Go_CombineResult.GetComponent<Animator>();
        txtRate = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Rate");
        txtBouns = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Bouns");
        txtPrivilege = UGUITool.GetChildControl<Text>(gameObject, "Go_Combine/Go_ItemList/Go_SuccessRate/Txt_Privilege");
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_AddAll.onClick.AddListener(BtnAddAllOnClick);
        Btn_Rank.onClick.AddListener(BtnRankOnClick);
        Btn_Compound.onClick.AddListener(BtnCompoundOnClick);
        // Biz events are subscribed on every open and unsubscribed in OnPreClose, so handlers
        // don't pile up across opens.
        Biz.SelectSetEquip += SelectSetEquip;
        Biz.CancelSetEquip += CancelSetEquip;
        Biz.RefeshAll += RefeshList;
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_AddAll.onClick.RemoveAllListeners();
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Compound.onClick.RemoveAllListeners();
        Biz.SelectSetEquip -= SelectSetEquip;
        Biz.CancelSetEquip -= CancelSetEquip;
        Biz.RefeshAll -= RefeshList;
        // Slots and the shown result are emptied on close so the next open starts blank.
        EmptyCombineItem();
        if (Go_CombineResult.Euqip.Value != null)
        {
            Go_CombineResult.Euqip.Value = null;
        }
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as CombineBiz;
        // The scroll rect gets the same Biz before InitWindow fills the list.
        recycleScrollRect.SetCombineBiz(Biz);
        InitWindow();
    }

    /// <summary>
    /// Gives each slot the biz, resets the combine animation, stops the shake and shows the list in
    /// default order.
    /// </summary>
    void InitWindow()
    {
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            CombineItemArray[i].InitInfo(Biz);
        }
        Aim.Play("Default");
        shakeAim.enabled = false;
        IsFlashback = false;
        RefeshList();
    }
    void EmptyCombineItem()
    {
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            CombineItemArray[i].Euqip.Value = null;
        }
    }
    /// <summary>
    /// true grays the rank button while any equip is selected; BtnRankOnClick also ignores clicks
    /// then.
    /// </summary>
    public void BtnEffect(bool _isrank)
    {
        if (_isrank)
        {
            imgBtn.BeginGray();
        }
        else
        {
            imgBtn.EndGray();
        }
    }
    /// <summary>
    /// Timeline for a result whose FrameType is not 1: wait 1 s, shake for 1 s, stop the shake,
    /// reset rotation, play the settlement effect at y -300, show the result, then wait 1.5 s, for
    /// 3.5 s in all. A FrameType 1 result skips the shake and takes 2.5 s. At the end the animation
    /// is reset, raycasting is reopened and E_UI_Rob_1 is stopped.
    /// </summary>
    IEnumerator PlayEffect()
    {
        Aim.enabled = true;
        Aim.Play("EquipCombine");
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_Rob_1", 1, true, this.winInfo.windowType);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_Rob_2", 1, true, this.winInfo.windowType);
        if (resultItem.Item.UniformRefdata.FrameType != 1)
        {
            yield return new WaitForSeconds(1.0f);

            shakeAim.enabled = true;
        }
        yield return new WaitForSeconds(1.0f);

        if (resultItem.Item.UniformRefdata.FrameType != 1)
        {
            shakeAim.enabled = false;

            // Disabling the shake animator keeps its last pose, so the rotation is set back to
            // zero by hand.
            Go_CombineResult.gameObject.transform.localEulerAngles = Vector3.zero;

            GameObject effect = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CombineResult.gameObject, "E_UI_BattleSettlement_1", 1, true, this.winInfo.windowType);
            effect.transform.localPosition = new Vector3(0, -300, 0);
        }

        // The equip and item compound lists are counted together. For example, 1 equip plus 1 item
        // gives 2, which opens AwardReceiveWin; a single entry is only shown in the result slot.
        if (Singleton<ItemManager>.Instance.GetCompoundequip().Count + Singleton<ItemManager>.Instance.GetCompoundItem().Count > 1 )
        {
            AwardReceiveBiz biz = new AwardReceiveBiz(null, Singleton<ItemManager>.Instance.GetCompoundequip(), Singleton<ItemManager>.Instance.GetCompoundItem(), null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz, null);
        }
        
        Go_CombineResult.Euqip.Value = resultItem;

        yield return new WaitForSeconds(1.5f);

        Aim.Play("Default");

        // Pairs with ShutUpRaycaster in CompoundEquipCallBack, so input stays blocked for the
        // whole animation.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        Singleton<SFXPlay>.Instance.Stop(Go_CombineResult.gameObject, "E_UI_Rob_1");
    }
    /// <summary>
    /// Refuses when five are already selected and clears any earlier result. The equip goes into
    /// the first empty slot. The first selection grays the rank button and narrows the list to its
    /// quality. If the equip is already selected, nothing changes. The HeroEquip cast throws
    /// InvalidCastException for any other ItemStack type.
    /// </summary>
    void SelectSetEquip(ItemStack _item)
    {
        if (Biz.CurEquipList.Count == 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_FullItem"));
            return;
        }
        if (Go_CombineResult.Euqip.Value != null)
        {
            Go_CombineResult.Euqip.Value = null;
        }
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            // IsInSelect does not change inside the loop, so an already selected equip skips every
            // slot.
            if (CombineItemArray[i].Euqip.Value == null && Biz.IsInSelect((HeroEquip)_item) == false)
            {
                CombineItemArray[i].Euqip.Value = (HeroEquip)_item;
                Biz.SelectAdd((HeroEquip)_item);
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, true);
                if (Biz.CurEquipList.Count == 1)
                {
                    BtnEffect(true);
                    RefeshQuality(_item.Item.UniformRefdata.Quality);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Finds the slot holding this exact equip. Removing the last selection ungrays the button and
    /// reloads the full list through RefeshList, bringing back the other qualities.
    /// </summary>
    void CancelSetEquip(ItemStack _item)
    {
        for (int i = 0; i < CombineItemArray.Length; i++)
        {
            if (CombineItemArray[i].Euqip.Value != null && CombineItemArray[i].Euqip.Value == (HeroEquip)_item)
            {
                Biz.CancelSelect((HeroEquip)_item);
                CombineItemArray[i].Euqip.Value = null;
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, false);
                if (Biz.CurEquipList.Count == 0)
                {
                    BtnEffect(false);
                    RefeshList();
                }
                break;
            }
        }
    }
    /// <summary>
    /// The ItemStack parameter lets this method subscribe to Biz.RefeshAll; it is not used.
    /// </summary>
    void RefeshList(ItemStack _item=null)
    {
        IsFlashback = false;
        if (Biz.CurEquipList.Count==0)
        {
            BtnEffect(false);
        }
        Txt_Price.text = cost.ToString();
        txtRate.text = String.Concat(cost,"%");
        // The VIP label and bonus show only when equipSmeltRate is above 0; for example, a rate of
        // 5 shows "+5%".
        RefVip refvip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        txtBouns.gameObject.SetActive(refvip.equipSmeltRate>0);
        txtPrivilege.gameObject.SetActive(refvip.equipSmeltRate > 0);
        if (refvip.equipSmeltRate!=0)
        {
            txtPrivilege.text = GameMessage.GetLang(refvip.vipName);
            txtBouns.text = String.Concat("+",refvip.equipSmeltRate,"%");
        }
        // Reloading replaces itemList, which drops both the quality filter and any flashback
        // order.
        itemList = Singleton<BackpackManager>.Instance.EquipFiltration();
        recycleScrollRect.RefreshItem(itemList);
        goEmpty.SetActive(itemList.Count == 0);
    }

    /// <summary>
    /// Orders by quality descending, then enchant level descending, then item id descending. For
    /// example, quality 4 comes before 3, and at equal quality enchant 10 comes before 7.
    /// </summary>
    void FlashbackRefeshList()
    {
        IsFlashback = true;
        itemList.Sort(FlashbackEquipSort);
        recycleScrollRect.RefreshItem(itemList);
    }

    int FlashbackEquipSort(ItemStack a,ItemStack b)
    {
        if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
            return 1;
        if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            return -1;
        // Enchant level exists only on HeroEquip, so both sides are cast; a non-HeroEquip entry
        // would throw here.
        if (((HeroEquip)a).EnchantLvl.Value < ((HeroEquip)b).EnchantLvl.Value)
            return 1;
        if (((HeroEquip)a).EnchantLvl.Value > ((HeroEquip)b).EnchantLvl.Value)
            return -1;
        if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
            return 1;
        if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
            return -1;
        return 0;
    }
    void RefeshQuality(int _quality)
    {
        // Walks backwards so each removal does not shift entries that are still to be checked.
        for (int i = (itemList.Count - 1); i >= 0; i--)
        {
            if (itemList[i].Item.UniformRefdata.Quality != _quality)
            {
                itemList.Remove(itemList[i]);
            }
        }
        // Price and success rate come from the smelt table row for the selected quality.
        RefEquipSmeltSet _refSmelt = RefEquipSmeltSet.GetRefData(_quality);
        Txt_Price.text = _refSmelt.cost.ToString();
        txtRate.text = String.Concat(_refSmelt.equipRate, "%");
        RefVip refvip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        txtBouns.gameObject.SetActive(refvip.equipSmeltRate > 0);
        txtPrivilege.gameObject.SetActive(refvip.equipSmeltRate > 0);
        if (refvip.equipSmeltRate != 0)
        {
            txtPrivilege.text = GameMessage.GetLang(refvip.vipName);
            txtBouns.text = String.Concat("+", refvip.equipSmeltRate, "%");
        }
        recycleScrollRect.RefreshItem(itemList);

    }
    void AuToAdd()
    {
        // With nothing selected, EquipSort ordering is applied first, so auto-fill takes entries
        // from the head of that order.
        if (Biz.CurEquipList.Count == 0)
        {
            itemList.Sort(Singleton<BackpackManager>.Instance.EquipSort);
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            // Each entry is offered through Biz.SelectSetEquipEvent, and the loop stops once
            // CurEquipList holds five.
            if (Biz.CurEquipList.Count == 5)
            {
                break;
            }
            Biz.SelectSetEquipEvent((HeroEquip)itemList[i]);
        }
    }
    void BtnAddAllOnClick()
    {
        if (Biz.CurEquipList.Count == 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_FullItem"));
            return;
        }
        // A partial selection with fewer than five candidates left shows the no-item tip instead
        // of auto-filling.
        if (Biz.CurEquipList.Count != 0 && itemList.Count < 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"));
            return;
        }
        AuToAdd();
    }
    void BtnRankOnClick()
    {
        // Ignored when the list is empty or any equip is selected, since selection has already
        // narrowed the list by quality.
        if (itemList.Count == 0)
        {
            return;
        }
        if (Biz.CurEquipList.Count != 0)
        {
            return;
        }
        if (!IsFlashback)
        {
            FlashbackRefeshList();
        }
        else
        {
            RefeshList();
        }
    }
    /// <summary>
    /// Compounding needs a non-empty list, all five slots filled and enough cost as judged by the
    /// biz.
    /// </summary>
    void BtnCompoundOnClick()
    {
        if (itemList.Count==0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"));
            return;
        }
        if (Biz.CurEquipList.Count < 5)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoItem"));
            return;
        }
        if (!Biz.IsCostEnough())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_Combine_NoGold"));
            return;
        }

        Biz.CompoundEquip(CompoundEquipCallBack);
    }

    /// <summary>
    /// On success, raycasting is blocked, the result is fetched, slots are emptied, the list is
    /// reloaded and PlayEffect starts by name. A failure does nothing.
    /// </summary>
    void CompoundEquipCallBack(bool _isOk)
    {
        if (_isOk)
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
            resultItem = Singleton<ItemManager>.Instance.GetCompoundItemID();
            EmptyCombineItem();
            RefeshList();
            StartCoroutine("PlayEffect");
        }
    }
}
