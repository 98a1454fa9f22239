/*
 * Shows the ways to obtain one item: its icon, quality frame, name and owned count, and one row
 * per produce entry in the item's reference data. ItemId and ClosedAction are static, so the
 * caller sets them before opening the window. OnPreOpen copies and sorts the produce ids, grows a
 * pooled list of AcquiringItem rows to fit, then fills and shows as many rows as there are ids and
 * hides the rest. Closing runs ClosedAction once, clears it, and hides every pooled row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemAcquiringWayWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Read in OnPreOpen, so it must be set before each open.
    /// </summary>
    public static int ItemId;
    /// <summary>
    /// One-shot callback: OnPreClose invokes it and then sets it to null, so a caller must assign
    /// it again for each open.
    /// </summary>
    public static Action ClosedAction;
    private GameObject goRoot;
    private Transform container;
    private Image imgIcon;
    private Image imgFrame;
    private Text txtCount;
    private Text txtName;
    private Text txtNull;
    /// <summary>
    /// Row pool that persists across opens; it only grows and is never shrunk.
    /// </summary>
    private List<AcquiringItem> controllerList;

    private List<AcquiringItem> acquiringItemList = new List<AcquiringItem>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goRoot = transform.Find("Go_AcquiringWay").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_AcquiringWay/Img_itemicon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_AcquiringWay/Img_itemicon/Img_ItemFrame");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Go_AcquiringWay/Txt_current/Txt_num");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_AcquiringWay/Txt_name");
        txtNull = UGUITool.GetChildControl<Text>(gameObject, "Txt_Null");
        container = transform.Find("Go_AcquiringWay/Go_List/Go_ListView");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        RefUniformItem item = RefUniformItem.GetRefdata(ItemId);
        RefIcon.SetSprite(imgIcon, item.Icon);
        RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[item.Quality]);
        txtName.text = GameMessage.GetLang(item.Name);
        int count = Singleton<ItemManager>.Instance.GetItemNum(item.ItemID);
        txtCount.text = count.ToString();
        // Copying keeps the sort below from reordering the list held by the reference data.
        List<int> produceList = new List<int>(item.ProduceIdList);
        // When there are no ids, rows stay hidden because OnAfterClose hid them on the previous
        // close.
        if (produceList.Count == 0)
        {
            txtNull.gameObject.SetActive(true);
            return;
        }
        txtNull.gameObject.SetActive(false);
        AcquiringWaySort(ref produceList);
        LoadController(container, produceList.Count);
        for (int i = 0; i < controllerList.Count; i++)
        {
            if (i < produceList.Count)
            {
                controllerList[i].gameObject.SetActive(true);
                controllerList[i].Initialize(produceList[i]);
            }
            else
            {
                controllerList[i].gameObject.SetActive(false);
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Resets the content root so the next open starts from its default position.
        goRoot.transform.localPosition = Vector3.zero;
        if (ClosedAction != null)
        {
            ClosedAction();
            ClosedAction = null;
        }
    }

    protected override void OnAfterClose()
    {
        // Null until the first open with at least one produce id has called LoadController.
        if (controllerList != null)
        {
            for (int i = 0; i < controllerList.Count; i++)
            {
                controllerList[i].gameObject.SetActive(false);
            }
        }
        base.OnAfterClose();
    }

    private void LoadController(Transform _parent, int _count)
    {
        controllerList = controllerList ?? new List<AcquiringItem>();
        // Only the shortfall is instantiated: with 3 rows pooled and 5 ids, countVal is 2; with 5
        // pooled and 3 ids it is negative and nothing is loaded.
        int countVal = _count - controllerList.Count;
        if (countVal <= 0)
        {
            return;
        }
        GameObject perfab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("AcquiringItem", false, true);
        GameObject go = null;
        for (int i = 0; i < countVal; i++)
        {
            go = Instantiate(perfab) as GameObject;
            go.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
            controllerList.Add(go.AddMissingComponent<AcquiringItem>());
        }
    }

    /// <summary>
    /// Ordering: unlocked entries first, then type 0 entries before any other type. Type 0 entries
    /// are ordered by ascending id and the rest by ascending order. For example, an unlocked type 2
    /// entry sorts before a locked type 0 entry.
    /// </summary>
    private void AcquiringWaySort(ref List<int> _produceList)
    {
        if (_produceList != null)
            _produceList.Sort(delegate (int a1, int a2) {
                RefItemIndex data01 = RefItemIndex.GetRefData(a1);
                RefItemIndex data02 = RefItemIndex.GetRefData(a2);
                bool unLock01= AcquiringItem.CheckUnLock(a1);
                bool unLock02 = AcquiringItem.CheckUnLock(a2);
                if (unLock01 && !unLock02){
                    return -1;
                }
                if (!unLock01 && unLock02){
                    return 1;
                }
                if (data01.type == 0 && data02.type != 0)
                {
                    return -1;
                }
                if (data01.type != 0 && data02.type == 0)
                {
                    return 1;
                }
                if (data01.type == 0 && data02.type == 0)
                {
                    // Three-way compare: -1 when the first id is smaller, 1 when it is larger, 0
                    // when they are equal.
                    return data01.id >= data02.id ? (data01.id <= data02.id ? 0 : 1) : -1;
                }
                return data01.order >= data02.order ? (data01.order <= data02.order ? 0 : 1) : -1;
            });
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully open; otherwise false lets it pass on.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ItemAcquiringWayWin", true);
            return true;
        }
        return false;
    }
}
