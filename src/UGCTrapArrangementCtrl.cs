/*
 * Fills a scroll list with one trap card per trap that UGCBiz returns, and hands each card its
 * trap and the biz. OnInitGUI must run first to find the list parent. InitCtrl clears the old
 * cards before it builds new ones, so calling it again replaces the cards and does not duplicate
 * them. UnInitGUI clears the cards and drops the biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 基地编辑界面下方的陷阱栏：列出已激活的陷阱卡，每张卡可拖进城堡摆放。
/// </summary>
public class UGCTrapArrangementCtrl : MonoBehaviour
{
    private GameObject mGoTrapItemList;
    private UGCBiz mUGCBiz;

    public void OnInitGUI()
    {
        Transform list = transform.Find("Go_ScrollRect/Go_TrapItemList");
        // If the expected child path is missing, this object itself is used as the parent.
        mGoTrapItemList = list != null ? list.gameObject : gameObject;
    }

    public void UnInitGUI()
    {
        ClearList();
        mUGCBiz = null;
    }

    public void InitCtrl(UGCBiz _ugcBiz)
    {
        mUGCBiz = _ugcBiz;
        ClearList();

        List<UGCItemTrap> trapList = mUGCBiz.GetTrapItemList();
        GameObject goTrapPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCTrapItem", false, true);
        if (goTrapPrefab == null)
        {
            // When the prefab fails to load no cards are built, but the old cards were already
            // cleared above.
            return;
        }
        for (int i = 0; i < trapList.Count; ++i)
        {
            GameObject go = GameObject.Instantiate(goTrapPrefab) as GameObject;
            UGUITool.SetParentEx(mGoTrapItemList.transform, go.transform);
            go.name = "Trap_" + i;
            go.SetActive(true);
            go.AddMissingComponent<UGCTrapItemCtrl>().InitCtrl(trapList[i], mUGCBiz);
        }
    }

    private void ClearList()
    {
        if (mGoTrapItemList == null)
        {
            return;
        }
        // Walking from the last child down keeps the remaining indexes valid while children are
        // removed.
        for (int i = mGoTrapItemList.transform.childCount - 1; i >= 0; --i)
        {
            GameObject.Destroy(mGoTrapItemList.transform.GetChild(i).gameObject);
        }
    }
}
