/*
 * Displays one candidate hero in a station's garrison selection and toggles that hero's selection
 * when clicked. StartUp stores the hero id and the BuildingStationBiz, looks up the hero's data
 * and fills in the portrait, both attribute icons, the name and the attribute value. It takes the
 * selected look from the biz. A click asks the biz to remove or add the hero, and the view changes
 * only when the biz accepts. A refused add with code 1 shows a tip instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 据点候选武将信息控制器
/// </summary>
public class StationCandidateController : MonoBehaviour, IPointerClickHandler
{
    public Image imgBg;                     // 攻防武将资质属性背景
    public Image imgSelectedSign;           // 攻防武将选中标识
    public Text txtName;                     // 武将名
    public Image imgPrimaryAttrType01;      // 武将种族
    public Image imgPrimaryAttrType02;      // 攻防属性
    public Text txtAttribute;               // 武将等级
    public HeroPortraitCtrl heroProtrait;           // 武将头像

    private int heroId;                     // 武将id
    private BuildingStationBiz biz;         // 据点业务

    /// <summary>
    /// 初始化
    /// </summary>
    public void StartUp(BuildingStationBiz.StationCandidateInfo _info, BuildingStationBiz _biz)
    {
        this.biz = _biz;
        this.heroId = _info.heroId;
        // The hero struct comes from the hero list by id, and its rank, level, star and break
        // values drive the display below.
        var hero = HeroModule.BizHero.GetBoHeroStructInList(heroId);
        UpdateInfo(hero, _info, biz.IsHeroAlreadySelected(heroId));
    }

    /// <summary>
    /// 点击回掉
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    private void UpdateInfo(HeroModule.BoHeroInfoStruct _hero, BuildingStationBiz.StationCandidateInfo _info, bool _selected)
    {
        SetSelected(_selected);
        var actorData = RefActor.GetRefData(_hero.id);
        var refRankInfo = RefRankInfo.GetRefData(_hero.id, _hero.rankLevel);
        heroProtrait.SetContent(_hero.id, _hero.rankLevel, _hero.level, _hero.starLevel);
        // The first icon shows the hero's own primary attribute. Any value not listed leaves the
        // icon's sprite unchanged.
        switch (actorData.PrimaryAttrType)
        {
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Int");
                break;
            case PrimaryAttrType.Con:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Attribute_Manual");
                break;
            default:
                break;
        }

        // The second icon shows the attribute the station building asks for, taken from the biz
        // rather than from the hero.
        switch (biz.buildingInfo.HeroProperty)
        {
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Int");
                break;
            case PrimaryAttrType.Con:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Attribute_Manual");
                break;
            default:
                break;
        }

        txtName.text = GameMessage.GetLang(actorData.Name);
        // The colour is indexed by the rank quality, so QualityColor needs an entry for every
        // quality value used.
        txtName.color = Constant.QualityColor[(int)refRankInfo.Quality];
        // A hero with break level 2 shows as the name followed by " +2", and break level 0 shows
        // the plain name.
        if (_hero.breakLevel > 0)
            txtName.text = StringUtil.StringBuild(txtName.text, " +", _hero.breakLevel);
        txtAttribute.text = _info.primaryAttrValue.ToString();
    }

    private void OnClick()
    {
        // The biz, not this view, holds the selection state, so each click checks it there before
        // toggling.
        if (biz.IsHeroAlreadySelected(heroId))
        {
            if (biz.TryRemoveSelectedHero(heroId))
            {
                SetSelected(false);
            }
        }
        else
        {
            int _msgCode;
            if (biz.TryAddSelectedHero(heroId, out _msgCode))
            {
                SetSelected(true);
            }
            else
            {
                // Only code 1 gives feedback; any other failure code leaves the view unchanged.
                switch (_msgCode)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NoMoreGarrisonHero"), 200f, 1f);
                        break;
                }
            }
        }
    }

    private void SetSelected(bool _selected)
    {
        // The background sprite and the selected mark change together, so they always agree.
        RefIcon.SetSprite(imgBg, _selected ? "StationCandidateSelectedBG" : "StationCandidateNormalBG");
        imgSelectedSign.gameObject.SetActive(_selected);
    }

}
