/*
 * One reusable row of a leaderboard list that scrolls without end. Awake caches the row's child UI
 * controls by path, along with the scroll view that owns it. InitInfo fills those controls from a
 * GeneralRankInfo: it picks the score or title widgets to show by board type, and shows a medal
 * image for the top ranks. When the scroll view moves the row from one end to the other, the
 * recycle overrides pull the next or previous entry and hide the row if that entry has rank 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralRankGroup : InfiniteItem {

    float recorderHeight;
    protected GeneralRanklScrollView generalRanklScrollView;
    Text Txt_Rank;
    Text Txt_Name;
    Image Img_Rank;
    Text Txt_Score;
    private Image Img_Title;
    private Image Img_TeamIcon;
    private Text Txt_TeamLevel;

    protected override void Awake()
    {
        base.Awake();
        Txt_Rank = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Txt_Rank");
        Txt_Name = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Txt_Name");
        Img_Rank = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Group/Img_Rank");
        Txt_Score = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Go_Layout/Txt_Score");

        Img_Title = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Group/Go_Layout/Img_Title");
        Img_TeamIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(this.gameObject,
            "Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");

        recorderHeight = mRect.rect.height;
        // The row must sit under a GeneralRanklScrollView, which supplies the entries during
        // recycling.
        generalRanklScrollView = (GeneralRanklScrollView)scrollRect;
    }
    public void InitInfo(GeneralRankInfo _info)
    {
        RefActor _refActor = RefActor.GetRefData(_info.icon);
        RefIcon.SetSprite(Img_TeamIcon, _refActor.HeadIcon);
        Txt_TeamLevel.text = _info.level.ToString();
        // Async PvP shows a grade icon instead of a score. The peak board shows the layer value
        // and a title icon found from the score rank that this value maps to. Other boards show
        // only the layer value.
        if (_info.rankType == GeneralRankType.Asypvprank)
        {
            Txt_Score.gameObject.SetActive(false);
            Img_Title.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Title, string.Format("Icon_Grade_{0}", _info.grade));
        }
        else if (_info.rankType == GeneralRankType.Peakednessrank)
        {
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
            Img_Title.gameObject.SetActive(true);
            var dueModel = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistRankModel>();
            var dueTitle = RefDuelistTitle.GetRefdata(dueModel.GetScoreRankByScore(_info.layer));
            RefIcon.SetSprite(Img_Title, dueTitle.TitleIcon);
        }
        else {
            Img_Title.gameObject.SetActive(false);
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
        }
        Txt_Name.text = _info.name;
        // The top three use a medal sprite named after the rank; for example, rank 2 gives
        // Adorn_Rank_02.
        if (_info.rank <= 3) {
            RefIcon.SetSprite(Img_Rank, string.Format("Adorn_Rank_0{0}",_info.rank));
            Img_Rank.gameObject.SetActive(true);
            Txt_Rank.gameObject.SetActive(false);
        }
        else {
            Txt_Rank.gameObject.SetActive(true);
            Txt_Rank.text = _info.rank.ToString();
            Img_Rank.gameObject.SetActive(false);
        }
    }
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        GeneralRankInfo _info = generalRanklScrollView.GetNextItem();
        // Rank 0 means there is no entry, so the row is hidden instead of filled.
        if (_info.rank != 0)
        {
            InitInfo(_info);
            gameObject.SetActive(true);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        GeneralRankInfo _info = generalRanklScrollView.GetLastItem();
        if (_info.rank != 0)
        {
            InitInfo(_info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
/// <summary>
/// Plain value type for one leaderboard row, so each copy is independent. The one-argument
/// constructor sets rank, leaves the other fields empty and uses the power board type.
/// </summary>
public struct GeneralRankInfo
{
    public int rank;    //数组名次
    public string name; //队名
    public int level;   //队等级
    public int icon;    //队头像
    public int layer;   //通过关卡数

    //以下异步专用
    public GeneralRankType rankType;
    public int grade;//段位

    public GeneralRankInfo(int _rank)
    {
        rank = _rank;
        name = string.Empty;
        level = 0;
        icon = 0;
        layer = 0;
        rankType = GeneralRankType.PowerRank;
        grade = 0;
    }
}
