/*
 * One treasure icon in the rob list. It shows a red point when its shards are complete and a
 * highlight when the biz's selected index matches its own, and a click reports its item id and
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 夺宝列表中的一个宝物图标，点击选中并切换碎片面板
/// </summary>
public class RobIconItem : MonoBehaviour
{
    private RobBiz winBiz;
    private RobComposeItemModel model;
    private int index;

    private ItemSlotCtrl itemSlot;
    private GameObject selGo;
    private GameObject completeGo;

    private void Awake()
    {
        itemSlot = GetComponentInChildren<ItemSlotCtrl>();
        selGo = transform.Find("Img_Selected").gameObject;
        completeGo = transform.Find("Img_RedPoint").gameObject;
        // The click listener is added to this object if it does not have one yet.
        UIEventListener listener = UGUITool.AddMissingComponent<UIEventListener>(gameObject);
        listener.onClick = OnItemClick;
    }

    public void init(RobBiz _winBiz, RobComposeItemModel _model, int _index)
    {
        winBiz = _winBiz;
        model = _model;
        index = _index;
        itemSlot.Init(model.GetItemReward, false, false, false);
        // 碎片集齐可以合成时显示红点
        completeGo.SetActive(model.IsComplete);
        // The highlight follows the biz: it shows only when selIcon equals this icon's index.
        SetSelVisible(winBiz.selIcon == index);
    }

    public void SetSelVisible(bool _visible)
    {
        selGo.SetActive(_visible);
    }

    private void OnItemClick()
    {
        // The biz gets both the item id and the row index, so it can select the icon and switch
        // the panel.
        winBiz.itemOnClick(model.GetItemID, index);
    }
}
