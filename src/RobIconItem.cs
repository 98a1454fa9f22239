using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 夺宝列表中的一个宝物：点击后选中它，显示它的碎片
/// </summary>
public class RobIconItem : MonoBehaviour, IPointerClickHandler
{
    private RobBiz winBiz;
    private RobComposeItemModel model;
    private int index;
    private GameObject goSelect;
    private ItemSlotCtrl itemSlot;

    public void init(RobBiz _winBiz, RobComposeItemModel _model, int _index)
    {
        winBiz = _winBiz;
        model = _model;
        index = _index;
        if (itemSlot == null)
        {
            itemSlot = GetComponentInChildren<ItemSlotCtrl>();
            Transform select = transform.Find("Img_Select");
            goSelect = select != null ? select.gameObject : null;
        }
        if (itemSlot != null)
        {
            itemSlot.Init(model.GetItemReward, false, false);
        }
        SetSelVisible(winBiz.selIcon == index);
    }

    public void SetSelVisible(bool _visible)
    {
        if (goSelect != null)
        {
            goSelect.SetActive(_visible);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (winBiz != null)
        {
            winBiz.itemOnClick(model.GetItemID, index);
        }
    }
}
