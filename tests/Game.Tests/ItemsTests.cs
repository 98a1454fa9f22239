using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

[Collection("PlayerLoop")]
public class ItemsTests
{
    // The game's tables, from the shipped files of Assets/ExternalResources.
    static void LoadTables()
    {
        bool local = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = true;
        try
        {
            GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        }
        finally
        {
            DebugAsset.Load_LocalAsset = local;
        }
    }

    // A good's price climbs its tiers with each unit bought, then stays at the last tier.
    [Fact]
    public void AGoodsCostClimbsItsPriceTiersThenStaysAtTheLast()
    {
        Good good = new Good(1) { mPrice = new List<int> { 10, 20, 30 }, mBuyTimes = 1 };
        Assert.Equal(20, good.GetCostCurrencyNum(1));
        Assert.Equal(110, good.GetCostCurrencyNum(4));
        good.mBuyTimes = 5;
        Assert.Equal(60, good.GetCostCurrencyNum(2));
    }

    // Runs the draw show's frames with the home camera the end state gives back.
    static void WithDrawShow(System.Action<LuckDrawBehaviorMgr, LuckDrawStateMachine> _run)
    {
        GameObject camera = new GameObject("HomeCamera");
        camera.AddComponent<HomeCameraMgr>();
        LuckDrawBehaviorMgr mgr = Singleton<LuckDrawBehaviorMgr>.Instance;
        mgr.Init();
        try
        {
            mgr.lucdDrawBiz = new LuckDrawBiz(new LuckDrawData());
            mgr.AwardItemList = new List<LuckDrawResultInfo>();
            _run(mgr, LuckDrawStateMachine.Instance);
        }
        finally
        {
            mgr.UnInit();
            Singleton<UIWindowController>.Instance.DestroyWin("LuckDrawResultWin");
            UnityEngine.Object.DestroyImmediate(camera);
            // The machine's object goes at the end of the frame, as when the main stage closes.
            PlayerLoop.RunFrame();
        }
    }

    // The draw's show runs from the default state through the awards to the end, and back.
    [Fact]
    public void ADrawsShowRunsThroughItsAwardsAndBackToTheDefaultState()
    {
        WithDrawShow((mgr, machine) =>
        {
            Assert.IsType<LuckDrawDefault>(machine.stateMachine.CurrentStates[0]);
            int shownEnd = 0;
            mgr.AwardShowEndEvent += (_index, _oneShot) => shownEnd++;

            machine.BeginLuckDraw(LuckDrawType.gold, false);
            PlayerLoop.RunFrame();
            Assert.IsType<LuckDrawAwardShow>(machine.stateMachine.CurrentStates[0]);
            Assert.False(machine.HasLuckDraw);
            PlayerLoop.RunFrame();
            Assert.Equal(1, shownEnd);
            Assert.IsType<LuckDrawAwardShow>(machine.stateMachine.CurrentStates[0]);

            // The player confirms the results.
            mgr.CardShowEnd = true;
            PlayerLoop.RunFrame();
            Assert.IsType<LuckDrawOver>(machine.stateMachine.CurrentStates[0]);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.IsType<LuckDrawDefault>(machine.stateMachine.CurrentStates[0]);
            Assert.Equal(1, shownEnd);
        });
    }

