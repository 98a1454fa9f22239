/*
 * Drives the chapter map window. OnInitGUI finds the back button, the star reward button and its
 * count text by child path. OnAfterOpen wires the clicks and shows the total star count from
 * ChapterModel. OnPreClose removes those listeners, so reopening the window does not add them
 * twice. Back, whether from the button or from Escape, asks the main stage to convert the chapter
 * view back to the world.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节地图界面：返回世界地图、星级奖励入口和已获得的星数
/// </summary>
public class ChapterMapWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnBack;
    private Button btnStarReward;
    private Text txtStarNum;

    bool IEscapeClickHandler.OnEscapeClick()
    {
        OnBtnBackClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        btnStarReward = UGUITool.GetChildControl<Button>(gameObject, "Btn_StarReward");
        txtStarNum = UGUITool.GetChildControl<Text>(gameObject, "Btn_StarReward/Txt_Num");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(OnBtnBackClick);
        btnStarReward.onClick.AddListener(OnBtnStarRewardClick);
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        txtStarNum.text = chapterModel.GetAllChallengeStarCount().ToString();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        btnStarReward.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 离开章节回到世界地图，镜头拉远
    /// </summary>
    private void OnBtnBackClick()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // Does nothing when the current stage is not a MainStage.
        if (mainStage != null)
        {
            mainStage.AreaConverter.ConvertChapterToWorld(null);
        }
    }

    /// <summary>
    /// 打开星级奖励，关闭后由奖励窗口重新打开本界面
    /// </summary>
    private void OnBtnStarRewardClick()
    {
        // Ignores raycasts on the button (0.5) before closing this window and MainWin and opening
        // the reward window with the chapter biz.
        UGUITool.IgnoreRaycast(btnStarReward.gameObject, 0.5f);
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("StageStarRewardWin", chapterModel.biz);
    }
}
