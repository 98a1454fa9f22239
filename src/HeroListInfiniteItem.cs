/*
 * A HeroListScrollRect row that shows up to two heroes. When recycled, it pulls the next or
 * previous HeroIdSet pair from its scroll rect and hides itself when both ids are 0; otherwise
 * Init fills it. Init shows each slot whose id is above 0, toggles the more-hero marker and picks
 * the row height. The named child objects and HeroListItem slots are looked up once and cached.
 */
using UnityEngine;

public class HeroListInfiniteItem : InfiniteItem {

    private HeroListItem[] heroListItemArray;
    private bool alreadyGetControl = false;
    private RectTransform m_Content;
    private RectTransform m_MoreheroSign;
    private HeroListScrollRect heroListScrollRect
    {
        get
        {
            return scrollRect as HeroListScrollRect;
        }
    }
    public RectTransform mContent
    {
        // The child named Content is found on first access and cached.
        get { return m_Content ?? (m_Content = mRect.Find("Content") as RectTransform); }
    }
    public RectTransform moreHeroSign
    {
        get { return m_MoreheroSign ?? (m_MoreheroSign = mRect.Find("Go_morehero") as RectTransform); }
    }
        
    public void Init(HeroListScrollRect.HeroIdSet _heroSet)
    {
        if(!alreadyGetControl)
        {
            // The HeroListItem slots are collected only once, on the first Init.
            GetControl();
        }

        moreHeroSign.gameObject.SetActive(_heroSet.MoreHeroSign);
        // A row showing the more-hero marker uses childPreferHeight; otherwise it uses
        // childMinHeight.
        mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, _heroSet.MoreHeroSign ? heroListScrollRect.childPreferHeight : heroListScrollRect.childMinHeight);

        // Uses slots 0 and 1, so the Content child needs at least two HeroListItem components.
        if(_heroSet.HeroId01 > 0)
        {
            heroListItemArray[0].Initialize(_heroSet.HeroId01);
            heroListItemArray[0].gameObject.SetActive(true);
        }
        else
        {
            heroListItemArray[0].gameObject.SetActive(false);
        }
        if(_heroSet.HeroId02 > 0)
        {
            heroListItemArray[1].Initialize(_heroSet.HeroId02);
            heroListItemArray[1].gameObject.SetActive(true);
        }
        else
        {
            heroListItemArray[1].gameObject.SetActive(false);
        }
    }
    public override void DoFirstToLast()
    {
        HeroListScrollRect.HeroIdSet heroIdSet = heroListScrollRect.GetNextTwoHero();
        // An all-zero pair means no heroes remain in that direction, so the row is hidden instead
        // of filled.
        if (heroIdSet.HeroId01 == 0 && heroIdSet.HeroId02 == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(heroIdSet);
        }
    }

    public override void DoLastToFirst()
    {
        HeroListScrollRect.HeroIdSet heroIdSet = heroListScrollRect.GetLastTwoHero();
        if (heroIdSet.HeroId01 == 0 && heroIdSet.HeroId02 == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(heroIdSet);
        }
    }

    private void GetControl()
    {
        // includeInactive is true so slots hidden by an earlier Init are still found.
        heroListItemArray = mContent.GetComponentsInChildren<HeroListItem>(true);
        alreadyGetControl = true;
    }

}
