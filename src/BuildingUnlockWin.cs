/*
 * Shows a building's unlock requirement and the button that unlocks it, using the
 * BuildingUnlockBiz set in AddSubscribe. OnAfterOpen then fills the name, icon, description and
 * required team level. The button is grayed and disabled while the team level is below the
 * requirement. A successful unlock request closes this window and opens BuildingUnlockSuccessWin
 * with the same biz. Home camera operations are blocked from OnPreOpen until OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUnlockWin : UIBaseWindow, IEscapeClickHandler
{
    private Text Text_Name;
    private Image Img_Icon;
    private Text Txt_Info;
    private Text Txt_Level;
    private Button Btn_UnLock;

    private ImageEffect imgUnLockBtn;
    private BuildingUnlockBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        
        Text_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Go_Name/Text_Name");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Info/Img_Icon");
        Txt_Info = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Txt_Info");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Go_UnlockLevel/Txt_Level");

        Btn_UnLock = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Btn_UnLock");
        imgUnLockBtn = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_Win/Btn_UnLock");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        Btn_UnLock.onClick.AddListener(Btn_UnLock_OnClick);
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        RefreshUI();

    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_UnLock.onClick.RemoveAllListeners();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (BuildingUnlockBiz)windowBiz;
    }


    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockWin", true);
            return true;
        }
        return false;
    }


    // 刷新
    private void RefreshUI()
    {
        RefBuildingInfo refInfo = RefBuildingInfo.GetRefData(biz.Data.buildingId);

        RefNormalBuildingRank refCurLv = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));//get level 1 first
        // Both lookups use key offset 0, so the icon, the description and the team-level
        // requirement all come from the same rank entry.
        RefNormalBuildingRank refNextLv = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));//get level 1 first

        // 名字
        Text_Name.text = GameMessage.GetLang(refInfo.Name);
        RefIcon.SetSprite(Img_Icon, refNextLv.IconId);
        Txt_Info.text = GameMessage.GetLang(refCurLv.Tips);

       
   
        // For example, with team level 10 and a requirement of 12, the button is grayed and
        // disabled and "12" appears in the red color tag, which the format string closes with
        // </color>.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refNextLv.TeamLevelNeed)
        {
            imgUnLockBtn.EndGray();
            Btn_UnLock.interactable = true;
            Txt_Level.text = string.Format("{0}{1}</color>", Constant.CatColorStringGreen, refNextLv.TeamLevelNeed);
        }
        else
        {
            imgUnLockBtn.BeginGray();
            Btn_UnLock.interactable = false;
            Txt_Level.text = string.Format("{0}{1}</color>", Constant.CatColorStringRed, refNextLv.TeamLevelNeed);
        }
       
    }


    private void Btn_UnLock_OnClick()
    {
        IMainCityNetWork iMainCityNetWork = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();
        // The building id is sent narrowed to ushort. The callback closes this window by its type
        // name.
        iMainCityNetWork.RequestBuildingUnLock((ushort)biz.Data.buildingId, (System.Action)delegate()
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
            // Passing the same biz lets the success window show the same building and send its
            // unlock message when it closes.
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUnlockSuccessWin", biz, null);
        });

    }
}
