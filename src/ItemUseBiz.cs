/*
 * Validates and forwards a request to use an item, and keeps the selected amount within range. The
 * constructor reads the amount owned and sets the limit per use, which comes from GiftUseLimit for
 * gift bags and is otherwise unlimited. ItemUse checks the count and sends the request through
 * ItemManager. ItemUseCallBack then refreshes the amount owned and passes the result on.
 */
using UnityEngine;

public class ItemUseBiz : CatBizBase
{
    public int itemId { get; private set; }
    public int ownNum { get; private set; }

    public int MaxUseNumOnce { get; private set; }

    public int selectedNum { get; private set; }

    private System.Action<bool> itemUseCallBack;

    public ItemUseBiz(int _itemId)
    {
        itemId = _itemId;
        ownNum = ItemManager.Instance.GetItemNum(_itemId);
        // The selection starts at 1 when at least one is owned and at 0 otherwise.
        selectedNum = ownNum < 1 ? 0 : 1;
        RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId);
        MaxUseNumOnce = refItem.ItemType == ItemType.GiftBag ? RefGeneral.GetIntValue("GiftUseLimit", 0) : int.MaxValue;
    }

    public bool ItemUse(int _itemId, int _count, System.Action<bool> _callBack, out int _errorId)
    {
        bool ret = true;
        _errorId = 0;
        // The checks run in order, so a count that is both too high for the stock and over the
        // limit reports error 2, not 3. A true result only means the request was sent.
        if (_count <= 0)
        {
            _errorId = 1;
            ret = false;
        }
        else if (_count > ownNum)
        {
            _errorId = 2;
            ret = false;
        }
        else if (_count > MaxUseNumOnce)
        {
            _errorId = 3;
            ret = false;
        }
        else
        {
            // The caller's callback is stored so the private ItemUseCallBack can call it once
            // ItemManager replies.
            itemUseCallBack = _callBack;
            ItemManager.Instance.ItemUse(_itemId, _count, ItemUseCallBack);
        }
        return ret;
    }

    public void ChangeSelectedItem(int _num)
    {
        if (_num < 0)
        {
            selectedNum = 0;
        }
        else if (_num > ownNum)
        {
            // A value above the amount owned is lowered to the amount owned, which is then capped
            // by the limit per use.
            selectedNum = Mathf.Clamp(ownNum, 0, MaxUseNumOnce);
        }
        else
        {
            selectedNum = Mathf.Clamp(_num, 0, MaxUseNumOnce);
        }
    }

    private void ItemUseCallBack(bool _ok)
    {
        if (_ok)
        {
            ownNum = ItemManager.Instance.GetItemNum(itemId);
            // After a successful use the selection is reduced to fit the new stock. For example,
            // 10 owned, 8 selected and 8 used leave 2 owned, so the selection becomes 2.
            selectedNum = Mathf.Clamp(selectedNum, 0, Mathf.Min(MaxUseNumOnce, ownNum));
        }
        // The stored callback is called on both success and failure.
        if (itemUseCallBack != null)
        {
            itemUseCallBack(_ok);
        }
    }
}
