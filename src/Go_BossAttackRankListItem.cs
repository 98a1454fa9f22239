/*
 * Shows one player row in the recycled boss invasion ranking list. Init writes the name, level,
 * score and head icon. It colors the local player's own row green, and for ranks 1 to 3 it swaps
 * the rank number for a badge sprite. The scroll callbacks pull the next or previous entry from
 * the scroll view and hide the row when it gets null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_BossAttackRankListItem : BossAttackRankInfiniteItem
{
    private Text Txt_Rank;
    private Text Txt_Name;
    private Text Txt_Level;
    private Text Txt_Score;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Image Img_Rank;

    protected override void Awake()
    {
        base.Awake();

        Txt_Rank = UGUITool.GetChildControl<Text>(gameObject, "Txt_Rank");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Txt_Level");
        Txt_Score = UGUITool.GetChildControl<Text>(gameObject, "Txt_Score");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Frame");
        Img_Rank = UGUITool.GetChildControl<Image>(gameObject, "Img_Rank");
    }

    public void Init(BossAttackRankPlayerData _date)
    {
        Txt_Name.text = _date.name;
        Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _date.lv);
        Txt_Score.text = _date.score.ToString();
        RefActor _ref = RefActor.GetRefData(_date.headIconId);
        // When no actor is found, the icon keeps whatever sprite it showed before.
        if (_ref != null)
        {
            RefIcon.SetSprite(Img_Icon, _ref.HeadIcon);
        }

        // Both branches set the colors, so a recycled row does not keep the green from the
        // player's own entry.
        if (_date.isYourself)
        {
            Txt_Name.color = Color.green;
            Txt_Level.color = Color.green;
        }
        else
        {
            Txt_Name.color = Color.white;
            Txt_Level.color = Color.white;
        }
        // Ranks 1 to 3 hide the number and show a badge; for example, rank 2 uses Adorn_Rank_02.
        // Any other rank, such as 7, shows the text "7".
        if (_date.rankLv == 1)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_01");
        }
        else if (_date.rankLv == 2)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_02");
        }
        else if (_date.rankLv == 3)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_03");
        }
        else
        {
            Txt_Rank.gameObject.SetActive(true);
            Img_Rank.gameObject.SetActive(false);
            Txt_Rank.text = _date.rankLv.ToString();
        }
    }

    #region 父类事件

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        BossAttackRankPlayerData data = bossInvadeRankScrollView.GetNextItem();
        // A null entry hides the row instead of filling it.
        if (data == null)
            gameObject.SetActive(false);
        else {
            gameObject.SetActive(true);
            Init(data);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Same handling as DoFirstToLast, for the previous entry.
        BossAttackRankPlayerData data = bossInvadeRankScrollView.GetLastItem();
        if (data == null)
            gameObject.SetActive(false);
        else
        {
            gameObject.SetActive(true);
            Init(data);
        }
    }
    #endregion
}
