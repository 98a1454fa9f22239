using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The jobs on heroes and their pieces, each from the start: the game is started against the server
// stand-in, the tester logs in through the login's windows and the main window's hero button lists
// the heroes, whose pages are reached by taps.
[Collection("PlayerLoop")]
public class HeroesTests
{
    // The hero list from the main window: hero 4, not owned, with too few shards is refused with a
    // tip; hero 1 opens its page with its name and its model, which throws nothing in the city,
    // the next hero's arrow shows hero 3, and the back button returns to the list.
    [Fact]
    public void AHeroTappedInTheListOpensItsPageAndOneWithoutEnoughShardsIsRefused()
    {
        HeroesTests.World(() =>
        {
            HeroListItem[] heroes = HeroesTests.HeroList();
            Assert.Equal(3, heroes.Length);
            GameRun.Tap(heroes[2].gameObject);
            Assert.True(HeroesTests.TipShown("Not enough hero shards."));
            Assert.False(GameRun.IsOpen("HeroInfoWin"));

            TextWriter console = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            GameRun.Tap(heroes[0].gameObject);
            GameRun.Frames(60, () => GameRun.IsOpen("HeroInfoWin"));
            GameRun.Frames(60, () => HeroInfoWin.GetShowHero() != null);
            Console.SetError(console);
            Assert.Equal("Aria", GameRun.Label("HeroInfoWin", "Go_HeroInfo/Go_BaseInfo/Text_HeroName"));
            Assert.NotNull(HeroInfoWin.GetShowHero());
            Assert.DoesNotContain("Exception", log.ToString());

            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Btn_Arrow_1");
            Assert.Equal(3, HeroModule.BizHero.GetCurrentHero());

            GameRun.Click("HeroInfoWin", "Go_Title/Btn_Back");
            GameRun.Frames(60, () => GameRun.IsOpen("HeroListWin"));
            Assert.True(GameRun.IsOpen("HeroListWin"));
            Assert.False(GameRun.IsOpen("HeroInfoWin"));
        });
    }

    // Hero 1's attributes: a short press on its exp book 101 uses one, and the level the server
    // grants shows; book 104, held by none, can be bought only from team level 40; book 102 opens
    // its purchase, where two cost 100 diamonds and are bought; the detail button lists the
    // hero's attributes.
    [Fact]
    public void AnExpBookLevelsAHeroUpAndAnotherIsBoughtInItsAttributes()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(0);
            GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_HeroAttribute");
            GameRun.Frames(60, () => GameRun.IsOpen("HeroAttributeWin"));
            string list = "Go_HeroAttribute/Go_ScrollList/Go_List/";
            Assert.Equal("20/30", GameRun.Label("HeroAttributeWin", "Go_HeroAttribute/Go_Power/Go_PlayLv/Txt_Lv"));
            GameRun.Click("HeroAttributeWin", list + "Go_LevelUP/Btn_LevelUp");
            string books = list + "Go_AttributeTip/Go_ItemList/Go_Item_";
            Assert.Equal("3", GameRun.Label("HeroAttributeWin", books + "0/Txt_Num"));

            HeroesTests.Press(GameRun.Find("HeroAttributeWin", books + "0").gameObject);
            GameRun.Frames(120, () => GameRun.Label("HeroAttributeWin", "Go_HeroAttribute/Go_Power/Go_PlayLv/Txt_Lv") == "21/30");
            Assert.Equal("21/30", GameRun.Label("HeroAttributeWin", "Go_HeroAttribute/Go_Power/Go_PlayLv/Txt_Lv"));

            HeroesTests.Press(GameRun.Find("HeroAttributeWin", books + "3").gameObject);
            Assert.True(HeroesTests.TipShown("Buying this book needs team level 40."));
            Assert.False(GameRun.IsOpen("HeroAttributeExpbookPurchaseWin"));

            HeroesTests.Press(GameRun.Find("HeroAttributeWin", books + "1").gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("HeroAttributeExpbookPurchaseWin"));
            string buy = "Go_HeroAttributeExpbookPurchase/";
            Assert.Equal("Exp Book", GameRun.Label("HeroAttributeExpbookPurchaseWin", buy + "Go_ItemInfo/Go_Name/Txt_Name"));
            GameRun.Click("HeroAttributeExpbookPurchaseWin", buy + "Go_SaleNum/Go_Num/Btn_Add");
            Assert.Equal("100", GameRun.Label("HeroAttributeExpbookPurchaseWin", buy + "Go_SalePrice/Go_Total/Txt_Num"));
            GameRun.Click("HeroAttributeExpbookPurchaseWin", buy + "Btn_Sale");
            GameRun.Frames(120, () => !GameRun.IsOpen("HeroAttributeExpbookPurchaseWin"));
            Assert.False(GameRun.IsOpen("HeroAttributeExpbookPurchaseWin"));
            Assert.True(HeroesTests.TipShown("Bought."));
            Assert.Equal(200, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);

