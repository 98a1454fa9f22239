/*
 * Shows one hero in the hero list and handles clicks on it. Initialize reads the hero's list
 * entry. An active hero shows its level and stars; an inactive one shows a shard count and a bar
 * toward activation. GetControl runs only once, on first use. A click reads the hero again and
 * makes it the current hero. It then opens the info window if the hero is active, or asks for
 * activation once shards reach GetActiveCost.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英雄列表中的一个英雄：已激活显示等级与星级，未激活显示碎片进度。
/// 点击已激活英雄打开英雄信息界面；未激活且碎片足够时请求激活（合成）。
/// </summary>
public class HeroListItem : MonoBehaviour
{
    private const int MAX_STAR = 5;

    private int heroId;
    /// <summary>
    /// Guards GetControl so that reusing this item for another hero does not add a second click
    /// listener.
    /// </summary>
    private bool alreadyGetControl = false;

    private Button btnClick;
    private HeroPortraitCtrlSimple heroPortrait;
    private Text txtName;
    private Text txtLevel;
    private GameObject goStar;
    private Image[] imgStars = new Image[MAX_STAR];
    private GameObject goShard;
    private Slider sliderShard;
    private Text txtShard;

    public void Initialize(int _heroId)
    {
        if (!alreadyGetControl)
        {
            GetControl();
        }
        heroId = _heroId;

        HeroModule.BoHeroInList hero = HeroModule.BizHero.GetBoHeroInList(_heroId, false);
        if (hero == null)
        {
            // With no list entry, the controls keep whatever they showed before, even though
            // heroId has already changed.
            return;
        }
        RefActor refActor = RefActor.GetRefData(_heroId);
        heroPortrait.SetContent(_heroId, hero.rankLevel.Value);
        txtName.text = GameMessage.GetLang(refActor.Name);

        bool actived = hero.actived.Value;
        txtLevel.gameObject.SetActive(actived);
        goStar.SetActive(actived);
        goShard.SetActive(!actived);
        if (actived)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), hero.level.Value);
            for (int i = 0; i < MAX_STAR; i++)
            {
                // Shows the first starLevel stars. A value above 5 still shows only five.
                imgStars[i].gameObject.SetActive(i < hero.starLevel.Value);
            }
        }
        else
        {
            int cost = GetActiveCost(_heroId);
            txtShard.text = string.Format("{0}/{1}", hero.shardCount.Value, cost);
            // 7 shards against a cost of 10 gives 0.7. A cost of 0 or less shows a full bar.
            sliderShard.value = cost > 0 ? Mathf.Clamp01((float)hero.shardCount.Value / cost) : 1f;
        }
    }

    /// <summary>
    /// 激活所需碎片，与英雄列表排序时判断可激活的数量一致
    /// </summary>
    public static int GetActiveCost(int _heroId)
    {
        return RefHeroStar.GetRefData(_heroId).needShard;
    }

    private void GetControl()
    {
        btnClick = UGUITool.AddMissingComponent<Button>(gameObject);
        heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(gameObject, "Go_HeroPortrait");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Txt_Level");
        goStar = UGUITool.GetChildControl<Transform>(gameObject, "Go_Star").gameObject;
        for (int i = 0; i < MAX_STAR; i++)
        {
            imgStars[i] = UGUITool.GetChildControl<Image>(goStar, string.Format("Img_Star{0}", i + 1));
        }
        goShard = UGUITool.GetChildControl<Transform>(gameObject, "Go_Shard").gameObject;
        sliderShard = UGUITool.GetChildControl<Slider>(goShard, "Slider_Shard");
        txtShard = UGUITool.GetChildControl<Text>(goShard, "Txt_Shard");
        btnClick.onClick.AddListener(OnClick);
        alreadyGetControl = true;
    }

    private void OnClick()
    {
        // Read again at click time, so the choice reflects the hero's state now rather than when
        // the item was drawn.
        HeroModule.BoHeroInList hero = HeroModule.BizHero.GetBoHeroInList(heroId, false);
        if (hero == null)
        {
            return;
        }
        // HeroActive takes no hero id, so the current hero is set first in both branches.
        HeroModule.BizHero.SetCurrentHero(heroId);
        if (hero.actived.Value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", new HeroInfoWinBiz());
            return;
        }
        if (hero.shardCount.Value >= GetActiveCost(heroId))
        {
            HeroModule.BizHero.HeroActive();
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroShardNotEnough"), 200f, 1f);
        }
    }
}
