/*
 * Lets the player pick one of up to three chests to post as a guild mutual-help request. When the
 * window subscribes, the chest list from IUGCMapInterface feeds the chest display and fills box0
 * to box2 by each chest's index, showing only the post buttons of chests that exist. Pressing a
 * post button sends the chest's slot and ID through GuildMutualHelpBiz, unless the chest is
 * locked. A successful reply shows a tip, refreshes the help and request lists, and closes the
 * window.
 */
using Client;
using UnityEngine.UI;

/// <summary>
/// 陪打募集宝箱选择窗口
/// </summary>
public class GuildMutualHelpChestSelectWin : UIBaseWindow
{
    private Button btnBack;

    private GuildMutualHelpBiz Biz;
    private UGCChestModulCtr uGCChestModulCtr;

    private Button ChestButton0;
    private Button ChestButton1;
    private Button ChestButton2;

    private UGCChestControl box0;
    private UGCChestControl box1;
    private UGCChestControl box2;
    private IUGCMapInterface ugcMapInterface;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        uGCChestModulCtr = UGUITool.GetChildControl<UGCChestModulCtr>(gameObject, "Go_GuildMutualHelpChestSelect/Go_UGCChest");
        ChestButton0 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest0/Btn_Post");
        ChestButton1 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest1/Btn_Post");
        ChestButton2 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest2/Btn_Post");
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        ChestButton0.onClick.RemoveAllListeners();
        ChestButton1.onClick.RemoveAllListeners();
        ChestButton2.onClick.RemoveAllListeners();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(btnBackOnClick);
        ChestButton0.onClick.AddListener(ChestButton0OnClick);
        ChestButton1.onClick.AddListener(ChestButton1OnClick);
        ChestButton2.onClick.AddListener(ChestButton2OnClick);
    }

    private void GuildRequestUgcBoxHelpCallBack(bool _isOk)
    {
        // On failure nothing happens, and the window stays open so another chest can be chosen.
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpChestPublishSuccess"), 200, 1f);
            Biz.RefreshChestHelpListFun();
            Biz.RefreshRequestChestFun();
            btnBackOnClick();
        }
    }

    private void ChestButton0OnClick()
    {
        if (box0 != null)
        {
            // A chest in state Closs only shows the locked tip and sends no request.
            if (box0.state.Value == UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200, 1f);
                return;
            }

            // Slot 1 is sent with box0's chest ID; the other two buttons send 2 and 3 for box1 and
            // box2.
            Biz.GuildRequestUgcBoxHelp(1, box0.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }

    private void ChestButton1OnClick()
    {
        if (box1 != null)
        {
            if (box1.state.Value == UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200, 1f);
                return;
            }

            Biz.GuildRequestUgcBoxHelp(2, box1.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }

    private void ChestButton2OnClick()
    {
        if (box2 != null)
        {
            if (box2.state.Value == UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200, 1f);
                return;
            }

            Biz.GuildRequestUgcBoxHelp(3, box2.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Biz must be set before InitInfo runs and before any post button is pressed, because
        // every request goes through it.
        Biz = windowBiz as GuildMutualHelpBiz;
        InitInfo();
    }

    private void InitInfo()
    {
        ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        uGCChestModulCtr.Init(ugcMapInterface.GetUGCChestList());

        // All three buttons start hidden, so a slot with no matching chest stays hidden.
        ChestButton0.gameObject.SetActive(false);
        ChestButton1.gameObject.SetActive(false);
        ChestButton2.gameObject.SetActive(false);
        for (int i = 0; i < ugcMapInterface.GetUGCChestList().Count; i++)
        {
            // The chest's index, not its position in the list, picks the slot. For example, a list
            // holding chests with index 3 and 1 fills box2 and box0 and shows buttons 2 and 0,
            // leaving button 1 hidden. Any other index is ignored.
            switch (ugcMapInterface.GetUGCChestList()[i].index)
            {
                case 1:
                    box0 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton0.gameObject.SetActive(true);
                    break;
                case 2:
                    box1 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton1.gameObject.SetActive(true);
                    break;
                case 3:
                    box2 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton2.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    private void btnBackOnClick()
    {
        // This is also reached from the success callback, which closes the window after posting.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpChestSelectWin");
    }
}
