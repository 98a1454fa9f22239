/*
 * One candidate hero entry. Awake finds the name, power and portrait controls; InitCtrl stores the
 * hero and the camp edit biz and fills the controls; a click asks the biz to station that hero.
 * InitCtrl must run before any click, since the click reads both stored values. Any missing child
 * control is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 营地兵营驻守候选英雄中的一个，点击让他驻守当前编辑的兵营。
/// </summary>
public class UGCCandidateHeroInfoCtrl : MonoBehaviour, IPointerClickHandler
{
    private Text mTxtHeroName;
    private Text mTxtPower;
    private HeroPortraitCtrl heroProtrait;
    private HeroModule.BoHeroInList mHeroInfo;
    private CampEditBiz mCampEditBiz;

    void Awake()
    {
        mTxtHeroName = gameObject.GetChildControl<Text>("Go_Name/Txt_HeroName");
        mTxtPower = gameObject.GetChildControl<Text>("Go_Power/Txt_PowerNum");
        heroProtrait = gameObject.GetChildControl<HeroPortraitCtrl>("Go_HeroIcon");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mCampEditBiz.StationHero(mHeroInfo.id);
    }

    public void InitCtrl(HeroModule.BoHeroInList heroInfo, CampEditBiz biz)
    {
        mHeroInfo = heroInfo;
        mCampEditBiz = biz;
        RefActor refActor = RefActor.GetRefData(mHeroInfo.id);
        if (mTxtHeroName != null)
        {
            // The name comes from the actor row for the hero id and is translated through the
            // language table.
            mTxtHeroName.text = RefLanguage.GetLanguage(refActor.Name).Content;
        }
        if (mTxtPower != null)
        {
            mTxtPower.text = HeroModule.BizHero.GetFightPower(mHeroInfo.id).ToString();
        }
        if (heroProtrait != null)
        {
            // The portrait takes rank, level and star from the hero's reactive values as they are
            // now; later changes are not followed.
            heroProtrait.SetContent(mHeroInfo.id, mHeroInfo.rankLevel.Value, mHeroInfo.level.Value, mHeroInfo.starLevel.Value);
        }
    }
}
