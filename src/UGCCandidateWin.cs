/*
 * Lists candidate heroes from a CampEditBiz. AddSubscribe instantiates one UGCStationCandidate
 * prefab per hero under the hero container and initialises its UGCCandidateHeroInfoCtrl with the
 * hero and the biz. The back button closes this window by name, and OnPreClose removes the button
 * listener and destroys every item in the container, so the next open starts from an empty
 * container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGCCandidateWin : UIBaseWindow
{
    private Button mBtnBack;
    private GameObject mGoHeroContainer;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mBtnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        mGoHeroContainer = transform.Find("Panel_HeroList/Hero_Container").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        mBtnBack.onClick.AddListener(BtnBack_OnClick);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        mBtnBack.onClick.RemoveAllListeners();
        //clear hero info group item
        for (int i = 0, maxCount = mGoHeroContainer.transform.childCount; i < maxCount; ++i)
        {
            // Unity's Destroy takes effect at the end of the frame, so the children stay in place
            // and GetChild(i) with a rising i reaches each of them.
            GameObject goItem = mGoHeroContainer.transform.GetChild(i).gameObject;
            Destroy(goItem);
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        //Candidate Hero List
        var biz = (windowBiz as CampEditBiz);
        // One item is built per entry; an empty list leaves the container empty.
        List<HeroModule.BoHeroInList> candidateHeroList = biz.GetCandidateHeroList();
        GameObject goInfoGroup = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCStationCandidate");
        for (int i = 0; i < candidateHeroList.Count; i++)
        {
            HeroModule.BoHeroInList heroInfo = candidateHeroList[i];
            GameObject goItem = GameObject.Instantiate(goInfoGroup) as GameObject;
            UGUITool.SetParentEx(mGoHeroContainer.transform, goItem.transform);
            goItem.SetActive(true);
            // The prefab must carry UGCCandidateHeroInfoCtrl, because GetComponent does not add
            // it.
            goItem.GetComponent<UGCCandidateHeroInfoCtrl>().InitCtrl(heroInfo, biz);
        }
    }

    private void BtnBack_OnClick()
    {
        // Closing goes by the window's registered name.
        Singleton<UIWindowController>.Instance.CloseWindow("UGCCandidateWin");
    }

}