    // Drawing again from the results: the next answer starts a new show once this one has ended.
    [Fact]
    public void ADrawAgainShowsItsAwardsAfterTheCurrentShowEnds()
    {
        WithDrawShow((mgr, machine) =>
        {
            machine.BeginLuckDraw(LuckDrawType.gold, false);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();

            machine.BeginLuckDraw(LuckDrawType.diamond, true);
            mgr.CardShowEnd = true;
            mgr.StateMachineRestart = true;
            for (int i = 0; i < 3; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.IsType<LuckDrawAwardShow>(machine.stateMachine.CurrentStates[0]);
            Assert.Equal(LuckDrawType.diamond, machine.CurrentType);
            Assert.True(machine.IsOnce);
            Assert.False(mgr.CardShowEnd);
            Assert.False(mgr.StateMachineRestart);
        });
    }

    // An item kept in the backpack is one stack whose count the server sets; at zero it leaves.
    [Fact]
    public void AnItemsStackKeepsOneEntryWhoseCountFollowsTheServerAndLeavesAtZero()
    {
        LoadTables();
        ItemManager items = Singleton<ItemManager>.Instance;
        items.SetOtherItemCount(1001, 0);
        int before = items.GetItemStackCount();
        items.SetOtherItemCount(1001, 3);
        ItemStack stack = items.OtherItemDict[1001];
        Assert.Equal(ItemType.ExpBook, stack.Item.UniformRefdata.ItemType);
        Assert.Equal(before + 1, items.GetItemStackCount());

        items.SetOtherItemCount(1001, 5);
        Assert.Same(stack, items.OtherItemDict[1001]);
        Assert.Equal(5, items.GetItemNum(1001));

        items.SetOtherItemCount(1001, 0);
        Assert.Equal(0, stack.Count.Value);
        Assert.False(items.OtherItemDict.ContainsKey(1001));
        Assert.Equal(before, items.GetItemStackCount());
    }

    // Pieces of equipment of one kind stay a stack each, where items of one id make one stack; one
    // piece taken leaves the other.
    [Fact]
    public void EachPieceOfEquipmentIsAStackOfItsOwn()
    {
        LoadTables();
        ItemManager items = Singleton<ItemManager>.Instance;
        int before = items.GetItemStackCount();
        items.AddEquipList(new List<NetClient.EquipInfo1>
        {
            new NetClient.EquipInfo1 { _inst_id = 901, _item_id = 2001 },
            new NetClient.EquipInfo1 { _inst_id = 902, _item_id = 2001 },
        });
        Assert.Equal(before + 2, items.GetItemStackCount());
        Assert.Equal(1, items.EquipBackpackDict[901].Count.Value);

        items.DeleteOneEquipment(items.EquipBackpackDict[901]);
        Assert.False(items.EquipBackpackDict.ContainsKey(901));
        Assert.True(items.EquipBackpackDict.ContainsKey(902));
        Assert.Equal(before + 1, items.GetItemStackCount());
        items.DeleteOneEquipment(items.EquipBackpackDict[902]);
    }

    // The recycle selection holds stacks by reference and drops a whole item type at once.
    [Fact]
    public void TheRecycleSelectionDropsEveryStackOfAType()
    {
        LoadTables();
        ItemStack books = new ItemStack(3, ItemFactory.CreateItem(1001));
        List<object[]> changes = new List<object[]>();
        BroadcastCallBack onChange = _objs => changes.Add(_objs);
        WinMsg.RegisterMsg(WinMsgType.RecycleSelectChange, onChange);
        try
        {
            RecycleBiz.selectList.Clear();
            RecycleBiz.AddSelect(books);
            Assert.True(RecycleBiz.HasSelect(books));
            Assert.False(RecycleBiz.HasSelect(new ItemStack(3, books.Item)));
            Assert.True(RecycleBiz.HasTypeSelect(ItemType.ExpBook));

            RecycleBiz.RemoveTypeSelect(ItemType.ExpBook);
            Assert.False(RecycleBiz.HasSelect(books));
            Assert.Empty(RecycleBiz.selectList);
        }
        finally
        {
            WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, onChange);
        }
        Assert.Equal(2, changes.Count);
        Assert.Same(books, changes[1][0]);
        Assert.Equal(false, changes[1][1]);
    }

    // The player's managers as the game makes them before the login.
    static void InitPlayer()
    {
        LoadTables();
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<PersistentMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
    }

