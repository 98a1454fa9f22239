/*
 * Shows every ordering of the team's first three heroes, taken from TeamEditBiz. One
 * Go_ComboEffect instance per ordering is placed under the scroll list and given its id list. The
 * instances are destroyed and the list cleared on close, and confirm just closes the window.
 * mHeroOrderList needs at least three entries, or the indexing throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public partial class ComboChangeWin : UIBaseWindow
{
    #region Variables

    private GameObject mGoEffectRoot;
    private Button mBtnConfirm;

    private TeamEditBiz mTeamEditBiz;

    /// <summary>
    /// Holds the six hero id orderings; rebuilt in AddSubscribe and cleared on close.
    /// </summary>
    private List<List<int>> mComboList = new List<List<int>>();

    #endregion

    #region Methods

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mGoEffectRoot = transform.Find("Go_ComboChange/Go_ScrollList/Go_List").gameObject;
        mBtnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        mBtnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // The child count is read once. Destroy takes effect only at the end of the frame, so
        // every child can still be indexed during the loop.
        for (int i = 0, len = mGoEffectRoot.transform.childCount; i < len; ++i)
        {
            GameObject.Destroy(mGoEffectRoot.transform.GetChild(i).gameObject);
        }
        mComboList.Clear();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mTeamEditBiz = windowBiz as TeamEditBiz;

        List<HeroOrder> heroOrder = mTeamEditBiz.mHeroOrderList;
        // Indexes 0 to 2 must exist in mHeroOrderList.
        int firstHeroId = heroOrder[0].mInHeroId.Value;
        int secondHeroId = heroOrder[1].mInHeroId.Value;
        int thirdHeroId = heroOrder[2].mInHeroId.Value;

        // 3! = 6 orderings. For example, ids 11, 22, 33 give 11-22-33, 11-33-22, 22-11-33,
        // 22-33-11, 33-11-22, 33-22-11.
        mComboList = new List<List<int>>()
        {
            new List<int>(){firstHeroId,secondHeroId,thirdHeroId},
            new List<int>(){firstHeroId,thirdHeroId,secondHeroId},
            new List<int>(){secondHeroId,firstHeroId,thirdHeroId},
            new List<int>(){secondHeroId,thirdHeroId,firstHeroId},
            new List<int>(){thirdHeroId,firstHeroId,secondHeroId},
            new List<int>(){thirdHeroId,secondHeroId,firstHeroId},
        };

        ShowComboEffectList();


    }


    private void ShowComboEffectList()
    {
        GameObject goEffect = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ComboEffect");
        // If the prefab fails to load, the list stays empty but the window remains open.
        if (goEffect == null)
        {
            return;
        }

        for (int i = 0; i < mComboList.Count; i++)
        {
            GameObject effect = Instantiate(goEffect) as GameObject;
            effect.name = "Effect" + i;
            // SetParent keeps the world position by default, so local scale and position are reset
            // right after.
            effect.transform.SetParent(mGoEffectRoot.transform);
            effect.SetActive(true);
            effect.transform.localScale = new Vector3(1, 1, 1);
            effect.transform.localPosition = Vector3.zero;
            effect.GetComponent<ComboInfoCtrl>().InitCtrl(mComboList[i]);
        }

    }


    #endregion

    #region Event Handlers

    private void BtnConfirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    #endregion
}