            GameRun.Click("HeroAttributeWin", list + "Go_BaseAttribute/Go_Btn/Btn_Detail");
            GameRun.Frames(30, () => GameRun.IsOpen("AttributeDetailWin"));
            Text[] shown = GameRun.Find("AttributeDetailWin", "Go_AttributeDetail").GetComponentsInChildren<Text>();
            Assert.Contains("Physical Attack", shown.Select(_text => _text.text));
        });
    }

    // Hero 3, its 20 shards enough for its second star, opens on its attributes: the star-up
    // panel's upgrade takes it to star 2, whose success window shows, and hero 1's affinity with
    // it rises to level 2 in hero 1's affinity window. Hero 1, 5 shards short of its next phase,
    // is refused.
    [Fact]
    public void AHeroIsStarredUpWithItsShardsAndTheLinkedHerosAffinityRises()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(1);
            GameRun.Frames(30, () => GameRun.IsOpen("HeroAttributeWin"));
            string list = "Go_HeroAttribute/Go_ScrollList/Go_List/";
            Assert.Equal("20/20", GameRun.Label("HeroAttributeWin", list + "Go_StarUP/Go_Cost/Txt_Num"));
            GameRun.Click("HeroAttributeWin", list + "Go_StarUP/Btn_StarUp");
            GameRun.Click("HeroAttributeWin", list + "Go_HeroUpgrade/Btn_Upgrade");
            GameRun.Frames(150, () => GameRun.IsOpen("HeroUpgradeSuccessWin"));
            Assert.True(GameRun.IsOpen("HeroUpgradeSuccessWin"));
            Assert.Equal(2, HeroModule.BizHero.GetBoHeroStructInList(3).starLevel);
            GameRun.Click("HeroUpgradeSuccessWin", "");
            Assert.False(GameRun.IsOpen("HeroUpgradeSuccessWin"));

            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Btn_Arrow_0");
            Assert.Equal(1, HeroModule.BizHero.GetCurrentHero());
            Assert.Equal("5/20", GameRun.Label("HeroAttributeWin", list + "Go_StarUP/Go_Cost/Txt_Num"));
            GameRun.Click("HeroAttributeWin", list + "Go_HeroUpgrade/Btn_Upgrade");
            GameRun.Frames(30, () => false);
            Assert.Equal(0, HeroModule.BizHero.GetBoHeroStructInList(1).phase);

            GameRun.Click("HeroAttributeWin", list + "Go_Fate");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroAffinityWin"));
            string details = "Go_HeroSkill/Go_AffinityDetails/";
            Assert.Equal("Brothers in arms", GameRun.Label("HeroAffinityWin", "Go_HeroSkill/Go_AffinityList/Go_Scroll/Go_Grid/Go_AffinityGroup_For_HeroAffinity0/Txt_AffinitylName"));
            Assert.Equal("Magic defence +20%", GameRun.Label("HeroAffinityWin", details + "Go_BaseValue/Txt_Details"));
            Assert.Equal("Magic defence +30%", GameRun.Label("HeroAffinityWin", details + "Go_NextValue/Txt_Details"));
        });
    }

    // Hero 1's breakthrough from its page: the break window asks 100 gold, a break stone and 5
    // shards, which the player holds; the break the server grants shows its success window and the
    // page names the hero at break 1. Hero 3, at level 10 below the break's 11, is refused.
    [Fact]
    public void AHeroBreaksThroughInItsBreakWindowAndOneBelowItsLevelIsRefused()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(0);
            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Go_BtnList/Btn_HeroBreak");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroBreakWin"));
            string operate = "Go_HeroBreak/Go_Operate/";
            Assert.Equal("100", GameRun.Label("HeroBreakWin", operate + "Go_Cost/Txt_Num"));
            Assert.Equal("2/1", GameRun.Label("HeroBreakWin", operate + "Go_ItemList/Go_Item0/Txt_Num"));
            Assert.Equal("5/5", GameRun.Label("HeroBreakWin", operate + "Go_ItemList/Go_Item1/Txt_Num"));
            GameRun.Click("HeroBreakWin", operate + "Btn_Break");
            GameRun.Frames(120, () => GameRun.IsOpen("HeroUpgradeSuccessWin"));
            Assert.True(GameRun.IsOpen("HeroUpgradeSuccessWin"));
            Assert.Equal("+1", GameRun.Label("HeroUpgradeSuccessWin", "Go_HeroIcon/Go_HeroNow/Go_HeroName/Txt_HeroLevel"));
            Assert.Equal(" +1", GameRun.Label("HeroInfoWin", "Go_HeroInfo/Go_BaseInfo/Text_RankLevel"));
            GameRun.Click("HeroUpgradeSuccessWin", "");
            GameRun.Click("HeroBreakWin", "Go_HeroBreak/Btn_Close");
            Assert.False(GameRun.IsOpen("HeroBreakWin"));

            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Btn_Arrow_1");
            Assert.Equal(3, HeroModule.BizHero.GetCurrentHero());
            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Go_BtnList/Btn_HeroBreak");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroBreakWin"));
            GameRun.Click("HeroBreakWin", operate + "Btn_Break");
            Assert.True(HeroesTests.TipShown("The hero's level is too low."));
            Assert.Equal(0, HeroModule.BizHero.GetHeroBreakLevel(3));
        });
    }

    // Hero 1's training from its page: a normal training takes the train stone held and the roll
    // the server gives shows beside each attribute; kept, the attributes' bars take it. The
    // advanced training, two stones, is refused.
    [Fact]
    public void AHeroIsTrainedAndItsRollKeptInItsTrainingWindow()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(0);
            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Go_BtnList/Btn_HeroTrain");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroTrainWin"));
            string train = "Go_HeroTrain/";
            Assert.Equal("1", GameRun.Label("HeroTrainWin", train + "Go_Operate/Go_Cost/Txt_Num"));
            Assert.Equal("0/1000", GameRun.Label("HeroTrainWin", train + "Go_Attribute/Go_Attribute1/Pgb_Attribute/Txt_Exp"));
            GameRun.Click("HeroTrainWin", train + "Go_Operate/Btn_Train");
            GameRun.Frames(120, () => GameRun.Find("HeroTrainWin", train + "Go_Operate/Btn_Change").gameObject.activeSelf);
            Assert.Equal("+10", GameRun.Label("HeroTrainWin", train + "Go_Attribute/Go_Attribute1/Txt_ValueChange"));
            GameRun.Click("HeroTrainWin", train + "Go_Operate/Btn_Change");
            GameRun.Frames(120, () => GameRun.Label("HeroTrainWin", train + "Go_Attribute/Go_Attribute1/Pgb_Attribute/Txt_Exp") == "10/1000");
            Assert.Equal("10/1000", GameRun.Label("HeroTrainWin", train + "Go_Attribute/Go_Attribute1/Pgb_Attribute/Txt_Exp"));

            GameRun.Click("HeroTrainWin", train + "Go_TrainList/Go_Advanced/Tog_Advanced");
            GameRun.Click("HeroTrainWin", train + "Go_Operate/Btn_Train");
            Assert.True(HeroesTests.TipShown("Not enough Train Stone."));
            GameRun.Click("HeroTrainWin", "Btn_Close");
            Assert.False(GameRun.IsOpen("HeroTrainWin"));
        });
    }

    // Hero 3's skills from its page's skill tab: its first moba skill, open at hero level 5, costs
    // 150 gold for level 2 and goes up; its second, opening at 15, is locked at its level 10 and its
    // upgrade takes no press.
    [Fact]
    public void AHerosSkillIsTrainedOnItsSkillTabAndALockedOneIsNot()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(1);
            GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_SkillTrain");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroSkillTrainWin"));
            string skills = "Go_SkillTrain/Go_BasicSkill/";
            Assert.Equal("1", GameRun.Label("HeroSkillTrainWin", skills + "Go_MobaSkill1/Go_SkillIcon/Txt_Level"));
            Assert.Equal("150", GameRun.Label("HeroSkillTrainWin", skills + "Go_MobaSkill1/Go_SkillInfo/Go_Cost/Go_ItemCost0/Txt_Num"));
            Assert.True(GameRun.Find("HeroSkillTrainWin", skills + "Go_MobaSkill2/Go_SkillIcon/Go_Lock").gameObject.activeSelf);

            HeroesTests.Press(GameRun.Find("HeroSkillTrainWin", skills + "Go_MobaSkill2/Btn_Upgrade").gameObject);
            HeroesTests.Press(GameRun.Find("HeroSkillTrainWin", skills + "Go_MobaSkill1/Btn_Upgrade").gameObject);
            GameRun.Frames(120, () => GameRun.Label("HeroSkillTrainWin", skills + "Go_MobaSkill1/Go_SkillIcon/Txt_Level") == "2");
            Assert.Equal("2", GameRun.Label("HeroSkillTrainWin", skills + "Go_MobaSkill1/Go_SkillIcon/Txt_Level"));
            Assert.Equal(1, HeroModule.BizHero.GetHeroSkillTrainData(3).mobaLevel02);
            Assert.Equal(24850, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
        });
    }

    // Hero 1's runes from its page's rune tab: its first slot takes rune 3001, two held, whose
    // window inlays it; its second takes 3002, none held, whose window composes it from two 3001
    // and 100 gold; its third is locked and refused with a tip. The rank preview shows the next
    // rank's runes.
    [Fact]
    public void ARuneIsComposedAndInlaidOnAHerosRuneTabAndALockedSlotIsRefused()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenHero(0);
            GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_Hero");
            GameRun.Frames(30, () => GameRun.IsOpen("RunePromoteWin"));
            string slots = "Go_RunePromote/Go_Rune/Go_RuneSlots/";
            GameRun.Click("RunePromoteWin", slots + "Btn_Rune1_Slot");
            GameRun.Frames(30, () => GameRun.IsOpen("RuneOperationWin"));
            Assert.Equal("Ember Rune", GameRun.Label("RuneOperationWin", "Img_RuneInfo/Txt_RuneName"));
            GameRun.Click("RuneOperationWin", "Img_RuneInfo/Btn_Confirm");
            Assert.True(GameRun.Find("RuneOperationWin", "Img_Right_Bg").gameObject.activeSelf);
            Assert.Equal("100", GameRun.Label("RuneOperationWin", "Img_Right_Bg/Img_Compose/Txt_Cost_Label/Txt_CostValue"));
            GameRun.Click("RuneOperationWin", "Img_Right_Bg/Btn_Compose");
            Assert.True(HeroesTests.TipShown("<color=#00f6ffff>Ember Rune</color> is composed."));
            Assert.Equal(24900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);

            GameRun.Click("RuneOperationWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("RuneOperationWin"));
            GameRun.Click("RunePromoteWin", slots + "Btn_Rune0_Slot");
            GameRun.Frames(30, () => GameRun.IsOpen("RuneOperationWin"));
            Assert.Equal("Owned: 2", GameRun.Label("RuneOperationWin", "Img_RuneInfo/Txt_Num"));
            GameRun.Click("RuneOperationWin", "Img_RuneInfo/Btn_Confirm");
            GameRun.Frames(120, () => HeroModule.BizRune.GetRuneIdAtSlot(1, 0) != 0);
            Assert.Equal(3001, HeroModule.BizRune.GetRuneIdAtSlot(1, 0));
            GameRun.Frames(30, () => !GameRun.IsOpen("RuneOperationWin"));
            Assert.False(GameRun.IsOpen("RuneOperationWin"));

            GameRun.Click("RunePromoteWin", slots + "Btn_Rune2_Slot");
            Assert.True(HeroesTests.TipShown("This rune slot is not unlocked yet."));
            Assert.False(GameRun.IsOpen("RuneOperationWin"));

            GameRun.Click("RunePromoteWin", "Go_RunePromote/Go_Rune/Btn_RuneRankInfo");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroUpgradePreviewWin"));
            Assert.False(GameRun.Find("HeroUpgradePreviewWin", "Go_Preview/Go_After/Go_RuneAfter_1/Go_RuneView/Img_Lock").gameObject.activeSelf);
            Assert.False(GameRun.Find("HeroUpgradePreviewWin", "Go_Preview/Go_After/Go_RuneAfter_2/Go_RuneView/Img_Rune").gameObject.activeSelf);
        });
    }

    // Hero 1's unique weapon from its page's tab, tapped before the hero's model shows: its next
    // level asks 500 gold and a break stone, the advance the server grants shows the rise in its
    // success window, and the preview shows the weapon on the hero. Hero 3, below the level its
    // weapon asks, is refused.
    [Fact]
    public void AHerosUniqueWeaponAdvancesOnItsTabAndOneBelowItsLevelIsRefused()
    {
        HeroesTests.World(() =>
        {
            GameRun.Tap(HeroesTests.HeroList()[0].gameObject);
            GameRun.Frames(60, () => GameRun.IsOpen("HeroInfoWin"));
            GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_UniqueEquip");
            GameRun.Frames(30, () => GameRun.IsOpen("UniqueEquipTrainWin"));
            string train = "Go_UniqueEquipTrain/";
            Assert.Equal("Aria's Blade", GameRun.Label("UniqueEquipTrainWin", train + "Go_EquipInfo/Go_EquipName/Txt_EquipName"));
            Assert.Equal("500", GameRun.Label("UniqueEquipTrainWin", train + "Go_Operate/Go_Gold/Txt_GoldNum"));
            GameRun.Click("UniqueEquipTrainWin", train + "Go_Operate/Btn_Advance");
            Assert.Null(HeroInfoWin.GetShowHero());
            GameRun.Frames(150, () => GameRun.IsOpen("UniqueEquipUpgradeSuccessWin"));
            Assert.True(GameRun.IsOpen("UniqueEquipUpgradeSuccessWin"));
            Assert.Equal("Physical Attack+15", GameRun.Label("UniqueEquipUpgradeSuccessWin", "Go_UpgradeSuccess/Go_AttributeBonus/Txt_Attribute"));
            Assert.Equal(1, HeroModule.BizHero.GetUniqueWeapon());
            // A tap closes it once its effects have played.
            GameRun.Frames(90, () =>
            {
                GameRun.Click("UniqueEquipUpgradeSuccessWin", "");
                return !GameRun.IsOpen("UniqueEquipUpgradeSuccessWin");
            });
            Assert.False(GameRun.IsOpen("UniqueEquipUpgradeSuccessWin"));

            GameRun.Click("UniqueEquipTrainWin", train + "Go_EquipInfo/Btn_Preview");
            GameRun.Frames(30, () => GameRun.IsOpen("UniqueEquipShowWin"));
            Assert.False(GameRun.IsOpen("HeroInfoWin"));
            GameRun.Click("UniqueEquipShowWin", "Go_UniqueEquipShow/Btn_Back");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroInfoWin"));
            Assert.False(GameRun.IsOpen("UniqueEquipShowWin"));

            // Hero 3's page opens on its star-up, its shards being enough.
            GameRun.Click("HeroInfoWin", "Go_HeroInfo/Btn_Arrow_1");
            Assert.Equal(3, HeroModule.BizHero.GetCurrentHero());
            GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_UniqueEquip");
            GameRun.Frames(30, () => GameRun.IsOpen("UniqueEquipTrainWin"));
            GameRun.Click("UniqueEquipTrainWin", train + "Go_Operate/Btn_Advance");
            Assert.True(HeroesTests.TipShown("Not enough hero shards."));
            Assert.Equal(0, HeroModule.BizHero.GetUniqueWeapon());
        });
    }

    // Hero 1's equipment from its page's equipment tab: the empty weapon slot lists the bag's
    // weapons and replacing puts one on, adding its 20 attack; the worn weapon's tip takes it off
    // again. The armour slot, with no armour in the bag, is refused with a tip.
    [Fact]
    public void AWeaponIsPutOnFromTheBagAndTakenOffInItsTip()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenEquipment();
            ItemManager items = Singleton<ItemManager>.Instance;
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            string weapon = "Img_Mask/Go_EquipSlots/Go_EquipSlot_1/";
            HeroesTests.PutOn(weapon, items.WeaponSlot);
            Assert.Equal(2001, items.WeaponSlot.Equip.Value.Item.UniformRefdata.ItemID);
            Assert.Equal(attack + 20, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            GameRun.Click("HeroEquipWin", weapon + "Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", weapon + "Go_EquipBtnList/Btn_Info");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroEquipToolTipWin"));
            Assert.Equal("+20", GameRun.Label("HeroEquipToolTipWin", "Go_Main/Go_PropertyAndButton/Go_Property/Go_Property0/Txt_Value"));
            GameRun.Click("HeroEquipToolTipWin", "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Demount");
            GameRun.Frames(120, () => items.WeaponSlot.Equip.Value == null);
            Assert.Null(items.WeaponSlot.Equip.Value);
            Assert.Equal(attack, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            GameRun.Click("HeroEquipWin", "Img_Mask/Go_EquipSlots/Go_EquipSlot_2/Go_EquipSlot/Img_BG");
            Assert.True(HeroesTests.TipShown("No equipment."));
        });
    }

    // Hero 1's worn weapon made stronger from its slot's buttons: strengthened for 100 gold, starred
    // up with a star stone put in the star-up window (refused at no chance before one is put in),
    // and refined with a break stone.
    [Fact]
    public void AWornWeaponIsStrengthenedStarredUpAndRefinedFromItsSlot()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenEquipment();
            ItemManager items = Singleton<ItemManager>.Instance;
            string weapon = "Img_Mask/Go_EquipSlots/Go_EquipSlot_1/";
            HeroesTests.PutOn(weapon, items.WeaponSlot);
            HeroEquip worn = items.WeaponSlot.Equip.Value;

            GameRun.Click("HeroEquipWin", weapon + "Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", weapon + "Go_EquipBtnList/Btn_UpGrade");
            GameRun.Frames(30, () => GameRun.IsOpen("EquipStrengthenWin"));
            Assert.Equal("/100", GameRun.Label("EquipStrengthenWin", "Go_Strengthen/Go_cost/Txt_Nextcost"));
            GameRun.Click("EquipStrengthenWin", "Go_Strengthen/Btn_strengthen");
            GameRun.Frames(120, () => worn.EnchantLvl.Value == 1);
            Assert.Equal(1, worn.EnchantLvl.Value);
            Assert.Equal(24900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            GameRun.Click("EquipStrengthenWin", "Go_Strengthen/Btn_strengthen");
            GameRun.Frames(120, () => worn.EnchantLvl.Value == 2);
            Assert.Equal(24650, Singleton<CurrencyMgr>.Instance.GoldCount.Value);

            GameRun.Click("HeroEquipWin", weapon + "Go_EquipBtnList/Btn_Forging");
            GameRun.Frames(30, () => GameRun.IsOpen("EquipUpgradeWin"));
            GameRun.Click("EquipUpgradeWin", "Go_EquipRefine/Btn_Upgrade");
            Assert.True(HeroesTests.TipShown("The success rate is zero."));
            GameRun.Click("EquipUpgradeWin", "Go_EquipRefine/Go_Gens/Go_Gen1");
            Assert.Equal("50 %", GameRun.Label("EquipUpgradeWin", "Go_EquipRefine/Go_Successrate/Txt_Successrate"));
            GameRun.Click("EquipUpgradeWin", "Go_EquipRefine/Btn_Upgrade");
            GameRun.Frames(120, () => worn.StarLv.Value == 1);
            Assert.Equal(1, worn.StarLv.Value);
            Assert.Equal(2, items.GetItemNum(16));

            GameRun.Click("HeroEquipWin", weapon + "Go_EquipBtnList/Btn_Refine");
            GameRun.Frames(30, () => GameRun.IsOpen("EquipRefineWin"));
            Assert.Equal("+10", GameRun.Label("EquipRefineWin", "Go_EquipRefine/Go_attribute/Go_Attribute_After/Txt_num_2"));
            GameRun.Click("EquipRefineWin", "Go_EquipRefine/Btn_Refine");
            GameRun.Frames(120, () => worn.RefineLv.Value == 1);
            Assert.Equal(1, worn.RefineLv.Value);

            GameRun.Click("HeroEquipWin", weapon + "Go_EquipBtnList/Btn_Glyphs");
            Assert.True(HeroesTests.TipShown("This glyph slot is locked."));
            Assert.False(GameRun.IsOpen("EquipGlyphsWin"));
        });
    }

    // Hero 1's first pyx slot takes the bag's pyx 8 and its 30 attack; its strengthening, refused
    // before a material is chosen, eats pyx 9 chosen in the materials window and reaches level 1.
    [Fact]
    public void APyxIsSetAndStrengthenedWithAnotherChosenInItsMaterials()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenEquipment();
            ItemManager items = Singleton<ItemManager>.Instance;
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            string pyx = "Img_Mask/Go_EquipSlots/Go_HallowsSlot_1/";
            HeroesTests.PutOn(pyx, items.Pyx01Slot);
            Assert.Equal(8, items.Pyx01Slot.Equip.Value.InstanceId);
            Assert.Equal(attack + 30, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            GameRun.Click("HeroEquipWin", pyx + "Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", pyx + "Go_EquipBtnList/Btn_Strength");
            GameRun.Frames(30, () => GameRun.IsOpen("SoulCraftStrengthWin"));
            string strength = "Go_Win/Go_Strength/";
            GameRun.Click("SoulCraftStrengthWin", strength + "Btn_Strength");
            Assert.True(HeroesTests.TipShown("Choose materials first."));

            GameRun.Click("SoulCraftStrengthWin", strength + "Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1");
            GameRun.Frames(30, () => GameRun.IsOpen("SoulCraftStrengthMaterialsWin"));
            string slot = "Go_Win/Go_ScrollRect/Go_Content/Go_Slot0/Go_EquipSlot/";
            GameRun.Click("SoulCraftStrengthMaterialsWin", slot + "Img_BG");
            Assert.True(GameRun.Find("SoulCraftStrengthMaterialsWin", slot + "Img_BG_Selected").gameObject.activeSelf);
            GameRun.Click("SoulCraftStrengthMaterialsWin", "Go_Win/Btn_Confirm");
            Assert.False(GameRun.IsOpen("SoulCraftStrengthMaterialsWin"));
            GameRun.Click("SoulCraftStrengthWin", strength + "Btn_Strength");
            GameRun.Frames(120, () => items.HeroEquipDict[8].EnchantLvl.Value == 1);
            Assert.Equal(1, items.HeroEquipDict[8].EnchantLvl.Value);
            Assert.Equal(attack + 45, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // Hero 1's second pyx slot takes the bag's purple pyx; its breakthrough window asks the break
    // stone held and the break the server grants takes it to +1; the next break, two stones, is
    // refused.
    [Fact]
    public void APurplePyxBreaksThroughInItsBreakWindow()
    {
        HeroesTests.World(() =>
        {
            HeroesTests.OpenEquipment();
            ItemManager items = Singleton<ItemManager>.Instance;
            string pyx = "Img_Mask/Go_EquipSlots/Go_HallowsSlot_2/";
            HeroesTests.PutOn(pyx, items.Pyx02Slot);
            HeroEquip worn = items.Pyx02Slot.Equip.Value;
            Assert.Equal(5004, worn.Item.UniformRefdata.ItemID);

            GameRun.Click("HeroEquipWin", pyx + "Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", pyx + "Go_EquipBtnList/Btn_Break");
            GameRun.Frames(30, () => GameRun.IsOpen("SoulCraftBreakWin"));
            string stone = "Go_Win/Go_Break/Go_ItemList/Go_ItemIcon1/Btn_ItemIcon1/Go_NumLayout/";
            Assert.Equal("1", GameRun.Label("SoulCraftBreakWin", stone + "Text_Num"));
            Assert.Equal("1", GameRun.Label("SoulCraftBreakWin", stone + "Text_TotalNum"));
            GameRun.Click("SoulCraftBreakWin", "Go_Win/Go_Break/Btn_Break");
            GameRun.Frames(120, () => worn.PyxBreakLv.Value == 1);
            Assert.Equal(1, worn.PyxBreakLv.Value);

            GameRun.Frames(60, () => GameRun.Label("SoulCraftBreakWin", stone + "Text_TotalNum") == "2");
            GameRun.Click("SoulCraftBreakWin", "Go_Win/Go_Break/Btn_Break");
            GameRun.Frames(30, () => false);
            Assert.Equal(1, worn.PyxBreakLv.Value);
        });
    }

    // The team's icon changed from the profile that the main window's head opens: the icon window
    // lists the heads of the list's heroes, hero 4's masked as it is not owned; a tap on hero 3's
    // head makes it the team's icon once the server agrees, a tap on hero 4's asks for nothing.
    [Fact]
    public void TheTeamIconIsChangedToAnOwnedHerosHeadFromTheProfile()
    {
        HeroesTests.World(() =>
        {
            GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
            GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
            GameRun.Click("CharacterInfoWin", "Go_BtnList/Btn_HeadPortraitChange");
            GameRun.Frames(30, () => GameRun.IsOpen("TeamIconChangeWin"));
            Transform row = GameRun.Find("TeamIconChangeWin", "Go_TeamIconChange/Go_ScrollRect/Content/Go_TeamIconGroup0");
            Transform owned = row.GetChild(1);
            Transform other = row.GetChild(2);
            Assert.False(owned.Find("Img_Mask").gameObject.activeSelf);
            Assert.True(other.Find("Img_Mask").gameObject.activeSelf);

            int icon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
            GameRun.Tap(other.gameObject);
            GameRun.Frames(30, () => false);
            Assert.Equal(icon, Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value);
            GameRun.Tap(owned.gameObject);
            GameRun.Frames(120, () => Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value == 3);
            Assert.Equal(3, Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value);
        });
    }

    // Ten sword shards, a piece's worth, list first on the backpack's equipment tab; their tip's
    // combine button opens the combining, which asks 100 gold and makes the piece the server gives.
    [Fact]
    public void APieceIsCombinedFromItsShardsFromTheBackpacksTip()
    {
        HeroesTests.World(() =>
        {
            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Backpack");
            GameRun.Frames(60, () => GameRun.IsOpen("BackpackWin"));
            GameRun.Click("BackpackWin", "Go_Toggle/Go_ToggleGroup/Tog_Items");
            GameRun.Frames(10, () => false);
            GameRun.Click("BackpackWin", "Go_Grid/Go_ItemSlot/Content/Go_Row0/Go_Slot0");
            GameRun.Frames(30, () => GameRun.IsOpen("CommonItemToolTipWin"));
            GameRun.Click("CommonItemToolTipWin", "Go_Conent/Go_SellAndUse/Btn_Compound");
            GameRun.Frames(30, () => GameRun.IsOpen("BackPackEquipCompoundWin"));
            string compound = "Go_EquipCompound/";
            Assert.Equal("Sword Shard", GameRun.Label("BackPackEquipCompoundWin", compound + "Go_Shard/Txt_Name"));
            Assert.Equal("<color=yellow>Needs 10 shards</color>", GameRun.Label("BackPackEquipCompoundWin", compound + "Go_Arrow/Go_Tip/Txt_Tip"));
            Assert.Equal("<color=white>100</color>", GameRun.Label("BackPackEquipCompoundWin", compound + "Go_Cost/Txt_Num"));
            GameRun.Click("BackPackEquipCompoundWin", compound + "Btn_Compound");
            Assert.True(HeroesTests.TipShown("Composed!"));
            Assert.Equal(0, Singleton<ItemManager>.Instance.GetItemNum(2101));
            Assert.Equal(24900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            Assert.Equal(4, Singleton<ItemManager>.Instance.EquipBackpackDict.Values.Count(_piece => _piece.Item.UniformRefdata.ItemID == 2001));
            GameRun.Frames(90, () => !GameRun.IsOpen("BackPackEquipCompoundWin"));
            Assert.False(GameRun.IsOpen("BackPackEquipCompoundWin"));
        });
    }

    // The empty slot _slot of the equipment window tapped: its candidates listed, the one chosen
    // is put on.
    static void PutOn(string _slot, HeroEquipSlot _equipSlot)
    {
        GameRun.Click("HeroEquipWin", _slot + "Go_EquipSlot/Img_BG");
        GameRun.Frames(30, () => GameRun.IsOpen("CandidateEquipWin"));
        GameRun.Click("CandidateEquipWin", "Go_Info/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
        GameRun.Frames(120, () => _equipSlot.Equip.Value != null);
    }

    // Hero 1's page open on its equipment tab.
    static void OpenEquipment()
    {
        HeroesTests.OpenHero(0);
        GameRun.Click("HeroInfoWin", "Go_ToggleList/Tog_Equip");
        GameRun.Frames(30, () => GameRun.IsOpen("HeroEquipWin"));
    }

    // A finger put on _target for a few frames and lifted, as a short press is.
    static void Press(GameObject _target)
    {
        PointerEventData finger = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(_target, finger, ExecuteEvents.pointerDownHandler);
        GameRun.Frames(3, () => false);
        ExecuteEvents.Execute(_target, finger, ExecuteEvents.pointerUpHandler);
    }

    // The main window's hero button opens the list of the player's heroes.
    static HeroListItem[] HeroList()
    {
        GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Hero");
        GameRun.Frames(60, () => GameRun.IsOpen("HeroListWin"));
        GameRun.Frames(5, () => false);
        return GameRun.Find("HeroListWin", "Panel_HeroList").GetComponentsInChildren<HeroListItem>();
    }

    // Hero _index of the list (0: hero 1, 1: hero 3) tapped, its page open on the panel it opens.
    static void OpenHero(int _index)
    {
        GameRun.Tap(HeroesTests.HeroList()[_index].gameObject);
        GameRun.Frames(60, () => GameRun.IsOpen("HeroInfoWin"));
        GameRun.Frames(60, () => HeroInfoWin.GetShowHero() != null);
    }

    // Whether a tip of _text shows, within a second.
    static bool TipShown(string _text)
    {
        Func<bool> shown = () => GameRun.IsOpen("TipsMessageWin")
            && GameRun.Find("TipsMessageWin", "").GetComponentsInChildren<TipControl>().Any(_tip => _tip.GetComponentInChildren<Text>().text == _text);
        GameRun.Frames(30, shown);
        return shown();
    }

    // The game started and the tester in the city with its main window; then _steps, and the
    // player leaves the world as the game's re-login does.
    static void World(Action _steps)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            _steps();
        }
        finally
        {
            CatGame.Instance.ReLogin();
            GameRun.End();
        }
    }
}