    // How many units the player can afford: the tiers in order, then the last price for the rest.
    [Fact]
    public void TheMostAPlayerCanBuyIsWhatTheirCurrencyCoversTierByTier()
    {
        InitPlayer();
        Singleton<CurrencyMgr>.Instance.GoldCount.Value = 100;
        Good good = new Good(1) { mCurrencyType = CurrencyType.Gold, mPrice = new List<int> { 10, 20 } };
        Assert.Equal(100, good.GetCurrencyOwn());
        Assert.Equal(5, good.GetMaxCanBuy());
        Singleton<CurrencyMgr>.Instance.GoldCount.Value = 25;
        Assert.Equal(1, good.GetMaxCanBuy());
    }

    // A draw is once or ten times at the table's price, and a second draw waits for the server's
    // answer to the first.
    [Fact]
    public void ALuckDrawSendsOneRequestAtATime()
    {
        InitPlayer();
        LuckDrawBiz biz = new LuckDrawBiz(Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>().GetLuckDrawData());
        Singleton<CurrencyMgr>.Instance.GoldCount.Value = 90000;
        Assert.False(biz.GoldLuckDraw(5, false));
        Assert.False(biz.isServerQuiring);

        Assert.True(biz.GoldLuckDraw(10, false));
        Assert.True(biz.isServerQuiring);
        Assert.False(biz.DiamondLuckDraw(1, true));
        Assert.False(biz.GoldLuckDraw(10, false));
    }

    // From the start: a shop good is bought and its count of purchases grows by the units bought;
    // a luck draw once brings its awards to the draw show.
    [Fact]
    public void FromTheStartAGoodIsBoughtAndAGoldDrawBringsItsAwards()
    {
        FromTheStart(() =>
        {
            Good good = new Good(3) { mCurrencyType = CurrencyType.Gold, mPrice = new List<int> { 100 } };
            good.Purchase(2);
            Until(() => good.mBuyTimes == 2);

            LuckDrawBiz draw = new LuckDrawBiz(Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>().GetLuckDrawData());
            Assert.True(draw.GoldLuckDraw(1, false));
            Until(() => !draw.isServerQuiring);
            LuckDrawResultInfo award = Assert.Single(Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList);
            Assert.Equal(1001, award.ItemId);
            Assert.Equal(3, award.Count);
        });
    }

    // From the start: an item the player lacks is not sent for use. Hero shards are recycled as
    // the shards' tab sends them and shards composed, each answer reaching its window's handler.
    [Fact]
    public void FromTheStartHeroShardsAreRecycledAndShardsComposed()
    {
        FromTheStart(() =>
        {
            ItemManager items = Singleton<ItemManager>.Instance;
            bool? used = null;
            items.ItemUse(4242, 1, _ok => used = _ok);
            Assert.Null(used);

            // The selection recycled as the shards' tab sends it: the rewards come back and the
            // selection is cleared.
            List<NetClient.OtherItem2> rewards = null;
            RecycleBiz.selectList.Clear();
            RecycleBiz.AddSelect(items.OtherItemDict[1001]);
            ItemStack shards = RecycleBiz.selectList[0];
            Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>().SendHeroDecompose((ushort)shards.Item.UniformRefdata.ItemID, (ushort)shards.Count.Value, _rewards => rewards = _rewards);
            Until(() => rewards != null);
            Assert.Equal(40, (int)Assert.Single(rewards)._quantity);
            Assert.Empty(RecycleBiz.selectList);

            // Shards composed: what they make comes back to the compose window's handler.
            NetClient.GainItemBatch made = null;
            Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>().SendEquipCompose(5101, false, _made => made = _made);
            Until(() => made != null);
            Assert.Equal(5001, Assert.Single(made._item_set)._item_id);
        });
    }

