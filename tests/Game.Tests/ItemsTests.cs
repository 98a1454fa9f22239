using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

[Collection("PlayerLoop")]
public class ItemsTests
{
    // The game from its start through the login into the main city, once its show is over and the
    // main window's menu is up; then _run, and the game ends.
    internal static void FromTheStart(Action _run)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            _run();
        }
        finally
        {
            // The player leaves as the game's re-login does: the player's managers go, so the next
            // start fills them anew.
            if (CatGame.IsValid())
            {
                CatGame.Instance.ReLogin();
            }
            GameRun.End();
        }
    }

    // The city shown with the main window and its menu up and the buildings' names.
    internal static bool InTheCity()
    {
        return GameRun.IsOpen("MainWin") && GameRun.Find("MainWin", "Go_Menu").gameObject.activeInHierarchy
            && SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.activeInHierarchy;
    }

    internal static void Until(Func<bool> _done)
    {
        GameRun.Frames(300, _done);
        Assert.True(_done());
    }

    // The text of the tip the game shows.
    internal static string Tip()
    {
        Until(() => GameRun.IsOpen("TipsMessageWin") && GameRun.Find("TipsMessageWin", "").GetComponentInChildren<TipControl>() != null);
        return GameRun.Find("TipsMessageWin", "").GetComponentInChildren<TipControl>().GetComponentInChildren<Text>().text;
    }

    // The main window's backpack button: the backpack opens on all the player's stacks.
    static void OpenBackpack()
    {
        GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Backpack");
        Until(() => GameRun.IsOpen("BackpackWin"));
        Drawn();
    }

    // The backpack's grid drawn, a row a frame, with the stacks of the tab chosen its rows hold.
    static void Drawn()
    {
        Transform grid = GameRun.Find("BackpackWin", "Go_Grid/Go_ItemSlot/Content");
        BackpackManager backpack = Singleton<BackpackManager>.Instance;
        int cells = grid.GetComponentsInChildren<BackpackItemSlot>(true).Length;
        Until(() => grid.GetComponentsInChildren<BackpackItemSlot>().Count(_slot => _slot.transform.Find("Img_Icon").gameObject.activeSelf)
            == Math.Min(cells, backpack.GetItemListByCategory(backpack.CurCategory).Count));
    }

    // The player's count of an item, as the server keeps it for the run.
    static string Held(int _item)
    {
        return Singleton<ItemManager>.Instance.GetItemNum(_item).ToString();
    }

    const string Tabs = "Go_Toggle/Go_ToggleGroup/";
    const string FirstSlot = "Go_Grid/Go_ItemSlot/Content/Go_Row0/Go_Slot0/";

    // The cell where the tab chosen shows the first stack _match takes, four to a row.
    static string SlotOf(Predicate<ItemStack> _match)
    {
        BackpackManager backpack = Singleton<BackpackManager>.Instance;
        int at = backpack.GetItemListByCategory(backpack.CurCategory).FindIndex(_match);
        Assert.True(at >= 0);
        return string.Format("Go_Grid/Go_ItemSlot/Content/Go_Row{0}/Go_Slot{1}", at / 4, at % 4);
    }

    static string SlotOf(int _item)
    {
        return SlotOf(_stack => _stack.Item.UniformRefdata.ItemID == _item);
    }

    // From the start: the backpack opens on all the player's items with the first stack's tip; the
    // supplies tab shows the books with their count, the runes tab the runes with theirs.
    [Fact]
    public void FromTheStartTheBackpackOpensByCategory()
    {
        FromTheStart(() =>
        {
            OpenBackpack();
            Assert.Equal(BackpackManager.Category.All, Singleton<BackpackManager>.Instance.CurCategory);
            Until(() => GameRun.IsOpen("CommonItemToolTipWin") && GameRun.Find("BackpackWin", FirstSlot + "Img_Icon").gameObject.activeSelf);

            GameRun.Click("BackpackWin", Tabs + "Tog_Supplies");
            Assert.Equal(BackpackManager.Category.Other, Singleton<BackpackManager>.Instance.CurCategory);
            Drawn();
            Assert.Equal(Held(1001), GameRun.Label("BackpackWin", SlotOf(1001) + "/Txt_Count"));
            Assert.False(GameRun.Find("BackpackWin", "Go_BackpackEmpty").gameObject.activeSelf);

            GameRun.Click("BackpackWin", Tabs + "Tog_Runic");
            Assert.Equal(BackpackManager.Category.Rune, Singleton<BackpackManager>.Instance.CurCategory);
            Drawn();
            Assert.Equal(Held(3001), GameRun.Label("BackpackWin", SlotOf(3001) + "/Txt_Count"));

            // The hero shards tab shows its empty note, and no grid or tip, when the player holds none.
            GameRun.Click("BackpackWin", Tabs + "Tog_HeroShard");
            bool none = Singleton<BackpackManager>.Instance.GetItemListByCategory(BackpackManager.Category.Heroes).Count == 0;
            Assert.Equal(none, GameRun.Find("BackpackWin", "Go_BackpackEmpty").gameObject.activeSelf);
            Assert.Equal(!none, GameRun.Find("BackpackWin", "Go_Grid/Go_ItemSlot").gameObject.activeSelf);
            Assert.Equal(!none, GameRun.IsOpen("CommonItemToolTipWin"));
        });
    }

    // From the start: a sword tapped in the equipment tab shows the equipment's tip, its name, slot
    // and attack, in place of the items' tip; a pyx tapped brings the items' tip back, as the two
    // tips close each other.
    [Fact]
    public void FromTheStartAPieceOfEquipmentShowsItsTipInTheBackpack()
    {
        FromTheStart(() =>
        {
            OpenBackpack();
            GameRun.Click("BackpackWin", Tabs + "Tog_Items");
            Drawn();
            GameRun.Click("BackpackWin", SlotOf(2001));
            Until(() => GameRun.IsOpen("BackpackEquipToolTipWin"));
            const string info = "Go_Main/Go_EquipInfo/";
            Assert.Equal("Iron Sword", GameRun.Label("BackpackEquipToolTipWin", info + "Txt_Name"));
            Assert.Equal("Sword", GameRun.Label("BackpackEquipToolTipWin", info + "Txt_Slot"));
            Assert.Equal("+20", GameRun.Label("BackpackEquipToolTipWin", "Go_Main/Go_PropertyAndButton/Go_Property/Go_Property0/Txt_Value"));
            Assert.False(GameRun.Find("BackpackEquipToolTipWin", "Go_Main/Go_PropertyAndButton/Go_Property/Go_Property1").gameObject.activeSelf);
            Assert.False(GameRun.IsOpen("CommonItemToolTipWin"));

            GameRun.Click("BackpackWin", SlotOf(_stack => _stack.Item.UniformRefdata.ItemType == ItemType.Pyx));
            Until(() => GameRun.IsOpen("CommonItemToolTipWin"));
            Assert.False(GameRun.IsOpen("BackpackEquipToolTipWin"));
        });
    }

    // The backpack on its supplies tab: the books tapped, their tip shows.
    static void SupplyTip()
    {
        OpenBackpack();
        GameRun.Click("BackpackWin", Tabs + "Tog_Supplies");
        Drawn();
        GameRun.Click("BackpackWin", SlotOf(1001));
        Until(() => GameRun.IsOpen("CommonItemToolTipWin") && GameRun.Label("CommonItemToolTipWin", "Go_Conent/Go_Count/Txt_CountConent") == Held(1001));
        Assert.Equal("Experience Book", GameRun.Label("CommonItemToolTipWin", "Go_Conent/Txt_NameConent"));
    }

    // From the start: two books are sold from the backpack's tip at the table's price, and the tip
    // shows two fewer; the count sold goes no lower than one.
    [Fact]
    public void FromTheStartAnItemIsSoldFromTheBackpack()
    {
        FromTheStart(() =>
        {
            SupplyTip();
            Assert.Equal("10", GameRun.Label("CommonItemToolTipWin", "Go_Conent/Go_Saleprice/Go_Price/Txt_Price"));
            GameRun.Click("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Sell");
            Until(() => GameRun.IsOpen("BackPackItemSaleWin"));
            const string sale = "Go_BackPackItemSale/";
            Assert.Equal(Held(1001), GameRun.Label("BackPackItemSaleWin", sale + "Go_SaleNum/Go_Num/Btn_Add/Txt_Num"));
            GameRun.Click("BackPackItemSaleWin", sale + "Go_SaleNum/Go_Num/Btn_Minus");
            Assert.Equal("10", GameRun.Label("BackPackItemSaleWin", sale + "Go_SalePrice/Go_Total/Txt_Num"));
            GameRun.Click("BackPackItemSaleWin", sale + "Go_SaleNum/Go_Num/Btn_Add");
            Assert.Equal("20", GameRun.Label("BackPackItemSaleWin", sale + "Go_SalePrice/Go_Total/Txt_Num"));
            int held = Singleton<ItemManager>.Instance.GetItemNum(1001);
            GameRun.Click("BackPackItemSaleWin", sale + "Btn_Sale");
            Until(() => !GameRun.IsOpen("BackPackItemSaleWin"));
            Until(() => GameRun.Label("CommonItemToolTipWin", "Go_Conent/Go_Count/Txt_CountConent") == (held - 2).ToString());
        });
    }

    // From the start: a book is used from the backpack's tip and what it gives shows.
    [Fact]
    public void FromTheStartAnItemIsUsedFromTheBackpack()
    {
        FromTheStart(() =>
        {
            SupplyTip();
            GameRun.Click("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Use");
            Until(() => GameRun.IsOpen("BackPackItemUseWin"));
            Assert.Equal("1", GameRun.Label("BackPackItemUseWin", "Go_Content/Go_Num/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num"));
            GameRun.Click("BackPackItemUseWin", "Go_Content/Btn_Use");
            Until(() => GameRun.IsOpen("AwardReceiveWin"));
            Assert.Equal(1, GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").childCount);
        });
    }

    // From the start: the star stones, of no use, offer no use button but where they are gained;
    // that window names them with the player's count and that there is no way yet, and a tap beside
    // it closes it.
    [Fact]
    public void FromTheStartAnItemsAcquireButtonShowsWhereItIsGained()
    {
        FromTheStart(() =>
        {
            OpenBackpack();
            GameRun.Click("BackpackWin", Tabs + "Tog_Supplies");
            Drawn();
            Assert.Equal(Held(16), GameRun.Label("BackpackWin", SlotOf(16) + "/Txt_Count"));
            GameRun.Click("BackpackWin", SlotOf(16));
            Until(() => GameRun.Label("CommonItemToolTipWin", "Go_Conent/Txt_NameConent") == "Star Stone");
            Assert.False(GameRun.Find("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Use").gameObject.activeSelf);

            GameRun.Click("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Acquire");
            Until(() => GameRun.IsOpen("ItemAcquiringWayWin"));
            Assert.Equal("Star Stone", GameRun.Label("ItemAcquiringWayWin", "Go_AcquiringWay/Txt_name"));
            Assert.Equal(Held(16), GameRun.Label("ItemAcquiringWayWin", "Go_AcquiringWay/Txt_current/Txt_num"));
            Assert.True(GameRun.Find("ItemAcquiringWayWin", "Txt_Null").gameObject.activeSelf);
            GameRun.Click("ItemAcquiringWayWin", "EmptyCloseResponser");
            Until(() => !GameRun.IsOpen("ItemAcquiringWayWin"));
        });
    }

    // The player taps the building's name label in the city.
    internal static void TapBuilding(BuildingType _type)
    {
        string name = RefBuildingInfo.GetRefData((int)_type).Name;
        GameRun.Tap(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(name).gameObject);
    }

    // From the start: the smelter's recycling tab lists the spare equipment; one tapped and
    // recycled leaves the backpack, and its rewards, those of one item summed, show until the
    // player taps past them; the server has added them.
    [Fact]
    public void FromTheStartSpareEquipmentIsRecycledInTheSmelter()
    {
        FromTheStart(() =>
        {
            ItemManager items = Singleton<ItemManager>.Instance;
            int spare = items.EquipBackpackDict.Count;
            TapBuilding(BuildingType.Smelter);
            Until(() => GameRun.IsOpen("SmelterViewWin"));
            GameRun.Click("SmelterViewWin", "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Recycle");
            Until(() => GameRun.IsOpen("RecycleWin") && !GameRun.IsOpen("CombineWin"));
            const string slot = "Go_Recycle/Go_Layout/Go_ScrollRect/Content/Go_Row0/Go_Item0";
            Assert.True(GameRun.Find("RecycleWin", slot).gameObject.activeSelf);

            GameRun.Click("RecycleWin", slot);
            Assert.True(GameRun.Find("RecycleWin", slot + "/Go_Select").gameObject.activeSelf);
            HeroEquip chosen = (HeroEquip)Assert.Single(RecycleBiz.selectList);
            int books = items.GetItemNum(1001);
            GameRun.Click("RecycleWin", "Go_Recycle/Btn_Recycle");
            Until(() => items.EquipBackpackDict.Count == spare - 1);
            Assert.DoesNotContain(chosen, items.EquipBackpackDict.Values);
            Assert.Empty(RecycleBiz.selectList);
            Assert.False(GameRun.Find("RecycleWin", slot + "/Go_Select").gameObject.activeSelf);

            Until(() => GameRun.IsOpen("AwardReceiveWin") && GameRun.Find("AwardReceiveWin", "Txt_Continue").gameObject.activeSelf);
            Transform shown = GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item");
            Assert.Equal(2, shown.childCount);
            Assert.Equal("4", shown.GetChild(0).GetComponent<ItemSlotCtrl>().txtCount.text);
            Assert.Equal("300", shown.GetChild(1).GetComponent<ItemSlotCtrl>().txtCount.text);
            Assert.Equal(books + 4, items.GetItemNum(1001));
            GameRun.Click("AwardReceiveWin", "Btn_Bg");
            Until(() => !GameRun.IsOpen("AwardReceiveWin"));
        });
    }

    // A locked building tapped, unlocked in its box and tapped again a second later, as a building
    // takes one tap a second.
    static void UnlockAndTap(BuildingType _type)
    {
        TapBuilding(_type);
        Until(() => GameRun.IsOpen("BuildingUnlockWin"));
        GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
        Until(() => GameRun.IsOpen("BuildingUnlockSuccessWin"));
        GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
        GameRun.Frames(40, () => false);
        TapBuilding(_type);
    }

    // From the start: the hero hall unlocked opens its draws. Ten gold draws, dearer than the
    // player's gold, are refused with the offer to buy gold, whose window buys twice of its ten, the
    // second at its price's next tier, for the diamonds the server takes. One gold draw brings its award to the results window, which names it once it lands and then
    // offers to draw again or confirm; confirming closes it.
    [Fact]
    public void FromTheStartAGoldDrawIsMadeInTheHeroHall()
    {
        FromTheStart(() =>
        {
            UnlockAndTap(BuildingType.HeroHall);
            Until(() => GameRun.IsOpen("LuckDrawWin"));
            Text ten = GameRun.Find("LuckDrawWin", "Go_NormalLuckDraw/Go_NormalCost_10/Txt_NormalCost_1").GetComponent<Text>();
            Assert.Equal("90000", ten.text);
            Assert.Equal(Constant.CatColorRed, ten.color);

            GameRun.Click("LuckDrawWin", "Go_NormalLuckDraw/Btn_NormalLuckDraw_10");
            Until(() => GameRun.IsOpen("ConfirmCancelWin"));
            Assert.Equal("Not enough gold. Buy some?", GameRun.Label("ConfirmCancelWin", "Go_MessageBox/Txt_Content"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            Until(() => GameRun.IsOpen("ResourcePurchaseWin"));
            Assert.Equal("Gold", GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_Purchase/Txt_Num"));
            Assert.Equal("10", GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_Limit/Txt_Num"));
            Assert.Equal("20", GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Go_Item/Txt_Num"));
            Assert.Equal("180", GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase5/Go_Item/Txt_Num"));
            GameRun.Click("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Btn_Purchase");
            Until(() => GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_Limit/Txt_Num") == "9");
            Assert.Equal("40", GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Go_Item/Txt_Num"));
            GameRun.Click("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Btn_Purchase");
            Until(() => GameRun.Label("ResourcePurchaseWin", "Go_Purchase/Go_Limit/Txt_Num") == "8");
            Assert.Equal(240, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);
            GameRun.Click("ResourcePurchaseWin", "EmptyCloseResponser");
            Until(() => !GameRun.IsOpen("ResourcePurchaseWin"));

            GameRun.Click("LuckDrawWin", "Go_NormalLuckDraw/Go_NormalLuckDraw_1/Btn_NormalLuckDraw_1");
            Until(() => GameRun.IsOpen("LuckDrawResultWin"));
            Assert.False(GameRun.Find("LuckDrawResultWin", "Go_TenTimeResult").gameObject.activeSelf);
            const string award = "Go_OneTimeResult/Go_Item/";
            Assert.Equal("3", GameRun.Label("LuckDrawResultWin", award + "Img_ItemFrame/Img_NumBg/Txt_Num"));
            GameObject ok = GameRun.Find("LuckDrawResultWin", "Btn_OK").gameObject;
            Assert.False(ok.activeSelf);
            Until(() => GameRun.Find("LuckDrawResultWin", award + "Txt_ItemName").gameObject.activeSelf);
            Assert.Equal("Experience Book", GameRun.Label("LuckDrawResultWin", award + "Txt_ItemName"));
            Until(() => ok.activeSelf);
            Assert.True(GameRun.Find("LuckDrawResultWin", "Btn_Again").gameObject.activeSelf);
            Assert.Equal("10000", GameRun.Label("LuckDrawResultWin", "Go_Cost/Txt_Cost"));

            GameRun.Tap(ok);
            Until(() => !GameRun.IsOpen("LuckDrawResultWin"));
            Assert.True(GameRun.IsOpen("LuckDrawWin"));
        });
    }

    // From the start: the mystery store unlocked opens on its goods; a refresh takes its 20 diamonds
    // and brings new ones. A good dearer than the player's gold is not bought and its window stays
    // until a tap beside it; one for 500 gold is bought, its window closes and the city's resource
    // bar shows the gold the server has left, after logging in again too.
    [Fact]
    public void FromTheStartTheMysteryStoreIsRefreshedAndAGoodBought()
    {
        FromTheStart(() =>
        {
            UnlockAndTap(BuildingType.MysteryStore);
            Until(() => GameRun.IsOpen("GeneralShopWin"));
            Text gold = GameRun.Find("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount").GetComponent<Text>();
            Text diamonds = GameRun.Find("GeneralShopWin", "Go_ResourceBar/Diamond/Txt_Num").GetComponent<Text>();
            Assert.True(GameRun.IsOpen("ResourceWin"));
            Assert.Equal("25000", gold.text);
            Assert.Equal("300", diamonds.text);
            Assert.Equal("20", GameRun.Label("GeneralShopWin", "Go_Refresh/Go_CostCurrency/Txt_Num"));

            GameRun.Click("GeneralShopWin", "Go_Refresh/BtnRefresh");
            Transform goods = GameRun.Find("GeneralShopWin", "Go_ShopItem/Go_ScrollRect/Go_ShopList");
            Until(() => goods.childCount == 2);
            Until(() => diamonds.text == "280");
            Assert.Equal("30000", goods.GetChild(0).Find("Txt_CostNum").GetComponent<Text>().text);
            Assert.Equal(Color.red, goods.GetChild(0).Find("Txt_CostNum").GetComponent<Text>().color);
            Assert.Equal("500", goods.GetChild(1).Find("Txt_CostNum").GetComponent<Text>().text);

            GameRun.Tap(goods.GetChild(0).gameObject);
            Until(() => GameRun.IsOpen("GeneralShopPurchaseWin"));
            GameRun.Click("GeneralShopPurchaseWin", "Go_ItemPurchase/Btn_Confirm");
            Until(() => GameRun.IsOpen("TipsMessageWin"));
            Assert.True(GameRun.IsOpen("GeneralShopPurchaseWin"));
            GameRun.Click("GeneralShopPurchaseWin", "EmptyCloseResponser");
            Until(() => !GameRun.IsOpen("GeneralShopPurchaseWin"));

            GameRun.Tap(goods.GetChild(1).gameObject);
            Until(() => GameRun.IsOpen("GeneralShopPurchaseWin"));
            Assert.Equal("500", GameRun.Label("GeneralShopPurchaseWin", "Go_ItemPurchase/Go_Price/Txt_Num"));
            GameRun.Click("GeneralShopPurchaseWin", "Go_ItemPurchase/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GeneralShopPurchaseWin"));
            List<Good> list = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>().GetGoodListByShopType(ShopType.MysteryShop);
            Until(() => list[1].mBuyTimes == 1);
            Assert.Equal(0, list[0].mBuyTimes);
            Until(() => gold.text == "24500");

            // The server keeps the player's gold for the run: logged out from the settings and in
            // again, the player has what is left.
            GameRun.Click("GeneralShopWin", "Go_Return/Btn_Return");
            Until(() => GameRun.IsOpen("MainWin"));
            LoginTests.LogOut();
            GameRun.EnterCity();
            Assert.Equal("24500", GameRun.Label("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount"));
        });
    }

    // From the start: a tap on the main window's energy icon shows nothing, but held it shows the
    // energy's recovery beside the finger, its interval and the energy good's purchases today, until
    // the finger lifts.
    [Fact]
    public void FromTheStartTheEnergysRecoveryShowsWhileItsIconIsHeld()
    {
        FromTheStart(() =>
        {
            GameObject energy = GameRun.Find("MainWin", "Go_TeamInfo/Go_Energy/Img_Energy").gameObject;
            GameRun.Tap(energy);
            GameRun.Frames(30, () => GameRun.IsOpen("ItemRecoverTipsWin"));
            Assert.False(GameRun.IsOpen("ItemRecoverTipsWin"));

            PointerEventData finger = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(energy, finger, ExecuteEvents.pointerDownHandler);
            Until(() => GameRun.IsOpen("ItemRecoverTipsWin"));
            Assert.Equal("5min", GameRun.Label("ItemRecoverTipsWin", "Go_Content/Go_Interval/Txt_Time"));
            Assert.Equal("Bought today: 0/5", GameRun.Label("ItemRecoverTipsWin", "Go_Content/Go_Limit/Txt_Limit"));
            ExecuteEvents.Execute(energy, finger, ExecuteEvents.pointerUpHandler);
            Until(() => !GameRun.IsOpen("ItemRecoverTipsWin"));
        });
    }
}
