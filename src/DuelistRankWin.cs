/*
 * Shows the duelist leaderboard window. The player's own score and rank come from reactive model
 * values, and DuelistRankScrollRect fills the list below once the window has opened.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class DuelistRankWin : UIBaseWindow
{
    public static string WinName = "DuelistRankWin";

    DuelistRankDetailBiz biz;

    Text txtMyScoreNum;
    Text txtMyRankNum;

    DuelistRankScrollRect duelistRankScrollRect;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtMyScoreNum = UGUITool.GetChildControl<Text>(gameObject, "Go_MyRankInfo/Go_MyScore/Txt_ScoreNum");
        txtMyRankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_MyRankInfo/Go_MyRank/Txt_RankNum");
        duelistRankScrollRect = transform.Find("Go_RankList").GetComponent<DuelistRankScrollRect>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        this.biz = windowBiz as DuelistRankDetailBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Runs after open, when OnPreOpen has already taken biz from windowBiz.
        this.duelistRankScrollRect.InitData(this.biz);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // These subscriptions read biz, so they depend on OnPreOpen having assigned it first; each
        // value change rewrites its label.
        subscribe.Add(biz.Model.GetRpDuelistScore().Subscribe(val =>
        {
            this.txtMyScoreNum.text = val.ToString();
        }));

        subscribe.Add(biz.Model.GetRpDuelistRank().Subscribe(val =>
        {
            this.txtMyRankNum.text = val.ToString();
        }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}