    // Short of gold, a ten draw sends nothing and offers to buy gold instead. A single draw's
    // result: the award shows with its count, its name once its effect lands, and when the show
    // ends the player may draw again at the table's price or confirm.
    [Fact]
    public void ADrawShortOfGoldOffersGoldAndADrawsResultShowsItsAwardAndTheDrawAgainPrice()
    {
        GameRun.Start();
        try
        {
            Until(() => GameRun.IsOpen("WelComeWin"));
            LuckDrawBiz draw = new LuckDrawBiz(Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>().GetLuckDrawData());
            Singleton<CurrencyMgr>.Instance.GoldCount.Value = 89999;
            Assert.False(draw.GoldLuckDraw(10, false));
            Assert.False(draw.isServerQuiring);
            Until(() => Singleton<UIWindowController>.Instance.IsWindowOpened("ConfirmCancelWin")
                && Singleton<UIWindowController>.Instance.GetWindowGameObject("ConfirmCancelWin").activeInHierarchy);
            Assert.Equal("Not enough gold. Buy some?", Singleton<UIWindowController>.Instance.GetWindowGameObject("ConfirmCancelWin")
                .transform.Find("Go_MessageBox/Txt_Content").GetComponent<Text>().text);
            Singleton<UIWindowController>.Instance.CloseWindow("ConfirmCancelWin", false);
            Until(() => !Singleton<UIWindowController>.Instance.IsWindowOpened("ConfirmCancelWin"));

            LuckDrawBehaviorMgr mgr = Singleton<LuckDrawBehaviorMgr>.Instance;
            List<LuckDrawResultInfo> awards = new List<LuckDrawResultInfo> { new LuckDrawResultInfo { ItemId = 1001, Count = 3 } };
            UIBaseWindow win = Singleton<UIWindowController>.Instance.OpenWindowSync("LuckDrawResultWin", new LuckDrawResultBiz(draw, true, false, awards));
            Until(() => Singleton<UIWindowController>.Instance.IsWindowOpened("LuckDrawResultWin"));

            Text name = win.transform.Find("Go_OneTimeResult/Go_Item/Txt_ItemName").GetComponent<Text>();
            Assert.Equal("3", win.transform.Find("Go_OneTimeResult/Go_Item/Img_ItemFrame/Img_NumBg/Txt_Num").GetComponent<Text>().text);
            Assert.False(name.gameObject.activeSelf);
            Assert.False(win.transform.Find("Go_TenTimeResult").gameObject.activeSelf);

            mgr.SingleAwardLightingEffectEnd(1, true);
            Until(() => name.gameObject.activeSelf);

            GameObject ok = win.transform.Find("Btn_OK").gameObject;
            Assert.False(ok.activeSelf);
            mgr.AwardShowEnd(1, true);
            Until(() => ok.activeSelf);
            Assert.True(win.transform.Find("Btn_Again").gameObject.activeSelf);
            Assert.Equal("10000", win.transform.Find("Go_Cost/Txt_Cost").GetComponent<Text>().text);
            Assert.True(win.transform.Find("Go_Cost/Img_GoldIcon").gameObject.activeSelf);

            GameRun.Tap(ok.gameObject);
            Assert.True(mgr.CardShowEnd);
            Until(() => !Singleton<UIWindowController>.Instance.IsWindowOpened("LuckDrawResultWin"));
        }
        finally
        {
            // The windows opened here go with the game, so a later test opens them anew.
            Singleton<UIWindowController>.Instance.DestroyWin("ConfirmCancelWin");
            Singleton<UIWindowController>.Instance.DestroyWin("LuckDrawResultWin");
            GameRun.End();
        }
    }

