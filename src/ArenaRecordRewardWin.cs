using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A new best arena rank, shown once when the arena opens after the win that reached it: the rank
/// before and now, the grade now, and the diamonds the climb brings. Its confirm button closes it.
/// </summary>
public class ArenaRecordRewardWin : UIBaseWindow
{
    private Text txtOldRank;
    private Text txtNewRank;
    private Image imgGrade;
    private Text txtDiamond;
    private Button btnConfirm;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtOldRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Rank/Txt_OldRank");
        txtNewRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Rank/Txt_NewRank");
        imgGrade = UGUITool.GetChildControl<Image>(gameObject, "Go_Rank/Img_GradeIcon");
        txtDiamond = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Txt_Num");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        AsyncArenaPvpBiz biz = windowBiz as AsyncArenaPvpBiz;
        txtOldRank.text = biz.oldMyRank.ToString();
        txtNewRank.text = biz.mMyRank.ToString();
        RefIcon.SetSprite(imgGrade, string.Format("Icon_Grade_{0}", biz.mMyStage));
        txtDiamond.text = biz.extraDiamond.ToString();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnConfirm.onClick.RemoveAllListeners();
    }

    private void BtnConfirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaRecordRewardWin");
    }
}
