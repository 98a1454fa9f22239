using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Today's lucky heroes of the boss raid: each one's portrait, name and the damage it deals the
/// boss as a multiple. Its close button goes back.
/// </summary>
public class BossInvadeLuckyHeroWin : UIBaseWindow, IEscapeClickHandler
{
    private List<BossInvadeLuckyHeroController> heroCtrlList = new List<BossInvadeLuckyHeroController>();
    private Button btnClose;

    public bool OnEscapeClick()
    {
        BtnClose_OnClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_LuckyHero/Btn_Close");
        // One row per child of Go_HeroList, in sibling order.
        heroCtrlList.AddRange(transform.Find("Go_LuckyHero/Go_HeroList").GetComponentsInChildren<BossInvadeLuckyHeroController>(true));
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> heroList = (windowBiz as BossInvadeLuckyHeroBiz).QueryLuckyHeroList();
        for (int i = 0; i < heroCtrlList.Count; i++)
        {
            if (i < heroList.Count)
            {
                heroCtrlList[i].gameObject.SetActive(true);
                heroCtrlList[i].DrawHeroInfo(heroList[i].heroId, heroList[i].level, heroList[i].rankLevel, heroList[i].starLevel, heroList[i].ratio);
            }
            else
            {
                heroCtrlList[i].gameObject.SetActive(false);
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeLuckyHeroWin", true);
    }
}