    // The arena's bonus goods are listed from the highest rank needed down; one sells only to a
    // player whose best rank reaches it, and a once-only good only once.
    [Fact]
    public void AnArenaGoodSellsWithinItsLimitAndToTheBestRankItNeeds()
    {
        InitPlayer();
        ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        shop.SetArenaBonusGoodList(new List<NetClient.Goods>
        {
            new NetClient.Goods { _id = 1, _item_id = 1001, _limit = (int)GoodBuyLimit.OnlyOnce, _total_times = 1, _cond_type = (int)ShopCondType.RankNeed, _cond_val = 10, _price_list = { 5 } },
            new NetClient.Goods { _id = 2, _item_id = 1001, _limit = (int)GoodBuyLimit.OnlyOnce, _total_times = 1, _cond_type = (int)ShopCondType.RankNeed, _cond_val = 100, _price_list = { 5 } },
        });
        Singleton<CharacterMgr>.Instance.historyhighest.Value = 50;
        ArenaShopBiz biz = new ArenaShopBiz(shop, Singleton<CurrencyMgr>.Instance.Data, Singleton<CharacterMgr>.Instance);
        biz.SetArenaShopRack(ArenaShopRack.BonusShop);
        Assert.Equal(ArenaShopRack.BonusShop, biz.mCurArenaShopRack.Value);
        Assert.Equal(new List<int> { 100, 10 }, biz.mCurShowGoodList.ConvertAll(_good => _good.GoodBuyCondVal));

        Good top10 = biz.mCurShowGoodList[1];
        Good top100 = biz.mCurShowGoodList[0];
        Assert.False(biz.CheckBuyCondition(top10));
        Assert.True(biz.CheckBuyCondition(top100));
        top100.mBuyTimes = 1;
        Assert.False(biz.CheckBuyCondition(top100));

        // No best rank yet is no rank at all.
        Singleton<CharacterMgr>.Instance.historyhighest.Value = 0;
        Assert.False(biz.CheckRankNeed(biz.mCurShowGoodList[0]));
    }

