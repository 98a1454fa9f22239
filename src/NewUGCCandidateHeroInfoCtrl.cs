/*
 * Fills one candidate hero card from a HeroModule.BoHeroInList and, when the card is clicked, asks
 * NewUGCCandidateBiz to station that hero by id. The card shows the hero's name with a rank
 * suffix, fight power, portrait and primary attribute icon. The card stays blank until InitCtrl
 * supplies the hero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class NewUGCCandidateHeroInfoCtrl : MonoBehaviour, IPointerClickHandler
{
    private Text mTxtHeroName;
    private Text mTxtPower;
    private Image mImgHeroType;
    private HeroPortraitCtrl heroProtrait;
    private HeroModule.BoHeroInList mHeroInfo;
    private NewUGCCandidateBiz mNewUGCCandidateBiz;

    void Awake()
    {
        mTxtHeroName = gameObject.GetChildControl<Text>("Go_Name/Txt_HeroName");
        mTxtPower = gameObject.GetChildControl<Text>("Go_Power/Txt_PowerNum");
        heroProtrait = gameObject.GetChildControl<HeroPortraitCtrl>("Go_HeroIcon");
        mImgHeroType = gameObject.GetChildControl<Image>("Go_Name/Img_HeroType");
        // Nothing is drawn here until mHeroInfo is set, because ShowPlayerInfo returns on null.
        ShowPlayerInfo();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        mNewUGCCandidateBiz.StationHero(mHeroInfo.id);
    }
    public void InitCtrl(HeroModule.BoHeroInList heroInfo, NewUGCCandidateBiz biz)
    {
        mHeroInfo = heroInfo;
        mNewUGCCandidateBiz = biz;
        ShowPlayerInfo();
    }
    private void ShowPlayerInfo()
    {
        if (mHeroInfo == null)
            return;
        RefActor refActor = RefActor.GetRefData(mHeroInfo.id);
        mTxtPower.text = HeroModule.BizHero.GetFightPower(mHeroInfo.id).ToString();
        string heroName = RefLanguage.GetLanguage(refActor.Name).Content;
        if (mHeroInfo.rankLevel.Value > 0)
        {
            // The suffix lookup uses the rank level, except at the configured maximum, where it
            // uses one less. With a maximum of 10, rank 4 uses 4 and rank 10 uses 9; rank 0 adds
            // no suffix at all.
            int nShowRankLevel = (mHeroInfo.rankLevel.Value != RefGeneral.GetIntValue("MaxHeroRankLevel", 0)) ? mHeroInfo.rankLevel.Value : (RefGeneral.GetIntValue("MaxHeroRankLevel", 0) - 1);
            RefRankInfo refRankInfo = RefRankInfo.GetRefData(mHeroInfo.id, nShowRankLevel);
            heroName += refRankInfo.NameSuffix;
        }
        mTxtHeroName.text = heroName;
        mTxtHeroName.color = Constant.CatColorWhite;
        heroProtrait.SetContent(mHeroInfo.id, mHeroInfo.rankLevel.Value, mHeroInfo.level.Value, mHeroInfo.starLevel.Value);
        // Only Str, Dex and Int set an icon; any other attribute type leaves the previous sprite
        // on the image.
        switch (refActor.PrimaryAttrType)
        {
            case PrimaryAttrType.Str:
                mImgHeroType.SetSprite("Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                mImgHeroType.SetSprite("Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                mImgHeroType.SetSprite("Icon_Int");
                break;
        }
    }
}
