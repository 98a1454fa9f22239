/*
 * Lists candidate heroes as prefab instances under a container, each set up with its hero data and
 * the window biz, and destroys them when the window closes. The back-button listener is added in
 * OnPreOpen and removed in OnPreClose. AddSubscribe builds the rows from the biz's candidate hero
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewUGCCandidateWin : UIBaseWindow
{
    /// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mBtnBack = UGUITool.GetChildControl<Button>( gameObject, "Btn_Back" );
        mGoHeroContainer = transform.Find( "Panel_HeroList/Hero_Container" ).gameObject;
    }

    /// <summary>
    /// 窗口打开之前执行的动作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        mBtnBack.onClick.AddListener( BtnBack_OnClick );
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        mBtnBack.onClick.RemoveAllListeners();
        // Every child is destroyed, so the next opening, which creates a fresh row for each
        // candidate, does not stack on old rows. Unity defers Destroy to the end of the frame, so
        // indexing by i up to the captured count stays valid.
        int loopCount = mGoHeroContainer.transform.childCount;
        for( int i = 0; i < loopCount; i++ )
        {
            GameObject HeroInfo = mGoHeroContainer.transform.GetChild( i ).gameObject;
            Destroy( HeroInfo );
        }
    }

    /// <summary>
    /// 窗口关闭之后执行的动作 
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 添加订阅
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // This is an as-cast: a biz of another type gives null, and the next line then throws.
        NewUGCCandidateBiz lNewUGCCandidateBiz = windowBiz as NewUGCCandidateBiz;
        List<HeroModule.BoHeroInList> lCandidateHeroList = lNewUGCCandidateBiz.GetCandidateHeroList();

        // The prefab is loaded once and instantiated for each candidate; an empty list creates no
        // rows.
        GameObject lHeroInfoPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab( "NewUGCStationCandidate", false, true );
        for( int i = 0; i < lCandidateHeroList.Count; i++ )
        {
            HeroModule.BoHeroInList lHeroInfo = lCandidateHeroList[i];

            GameObject lGoHeroInfo = Instantiate( lHeroInfoPrefab ) as GameObject;
            UGUITool.SetParentEx( mGoHeroContainer.transform, lGoHeroInfo.transform );
            lGoHeroInfo.SetActive( true );
            // Each row receives its own hero entry along with the shared window biz.
            lGoHeroInfo.GetComponent<NewUGCCandidateHeroInfoCtrl>().InitCtrl( lHeroInfo, lNewUGCCandidateBiz );
        }
    }

    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow( "NewUGCCandidateWin" );
    }

    private Button mBtnBack;

    private GameObject mGoHeroContainer;
}
