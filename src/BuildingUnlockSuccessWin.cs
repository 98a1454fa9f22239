/*
 * Shows the popup for a building that has just been unlocked, filling its name, icon and
 * description from reference data for the BuildingUnlockBiz's building. While the window is open,
 * home camera operations are blocked: OnPreOpen turns them off and OnPreClose turns them back on.
 * OnPreClose also stops the UI effect and sends the BuildingUnLock message, so the message is sent
 * whichever way the window closes, by button or by Escape.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUnlockSuccessWin : UIBaseWindow, IEscapeClickHandler
{
    private Image Img_BuildingIcon;
    private Text Go_BuildingName;
    private Text Txt_des;

    private Button Txt_txt;
    private BuildingUnlockBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Img_BuildingIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_BuildingIcon");
        Go_BuildingName = UGUITool.GetChildControl<Text>(gameObject, "Go_BuildingName/Txt_des");
        Txt_des = UGUITool.GetChildControl<Text>(gameObject, "Txt_des");
        Txt_txt = UGUITool.GetChildControl<Button>(gameObject, "Txt_txt");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        
        Txt_txt.onClick.AddListener(ClosedWin);

        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1.0f, true, winInfo.windowType, 0);
    }


    // 关掉Win
    private void ClosedWin()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockSuccessWin", true);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (BuildingUnlockBiz)windowBiz;

        RefreshUI();
    }


    /// <summary>
    /// Closes and returns true only when the window is in the Opened state; otherwise it returns
    /// false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockSuccessWin", true);
            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_BuildingItemDrop_1");

        // Sending the unlock here rather than in ClosedWin covers both the button and the Escape
        // close.
        SendUnlockSuccess();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        Txt_txt.onClick.RemoveAllListeners();
    }

    // 刷新
    private void RefreshUI()
    {
        RefBuildingInfo refInfo = RefBuildingInfo.GetRefData(biz.Data.buildingId);
        // The description comes from rank key offset 0 and the icon from offset 1.
        RefNormalBuildingRank refCurLv = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));//get level 1 first
        RefNormalBuildingRank refNextLv = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 1));

        Go_BuildingName.text = GameMessage.GetLang(refInfo.Name);
        RefIcon.SetSprite(Img_BuildingIcon, refNextLv.IconId);

        Txt_des.text = GameMessage.GetLang(refCurLv.Tips);
    }

    private void SendUnlockSuccess()
    {
        //发送解锁消息
        MsgSender.SendMsg(SendType.BuildingUnLock, biz.Data.buildingId);
    }
}
