/*
 * Shows every duelist title with its required score and rewards in a scroll view that reuses a
 * fixed pool of rows. InitData builds one entry per title, marked reached when the best score
 * meets the title's score, and gives the pool's rows the first entries. The rest wait in rearList.
 * When the base scroll rect recycles a row from one end to the other, the row asks the scroll rect
 * for the next or previous entry. The three lists then shift as a window: preList before the
 * visible rows, curList visible, rearList after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DuelistRewardItem : InfiniteItem
{
    private Text txtTitleName;

    private Image imgTitleIcon;

    private Text txtScore;

    private Text txtDuelistCoinReward;

    private Text txtDiamondReward;

    private GameObject selectedGo;

    private DuelistRewardScrollRect dRscrollRect;

    private DuelistRewardData data;

    protected override void Awake()
    {
        base.Awake();
        this.txtTitleName = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_Name");
        this.imgTitleIcon = UGUITool.GetChildControl<Image>(base.gameObject, "Img_Title");
        this.txtScore = UGUITool.GetChildControl<Text>(base.gameObject, "Go_ScoreRequired/Txt_Num");
        this.txtDuelistCoinReward = UGUITool.GetChildControl<Text>(base.gameObject, "Go_Reward/Txt_Num0");
        this.txtDiamondReward = UGUITool.GetChildControl<Text>(base.gameObject, "Go_Reward/Txt_Num1");
        // Overlay shown on titles not yet reached and hidden on reached ones.
        this.selectedGo = base.gameObject.transform.FindChild("Go_Bg_Unactivated").gameObject;
    }
    public void InitData(DuelistRewardScrollRect _scrollRect, DuelistRewardData _data)
    {
        this.dRscrollRect = _scrollRect;
        this.data = _data;
        this.Refresh();
    }
    /// <summary>
    /// A null entry means the window has no more data on that side, so the row is hidden instead of
    /// drawn.
    /// </summary>
    protected void Refresh()
    {
        if (this.data == null)
        {
            base.gameObject.SetActive(false);
            return;
        }
        if (data.HadBeenReached)
        {
            this.selectedGo.SetActive(false);
        }
        else
        {
            this.selectedGo.SetActive(true);
        }
        this.txtTitleName.text = RefLanguage.GetLanguage(this.data.RefData.TitleName).Content;
        RefIcon.SetSprite(this.imgTitleIcon, this.data.RefData.TitleIcon);
        this.imgTitleIcon.SetNativeSize();
        this.txtScore.text = this.data.RefData.Score.ToString();
        this.txtDuelistCoinReward.text = this.data.RefData.DuelistCoinReward.ToString();
        this.txtDiamondReward.text = this.data.RefData.DiamondReward.ToString();
    }
    /// <summary>
    /// Takes the first waiting entry after the window. If none is left, the result is null and
    /// Refresh hides the row.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        this.data = this.dRscrollRect.GetNextData(this.data.RefData.Score);
        this.Refresh();
    }
    /// <summary>
    /// Mirror of DoFirstToLast: takes the nearest entry before the window, or null when there is
    /// none.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        this.data = this.dRscrollRect.GetPreviouData(this.data.RefData.Score);
        this.Refresh();
    }
}
public class DuelistRewardData
{
    public RefDuelistTitle RefData;
    public bool HadBeenReached;
}
public class DuelistRewardScrollRect : InfiniteScrollRect
{
    private DuelistRewardItem[] itemArray;

    /// <summary>
    /// Working list used only inside InitData and cleared at its end, so the data lives only in the
    /// three window lists.
    /// </summary>
    private List<DuelistRewardData> datas = new List<DuelistRewardData>();

    private List<DuelistRewardData> preList = new List<DuelistRewardData>();

    private List<DuelistRewardData> curList = new List<DuelistRewardData>();

    private List<DuelistRewardData> rearList = new List<DuelistRewardData>();

    /// <summary>
    /// The empty override replaces the base Start, so nothing is set up until InitData is called.
    /// </summary>
    protected override void Start()
    {
    }
    public void InitData(DuelistMainBiz _biz)
    {
        this.content.gameObject.SetActive(true);
        this.itemArray = this.content.GetComponentsInChildren<DuelistRewardItem>(true);
        RefDuelistTitle.Foreach(delegate(RefDuelistTitle _refData)
        {
            DuelistRewardData duelistRewardData = new DuelistRewardData();
            duelistRewardData.RefData = _refData;
            duelistRewardData.HadBeenReached = (_biz.Model.GetRpHighestDuelistScore().Value >= _refData.Score);
            int count = this.datas.Count;
            // A new entry with a lower score than the last one swaps places with it once. This
            // orders the list only when each title is at most one place out of order. For example,
            // scores arriving as 100, 0 and 300 end as 0, 100, 300.
            if (count != 0 && duelistRewardData.RefData.Score < this.datas[count - 1].RefData.Score)
            {
                DuelistRewardData lastData = this.datas[count - 1];
                this.datas[count - 1] = duelistRewardData;
                duelistRewardData = lastData;
            }
            this.datas.Add(duelistRewardData);
            return false;
        });
        this.preList.Clear();
        this.curList.Clear();
        this.rearList.Clear();
        // Fills the visible window with as many entries as there are rows. With 8 rows and 12
        // titles, curList takes 4 fewer than it would need for all, so 8 go to curList and 4 to
        // rearList.
        this.curList.AddRange(this.datas.GetRange(0, Mathf.Min(this.itemArray.Length, this.datas.Count)));
        if (this.datas.Count > this.itemArray.Length)
        {
            this.rearList.AddRange(this.datas.GetRange(this.itemArray.Length, this.datas.Count - this.itemArray.Length));
        }
        base.upable = (this.rearList.Count > 0);
        base.downable = (this.preList.Count > 0);
        base.InitPosition();
        // The scroll range is the total row height minus the viewport height, and never negative.
        // With 100-unit rows, 12 titles and a 500-unit viewport, contentMaxY is contentMinY + 700.
        // This needs at least one pooled row.
        float height = this.itemArray[0].GetComponent<RectTransform>().rect.height;
        base.contentMinY = this.content.localPosition.y;
        base.contentMaxY = base.contentMinY + Mathf.Clamp(height * (float)this.datas.Count - this.mRectTransform.rect.height, 0f, float.MaxValue);
        for (int i = 0; i < this.itemArray.Length; i++)
        {
            if (i < this.datas.Count)
            {
                this.itemArray[i].gameObject.SetActive(true);
                this.itemArray[i].InitData(this, this.datas[i]);
            }
            else
            {
                this.itemArray[i].gameObject.SetActive(false);
            }
        }
        this.datas.Clear();
    }
    /// <summary>
    /// Moves the last entry of preList to the front of curList and pushes curList's last entry to
    /// the front of rearList, so the window keeps its size. The returned entry is null when preList
    /// is empty.
    /// </summary>
    public DuelistRewardData GetPreviouData(int _scoreOfBoundary)
    {
        DuelistRewardData result = null;
        if (this.preList.Count > 0)
        {
            result = this.preList[this.preList.Count - 1];
            this.preList.RemoveAt(this.preList.Count - 1);
            this.curList.Insert(0, result);
            this.rearList.Insert(0, this.curList[this.curList.Count - 1]);
            this.curList.RemoveAt(this.curList.Count - 1);
        }
        base.upable = (this.rearList.Count > 0);
        base.downable = (this.preList.Count > 0);
        return result;
    }
    /// <summary>
    /// Mirror of GetPreviouData: rearList's first entry joins the end of curList, and curList's
    /// first entry moves to the end of preList.
    /// </summary>
    public DuelistRewardData GetNextData(int _scoreOfBoundary)
    {
        DuelistRewardData result = null;
        if (this.rearList.Count > 0)
        {
            result = this.rearList[0];
            this.rearList.RemoveAt(0);
            this.curList.Add(result);
            this.preList.Add(this.curList[0]);
            this.curList.RemoveAt(0);
        }
        base.upable = (this.rearList.Count > 0);
        base.downable = (this.preList.Count > 0);
        return result;
    }
}
