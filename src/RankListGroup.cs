/*
 * Fills the reused cells of a rank list. Each RankGroup finds its name, rank and three hero-icon
 * slots once in Awake, and InitInfo writes one RankInfo into them. When the infinite scroll moves
 * a cell to the other end, the cell asks the RanklistScrollView for an entry and hides itself if
 * it gets null. Rank_HeroIcon draws one hero's portrait, quality art, level, stars and class
 * icons.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于竞技场和组队战的排行副本，负责组ui与数据结合
/// </summary>
public class RankGroup : InfiniteItem
{
    private Text txtName;
    private Text txtRank;
    private Image imgRank;
    /// <summary>
    /// Public but kept out of Unity serialization. It is set in Awake.
    /// </summary>
    [System.NonSerialized]
    public GameObject Go_Group;
    private float recorderHeight;
    private List<Rank_HeroIcon> Herolist = new List<Rank_HeroIcon>();
    protected RanklistScrollView RanklistScrollRect;

    protected override void Awake()
    {
        base.Awake();
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Name");
        txtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Rank");
        imgRank = UGUITool.GetChildControl<Image>(gameObject, "Go_GeneralRankGroup/Go_Group/Img_Rank");
        // There are exactly three hero slots, Go_HeroIcon0 to Go_HeroIcon2. A missing one makes
        // Find return null, and the GetComponent call then throws.
        for (int i = 0; i < 3; i++)
        {
            string pathname = string.Format("Go_GeneralRankGroup/Go_Group/Go_TeamIcon/Go_HeroIcon{0}", i.ToString());
            Herolist.Add(transform.Find(pathname).GetComponent<Rank_HeroIcon>());
        }
        Go_Group = transform.Find("Go_GeneralRankGroup/Go_Group").gameObject;
        recorderHeight = mRect.rect.height;
        // scrollRect comes from InfiniteItem and must be a RanklistScrollView, or this cast throws
        // InvalidCastException.
        RanklistScrollRect = (RanklistScrollView)scrollRect;
    }

    /// <summary>
    /// 将排行数据绑定到Cell里
    /// </summary>
    /// <param name="_info">排行数据</param>
    public void InitInfo(RankInfo _info)
    {
        // A null entry leaves the cell showing whatever it held before.
        if (_info == null)
        {
            return;
        }
        txtName.text = _info.mName;//名称
        // Ranks up to 3 use a medal sprite named from the rank, so rank 2 loads Adorn_Rank_02.
        // Higher ranks show the number as text instead.
        if (_info.rank <= 3)
        {
            RefIcon.SetSprite(imgRank, string.Format("Adorn_Rank_0{0}", _info.rank));
            imgRank.gameObject.SetActive(true);
            txtRank.gameObject.SetActive(false);
        }
        else
        {
            txtRank.gameObject.SetActive(true);
            txtRank.text = _info.rank.ToString();
            imgRank.gameObject.SetActive(false);
        }
        // Slots beyond the entry's hero count are hidden. Two heroes show slots 0 and 1 and hide
        // slot 2, and heroes past the third are not shown.
        for (int i = 0; i < Herolist.Count; i++)//英雄
        {
            if (i >= _info.mHeroList.Count)
            {
                Herolist[i].gameObject.SetActive(false);
            }
            else
            {
                Herolist[i].gameObject.SetActive(true);
                Herolist[i].InitInfo(_info.mHeroList[i]);
            }
        }
    }

    /// <summary>
    /// 为InfiniteItem重写，当它被第一个滑到最后的情况下，对它进行数据更新操作
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // A null entry hides the cell instead of leaving stale data in view.
        RankInfo tmpInfo = RanklistScrollRect.GetNextItem();
        if (tmpInfo != null)
        {
            InitInfo(tmpInfo);
            gameObject.SetActive(true);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 为InfiniteItem重写，当它被最后一个滑到第一的情况下，对它进行数据更新操作
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Mirror of DoFirstToLast for a cell moved to the front, filled from GetLastItem. A null
        // result hides the cell.
        RankInfo tmpInfo = RanklistScrollRect.GetLastItem();
        if (tmpInfo != null)
        {
            InitInfo(tmpInfo);
            gameObject.SetActive(true);
        }
        else {
            gameObject.SetActive(false);
        }       
    }
}

/// <summary>
/// 复用英雄，负责英雄的显示
/// </summary>
public class Rank_HeroIcon : MonoBehaviour
{
    /// <summary>
    /// 英雄图标
    /// </summary>
    private Image imgHeroIcon;
    /// <summary>
    /// 英雄背景框（稀有度）
    /// </summary>
    private Image imgHeroIconBg;
    /// <summary>
    /// 英雄边框
    /// </summary>
    private Image imgQualityFrame;
    /// <summary>
    /// 英雄技能类型背景
    /// </summary>
    private Image imgHeroClassBg;
    /// <summary>
    /// 英雄技能类型Icon
    /// </summary>
    private Image imgHeroClass;
    /// <summary>
    /// 英雄技能类型饰品
    /// </summary>
    private Image imgAdornClass;
    /// <summary>
    /// 英雄星级
    /// </summary>
    private StarLevelControl slvHero;
    /// <summary>
    /// 等级
    /// </summary>
    private Text txt_Level;
    /// <summary>
    /// Child paths are fixed. SLv_Hero is found with transform.Find, so it must exist.
    /// </summary>
    private void Awake()
    {
        imgHeroIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_HeroIcon");
        imgHeroIconBg = UGUITool.GetChildControl<Image>(gameObject, "Img_HeroIconBg");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_QualityFrame");
        imgHeroClassBg = UGUITool.GetChildControl<Image>(gameObject, "Img_HeroClassBg");
        imgHeroClass = UGUITool.GetChildControl<Image>(gameObject, "Img_HeroClass");
        imgAdornClass = UGUITool.GetChildControl<Image>(gameObject, "Img_Adorn_Class");
        slvHero = transform.Find("SLv_Hero").GetComponent<StarLevelControl>();
        txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Img_Level/Txt_Level");
    }

    /// <summary>
    /// 根据英雄ID绑定图像到英雄面板
    /// </summary>
    public void InitInfo(TeamViewHeroData _teaminfo)
    {
        // starNum picks the background, frame and class adorn sprites as well as the stars. For
        // example, starNum 4 loads equipQualityBG_4 and heroQualityFrame_4.
        RefActor heroinfo = RefActor.GetRefData(_teaminfo.heroId);//头像
        RefIcon.SetSprite(imgHeroIcon, heroinfo.HeadIcon);
        RefIcon.SetSprite(imgHeroIconBg, string.Format("equipQualityBG_{0}", _teaminfo.starNum));//品质背景
        RefIcon.SetSprite(imgQualityFrame, string.Format("heroQualityFrame_{0}", _teaminfo.starNum));//品质边框
        RefIcon.SetSprite(imgAdornClass, string.Format("heroClassAdorn_{0}", _teaminfo.starNum));//技能背景特效
        txt_Level.text = _teaminfo.level.ToString();//等级
        slvHero.SetStarLevel(_teaminfo.starNum);//星级
        // Class values other than 1, 2 or 3 set no class sprites, so a reused icon keeps the ones
        // from its previous hero.
        switch (heroinfo.Class)//职业
        {
            case 1:
                RefIcon.SetSprite(imgHeroClass, "icon_dps");
                RefIcon.SetSprite(imgHeroClassBg, "icon_dps_BG");
                break;
            case 2:
                RefIcon.SetSprite(imgHeroClass, "icon_tank");
                RefIcon.SetSprite(imgHeroClassBg, "icon_tank_BG");
                break;
            case 3:
                RefIcon.SetSprite(imgHeroClass, "icon_heals");
                RefIcon.SetSprite(imgHeroClassBg, "icon_heals_BG");
                break;
        }
    }
}
