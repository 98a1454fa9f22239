using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The server's account of the player's currencies and items, seen through the game's windows.
[Collection("World")]
public class ServerAccountTests
{
    // From the start, in the main city: the mystery store, unlocked from its building, opens on
    // no goods; a refresh takes its 20 diamonds and brings them, and a good bought for 500 gold
    // takes that gold from the player, as the city's resource bar shows, and after logging in
    // again too.
    [Fact]
    public void AGoodBoughtInTheMysteryStoreTakesItsGold()
    {
        GameRun.Start();
        try
        {
            DeviceTests.InTheCity();
            ServerAccountTests.TapBuilding(BuildingType.MysteryStore);
            Until(() => GameRun.IsOpen("BuildingUnlockWin"));
            GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
            Until(() => GameRun.IsOpen("BuildingUnlockSuccessWin"));
            GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
            // A building takes one tap a second.
            GameRun.Frames(40, () => false);
            ServerAccountTests.TapBuilding(BuildingType.MysteryStore);
            Until(() => GameRun.IsOpen("GeneralShopWin"));
            Text gold = GameRun.Find("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount").GetComponent<Text>();
            Text diamonds = GameRun.Find("GeneralShopWin", "Go_ResourceBar/Diamond/Txt_Num").GetComponent<Text>();
            Assert.True(GameRun.IsOpen("ResourceWin"));
            Assert.Equal("25000", gold.text);
            Assert.Equal("300", diamonds.text);

            GameRun.Click("GeneralShopWin", "Go_Refresh/BtnRefresh");
            Transform goods = GameRun.Find("GeneralShopWin", "Go_ShopItem/Go_ScrollRect/Go_ShopList");
            Until(() => goods.childCount == 2);
            Until(() => diamonds.text == "280");
            GameRun.Tap(goods.GetChild(1).gameObject);
            Until(() => GameRun.IsOpen("GeneralShopPurchaseWin"));
            GameRun.Click("GeneralShopPurchaseWin", "Go_ItemPurchase/Btn_Confirm");
            Until(() => gold.text == "24500");
            Assert.Equal("24500", gold.text);

            // The server keeps the player's gold for the run: logged out from the settings and in
            // again, the player has what is left.
            GameRun.Click("GeneralShopWin", "Go_Return/Btn_Return");
            Until(() => GameRun.IsOpen("MainWin"));
            GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
            Until(() => GameRun.IsOpen("CharacterInfoWin"));
            GameRun.Click("CharacterInfoWin", "Btn_Setting");
            Until(() => GameRun.IsOpen("SystemSettingWin"));
            GameRun.Click("SystemSettingWin", "Go_TeamIconChange/Btn_Quit");
            DeviceTests.InTheCity();
            Until(() => GameRun.IsOpen("ResourceWin"));
            Assert.Equal("24500", GameRun.Find("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount").GetComponent<Text>().text);
        }
        finally
        {
            GameRun.End();
        }
    }

    static void Until(Func<bool> _done)
    {
        GameRun.Frames(600, _done);
        Assert.True(_done());
    }

    // The player taps the building's name label in the city.
    static void TapBuilding(BuildingType _type)
    {
        GameRun.Tap(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(RefBuildingInfo.GetRefData((int)_type).Name).gameObject);
    }
}
