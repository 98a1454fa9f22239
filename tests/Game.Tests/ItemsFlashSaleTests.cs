extern alias gameserver;
using Xunit;

// The flash sale's Lua runs in the first game started in a process, as on a device: its class
// starts one game.
[Collection("PlayerLoop")]
public class ItemsFlashSaleTests
{
    // From the start: a lucky discount the server brings shows the main window's time-limited sale
    // button and, a second later, its window: the gift's name, price and the items and numbers of
    // its row, which its Lua hands it. Its buy button goes to the store, which does not take the payment and says so; the window
    // stays, closes by its button and opens again from the main window's.
    [Fact]
    public void FromTheStartALuckyDiscountsFlashSaleIsOfferedAndNotPaid()
    {
        ItemsTests.FromTheStart(() =>
        {
            gameserver::GameServer.Server.Notify(gameserver::NetClient.InCodes.LuckyDiscountNotify, "{\"_goods_id\":1,\"_lastTs\":3600,\"_purchased\":false}");
            ItemsTests.Until(() => GameRun.Find("MainWin", "Go_ActivityList/Btn_TimeLimitedSale").gameObject.activeInHierarchy);
            ItemsTests.Until(() => GameRun.IsOpen("ActivityFlashSalesWin"));
            const string sale = "Go_ActivityFlashSales/";
            const string gift = sale + "Go_FirstCharge/Go_Recharge/Go_ItemList/";
            Assert.Equal("Flash Sale", GameRun.Label("ActivityFlashSalesWin", sale + "Txt_Title"));
            Assert.Equal("4.99", GameRun.Label("ActivityFlashSalesWin", sale + "Go_FirstCharge/Btn_Recharge/Text"));
            Assert.Equal("Item_1001", GameRun.Find("ActivityFlashSalesWin", gift + "Go_Item1/Img_Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("5", GameRun.Label("ActivityFlashSalesWin", gift + "Go_Item1/Txt_Num"));
            Assert.Equal("Item_16", GameRun.Find("ActivityFlashSalesWin", gift + "Go_Item2/Img_Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("2", GameRun.Label("ActivityFlashSalesWin", gift + "Go_Item2/Txt_Num"));
            Assert.False(GameRun.Find("ActivityFlashSalesWin", gift + "Go_Item3").gameObject.activeSelf);

            GameRun.Click("ActivityFlashSalesWin", sale + "Go_FirstCharge/Btn_Recharge");
            ItemsTests.Until(() => GameRun.IsOpen("DownloadPromptWin"));
            Assert.Equal("The payment was not made.", GameRun.Label("DownloadPromptWin", "Go_DownloadPrompt/Txt_Content"));
            GameRun.Click("DownloadPromptWin", "Go_DownloadPrompt/Go_ButtonGrid/Btn_Ensure");
            ItemsTests.Until(() => !GameRun.IsOpen("DownloadPromptWin"));
            Assert.True(GameRun.IsOpen("ActivityFlashSalesWin"));

            GameRun.Click("ActivityFlashSalesWin", sale + "Btn_Close");
            ItemsTests.Until(() => !GameRun.IsOpen("ActivityFlashSalesWin"));
            GameRun.Click("MainWin", "Go_ActivityList/Btn_TimeLimitedSale");
            ItemsTests.Until(() => GameRun.IsOpen("ActivityFlashSalesWin"));
        });
    }
}
