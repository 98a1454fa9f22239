/*
 * Shows one row of the duelist leaderboard and refills it as the infinite list recycles rows.
 * DuelistRankScrollRect gives each row its first entry through InitData. Later it asks the row for
 * the next or previous entry whenever the row moves from one end of the list to the other. Refresh
 * then redraws the row from that entry, or hides the row when there is no entry.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class DuelistRankItem : InfiniteItem {

    Text txtRank;
    Image imgIcon;
    Text txtName;
    Text txtScore;
    Image imgTitleIcon;
    GameObject goImgRank;
    Image imgRank;

    DuelistRankScrollRect dRscrollRect;
    /// <summary>
    /// Entry currently drawn; null hides the row on the next Refresh.
    /// </summary>
    DuelistRankInfo data = null;

    protected override void Awake()
    {
        base.Awake();

        txtRank = UGUITool.GetChildControl<Text>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Rank");
        imgIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Name");
        txtScore = UGUITool.GetChildControl<Text>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Score");
        imgTitleIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Img_Title");
        // goImgRank and imgRank point at the same child: one toggles its visibility and the other
        // sets its sprite.
        goImgRank = this.transform.Find("Go_GeneralRankGroup/Go_Group/Img_Rank").gameObject;
        imgRank = UGUITool.GetChildControl<Image>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Img_Rank");
    }

    /// <summary>
    /// The scroll rect must be stored before Refresh runs, because Refresh asks it for the title
    /// that matches the score.
    /// </summary>
    public void InitData(DuelistRankScrollRect _scrollRect, DuelistRankInfo _data)
    {
        this.dRscrollRect = _scrollRect;
        this.data = _data;

        Refresh();
    }

    protected void Refresh()
    {
        if (this.data == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        { 
            this.gameObject.SetActive(true);
            txtRank.text = this.data._rank.ToString();
            RefIcon.SetSprite(imgIcon, RefActor.GetRefData(this.data._icon).HeadIcon);
            txtName.text = this.data._name;
            txtScore.text = this.data._score.ToString();
            RefIcon.SetSprite(imgTitleIcon, this.dRscrollRect.GetRefDuelistTitle(this.data._score).TitleIcon);
            // Only ranks up to 3 get a medal image, and its sprite name embeds the rank; for
            // example, rank 2 gives Adorn_Rank_02.
            if (this.data._rank <= 3)
            {
                goImgRank.SetActive(true);
                RefIcon.SetSprite(imgRank, string.Format("Adorn_Rank_0{0}", this.data._rank));
            }
            else
            {
                goImgRank.SetActive(false);
            }
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // The scroll rect slides its window forward and returns null once no entries remain after
        // it, which hides this row.
        this.data = this.dRscrollRect.GetNextData();
        Refresh();
    }
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        this.data = this.dRscrollRect.GetPreviouData();
        Refresh();
    }

}