    // The game from its start through the login into the world, then _run.
    internal static void FromTheStart(Action _run)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            // The main city's scene, which the windows opened over it look up.
            Until(() => !Singleton<StageMgr>.Instance.IsLoading && SingletonMonoBehaviour<HomeCameraMgr>.IsValid());
            _run();
        }
        finally
        {
            GameRun.End();
        }
    }

    internal static void Until(Func<bool> _done)
    {
        GameRun.Frames(300, _done);
        Assert.True(_done());
    }

    // The backpack opened as the main window's backpack button opens it. (A later start in the
    // same process may be held in the guide before the main window opens.)
    static void OpenBackpack()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BackpackWin");
        Until(() => GameRun.IsOpen("BackpackWin"));
    }

    // From the start: the backpack opens on all the player's items; the supplies tab shows the
    // books with their count, the hero shards tab is empty.
    [Fact]
    public void FromTheStartTheBackpackOpensByCategory()
    {
        FromTheStart(() =>
        {
            OpenBackpack();
            Assert.Equal(BackpackManager.Category.All, Singleton<BackpackManager>.Instance.CurCategory);
            const string slot = "Go_Grid/Go_ItemSlot/Content/Go_Row0/Go_Slot0/";
            Until(() => GameRun.Find("BackpackWin", slot + "Img_Icon").gameObject.activeSelf);

            GameRun.Find("BackpackWin", "Go_Toggle/Go_ToggleGroup/Tog_Supplies").GetComponent<Toggle>().isOn = true;
            Assert.Equal(BackpackManager.Category.Other, Singleton<BackpackManager>.Instance.CurCategory);
            Until(() => GameRun.Find("BackpackWin", slot + "Txt_Count").GetComponent<Text>().text == "5");
            Assert.False(GameRun.Find("BackpackWin", "Go_BackpackEmpty").gameObject.activeSelf);

            GameRun.Find("BackpackWin", "Go_Toggle/Go_ToggleGroup/Tog_HeroShard").GetComponent<Toggle>().isOn = true;
            Assert.True(GameRun.Find("BackpackWin", "Go_BackpackEmpty").gameObject.activeSelf);
            Assert.False(GameRun.Find("BackpackWin", "Go_Grid/Go_ItemSlot").gameObject.activeSelf);
        });
    }

    static void Tap(string _window, string _path)
    {
        ExecuteEvents.Execute(GameRun.Find(_window, _path).gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
    }

    // From the start: the smelter's recycling tab lists the spare equipment; one tapped and
    // recycled leaves the backpack.
    [Fact]
    public void FromTheStartSpareEquipmentIsRecycled()
    {
        FromTheStart(() =>
        {
            ItemManager items = Singleton<ItemManager>.Instance;
            int spare = items.EquipBackpackDict.Count;
            Singleton<UIWindowController>.Instance.OpenWindow(RecycleWin.recycleWinName, new RecycleBiz());
            Until(() => GameRun.IsOpen("RecycleWin"));
            const string slot = "Go_Recycle/Go_Layout/Go_ScrollRect/Content/Go_Row0/Go_Item0";
            Assert.True(GameRun.Find("RecycleWin", slot).gameObject.activeSelf);

            Tap("RecycleWin", slot);
            Assert.True(GameRun.Find("RecycleWin", slot + "/Go_Select").gameObject.activeSelf);
            HeroEquip chosen = (HeroEquip)Assert.Single(RecycleBiz.selectList);
            GameRun.Click("RecycleWin", "Go_Recycle/Btn_Recycle");
            Until(() => items.EquipBackpackDict.Count == spare - 1);
            Assert.DoesNotContain(chosen, items.EquipBackpackDict.Values);
            Assert.Empty(RecycleBiz.selectList);
            Assert.False(GameRun.Find("RecycleWin", slot + "/Go_Select").gameObject.activeSelf);

            // The rewards show, one slot each, until the player taps past them.
            Until(() => GameRun.IsOpen("AwardReceiveWin") && GameRun.Find("AwardReceiveWin", "Txt_Continue").gameObject.activeSelf);
            Transform shown = GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item");
            Assert.Equal(2, shown.childCount);
            Assert.Equal("4", shown.GetChild(0).GetComponent<ItemSlotCtrl>().txtCount.text);
            Assert.Equal("300", shown.GetChild(1).GetComponent<ItemSlotCtrl>().txtCount.text);
            GameRun.Click("AwardReceiveWin", "Btn_Bg");
            Until(() => !GameRun.IsOpen("AwardReceiveWin"));
        });
    }

    // A recycle's rewards of the same item are summed into one.
    [Fact]
    public void ARecyclesRewardsOfOneItemAreSummed()
    {
        LoadTables();
        AwardReceiveBiz awards = new AwardReceiveBiz(null, null, new List<NetClient.OtherItem2>
        {
            new NetClient.OtherItem2 { _item_id = 1001, _quantity = 2 },
            new NetClient.OtherItem2 { _item_id = 2, _quantity = 300 },
            new NetClient.OtherItem2 { _item_id = 1001, _quantity = 3 },
        });
        List<Reward> piled = awards.GetPileUpAward();
        Assert.Equal(new List<int> { 1001, 2 }, piled.ConvertAll(_reward => _reward.ItemId));
        Assert.Equal(new List<int> { 5, 300 }, piled.ConvertAll(_reward => _reward.Count));
    }

    // The backpack on its supplies tab: the first stack, the books,
    // is selected and its tip shows.
    static void SupplyTip()
    {
        OpenBackpack();
        GameRun.Find("BackpackWin", "Go_Toggle/Go_ToggleGroup/Tog_Supplies").GetComponent<Toggle>().isOn = true;
        Until(() => GameRun.IsOpen("CommonItemToolTipWin"));
        Assert.Equal(1001, Singleton<ItemManager>.Instance.CurCommonItem.Value.Item.UniformRefdata.ItemID);
        Assert.Equal("5", GameRun.Find("CommonItemToolTipWin", "Go_Conent/Go_Count/Txt_CountConent").GetComponent<Text>().text);
    }

    // From the start: two books are sold from the backpack's tip at the table's price.
    [Fact]
    public void FromTheStartAnItemIsSoldFromTheBackpack()
    {
        FromTheStart(() =>
        {
            SupplyTip();
            Assert.Equal("10", GameRun.Find("CommonItemToolTipWin", "Go_Conent/Go_Saleprice/Go_Price/Txt_Price").GetComponent<Text>().text);
            GameRun.Click("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Sell");
            Until(() => GameRun.IsOpen("BackPackItemSaleWin"));
            const string sale = "Go_BackPackItemSale/";
            Assert.Equal("5", GameRun.Find("BackPackItemSaleWin", sale + "Go_SaleNum/Go_Num/Btn_Add/Txt_Num").GetComponent<Text>().text);
            GameRun.Click("BackPackItemSaleWin", sale + "Go_SaleNum/Go_Num/Btn_Add");
            Assert.Equal("20", GameRun.Find("BackPackItemSaleWin", sale + "Go_SalePrice/Go_Total/Txt_Num").GetComponent<Text>().text);
            GameRun.Click("BackPackItemSaleWin", sale + "Btn_Sale");
            Until(() => !GameRun.IsOpen("BackPackItemSaleWin"));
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
            Assert.Equal("1", GameRun.Find("BackPackItemUseWin", "Go_Content/Go_Num/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num").GetComponent<Text>().text);
            GameRun.Click("BackPackItemUseWin", "Go_Content/Btn_Use");
            Until(() => GameRun.IsOpen("AwardReceiveWin"));
            Assert.Equal(1, GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").childCount);
        });
    }

    // From the start: the launch week's button asks for the week, whose window opens on the first
    // day's tasks, a claimable one first; its reward claimed, it shows as claimed after the other
    // and the day's badge goes out.
    [Fact]
    public void FromTheStartALaunchWeekTaskIsClaimedInItsWindow()
    {
        FromTheStart(() =>
        {
            // What the main window's launch week button does.
            Singleton<PersistentMgr>.Instance.GetInterface<ActivityModel>().RequestOpenServiceActivity();
            Until(() => GameRun.IsOpen("ActivityGiftWeekWin"));
            Transform list = GameRun.Find("ActivityGiftWeekWin", "Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem/Go_ScrollRect/Go_List");
            Transform first = list.GetChild(0);
            Transform second = list.GetChild(1);
            Assert.False(list.GetChild(2).gameObject.activeSelf);
            Assert.Equal("1/1000", first.Find("Txt_Num").GetComponent<Text>().text);
            Assert.Equal("Reach a power of 1000", first.Find("Txt_Target").GetComponent<Text>().text);
            Assert.True(first.Find("Btn_Reward").gameObject.activeSelf);
            Assert.True(second.Find("Btn_Go").gameObject.activeSelf);
            Assert.Equal("Welcome gifts", GameRun.Find("ActivityGiftWeekWin", "Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table0/Label").GetComponent<Text>().text);
            Transform dayBadge = GameRun.Find("ActivityGiftWeekWin", "Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day1/Img_Notice");
            Assert.True(dayBadge.gameObject.activeSelf);

            GameRun.Tap(first.Find("Btn_Reward").gameObject);
            Until(() => second.Find("Go_Received").gameObject.activeSelf);
            Assert.Equal("0/5000", first.Find("Txt_Num").GetComponent<Text>().text);
            Assert.True(first.Find("Btn_Go").gameObject.activeSelf);
            Assert.False(dayBadge.gameObject.activeSelf);
        });
    }

    static Text Label(string _window, string _path)
    {
        return GameRun.Find(_window, _path).GetComponent<Text>();
    }

    // From the start: the mystery store opens on its goods; a refresh for diamonds brings new
    // ones. A good dearer than the player's gold is not bought and its window stays; one within it
    // is bought and its window closes.
    [Fact]
    public void FromTheStartTheMysteryStoreIsRefreshedAndAGoodBought()
    {
        FromTheStart(() =>
        {
            // What the mystery store's building does to open its store.
            GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop);
            Until(() => GameRun.IsOpen("GeneralShopWin"));
            Assert.Equal("20", Label("GeneralShopWin", "Go_Refresh/Go_CostCurrency/Txt_Num").text);
            Assert.Equal("300", Label("GeneralShopWin", "Go_ResourceBar/Diamond/Txt_Num").text);

            GameRun.Click("GeneralShopWin", "Go_Refresh/BtnRefresh");
            Transform goods = GameRun.Find("GeneralShopWin", "Go_ShopItem/Go_ScrollRect/Go_ShopList");
            Until(() => goods.childCount == 2);
            Assert.Equal("30000", goods.GetChild(0).Find("Txt_CostNum").GetComponent<Text>().text);
            Assert.Equal(Color.red, goods.GetChild(0).Find("Txt_CostNum").GetComponent<Text>().color);
            Assert.Equal("500", goods.GetChild(1).Find("Txt_CostNum").GetComponent<Text>().text);

            Tap("GeneralShopWin", "Go_ShopItem/Go_ScrollRect/Go_ShopList/ShopItem_0");
            Until(() => GameRun.IsOpen("GeneralShopPurchaseWin"));
            GameRun.Click("GeneralShopPurchaseWin", "Go_ItemPurchase/Btn_Confirm");
            Until(() => GameRun.IsOpen("TipsMessageWin"));
            Assert.True(GameRun.IsOpen("GeneralShopPurchaseWin"));
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralShopPurchaseWin");
            Until(() => !GameRun.IsOpen("GeneralShopPurchaseWin"));

            Tap("GeneralShopWin", "Go_ShopItem/Go_ScrollRect/Go_ShopList/ShopItem_1");
            Until(() => GameRun.IsOpen("GeneralShopPurchaseWin"));
            Assert.Equal("500", Label("GeneralShopPurchaseWin", "Go_ItemPurchase/Go_Price/Txt_Num").text);
            GameRun.Click("GeneralShopPurchaseWin", "Go_ItemPurchase/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GeneralShopPurchaseWin"));
            List<Good> list = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>().GetGoodListByShopType(ShopType.MysteryShop);
            Until(() => list[1].mBuyTimes == 1);
            Assert.Equal(0, list[0].mBuyTimes);
        });
    }

    // From the start: the draw window shows the gold draw's prices, the ten draw's red while the
    // player's gold falls short; with the gold for it, ten are drawn from its button, the awards
    // come to the draw show and the results window opens on them.
    [Fact]
    public void FromTheStartTenGoldDrawsAreMadeFromTheDrawWindow()
    {
        FromTheStart(() =>
        {
            // As the tavern building opens it once the camera is on it.
            Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", new LuckDrawBiz(Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>().GetLuckDrawData()));
            Until(() => GameRun.IsOpen("LuckDrawWin"));
            Text ten = GameRun.Find("LuckDrawWin", "Go_NormalLuckDraw/Go_NormalCost_10/Txt_NormalCost_1").GetComponent<Text>();
            Assert.Equal("90000", ten.text);
            Assert.Equal(Constant.CatColorRed, ten.color);

            Singleton<CurrencyMgr>.Instance.GoldCount.Value = 90000;
            Assert.Equal(Constant.CatColorWhite, ten.color);
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = null;
            GameRun.Click("LuckDrawWin", "Go_NormalLuckDraw/Btn_NormalLuckDraw_10");
            Until(() => Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList != null);
            Assert.Equal(1001, Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList[0].ItemId);
            // The results window opens on the ten draw's results.
            Until(() => GameRun.IsOpen("LuckDrawResultWin"));
            Assert.True(GameRun.Find("LuckDrawResultWin", "Go_TenTimeResult").gameObject.activeSelf);
            Assert.False(GameRun.Find("LuckDrawResultWin", "Go_OneTimeResult").gameObject.activeSelf);
        });
    }
}
