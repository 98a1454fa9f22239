/*
 * Tracks the HeroEquip items picked for combining and sends them to ItemManager as one batch.
 * IsCostEnough is false when nothing is picked; otherwise it compares current gold with the smelt
 * cost looked up by the quality of the first picked item only. CompoundEquip keeps the caller's
 * callback and hands the list to ItemManager; on success the list is emptied before that callback
 * runs. The three events only relay select, cancel and refresh signals from item cells to
 * listeners, and the list itself changes only through SelectAdd, CancelSelect or a successful
 * combine.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class CombineBiz : CatBizBase
{
    //多个
    public List<HeroEquip> CurEquipList;
    /// <summary>
    /// Holds the callback of the latest CompoundEquip call; a second call before the first answers
    /// replaces it, so only the newest caller hears back.
    /// </summary>
    private System.Action<bool> compoundEquipCallBack;

    public CombineBiz()
    {
        CurEquipList = new List<HeroEquip>();
    }

    //是否金币足够
    public bool IsCostEnough()
    {
        //多个装备
        return !(CurEquipList.Count == 0 ||
          CurrencyMgr.Instance.GoldCount.Value < RefEquipSmeltSet.GetRefData(CurEquipList[0].Item.UniformRefdata.Quality).cost);
    }

    public delegate void Combine(ItemStack _item);

    public event Combine SelectSetEquip;

    public event Combine CancelSetEquip;

    public event Combine RefeshAll;

    #region public method
    public void CompoundEquip(System.Action<bool> _callBack)
    {
        compoundEquipCallBack = _callBack;
        ItemManager.Instance.CompoundEquip(CurEquipList, CompoundEquipCallBack);
    }
    #endregion


    #region private method

    /// <summary>
    /// Receives the result from ItemManager. On failure the selection is kept and the caller's
    /// callback is not invoked at all; on success it is invoked with true only after the list is
    /// cleared.
    /// </summary>
    private void CompoundEquipCallBack(bool isOK)
    {
        if (isOK)
        {
            CurEquipList.Clear();
            if (compoundEquipCallBack != null)
                compoundEquipCallBack(true);
        }
    }
    #endregion

    public void SelectAdd(HeroEquip _item)
    {
        // The Contains check keeps each equipment in the list at most once, so selecting the same
        // item twice adds it once.
        if (!CurEquipList.Contains(_item))
        {
            CurEquipList.Add(_item);
        }

    }
    public void CancelSelect(HeroEquip _item)
    {
        if (CurEquipList.Contains(_item))
        {
            CurEquipList.Remove(_item);
        }

    }
    public bool IsInSelect(HeroEquip _item) 
    {
        return CurEquipList.Contains(_item);
    }
    public void RefeshAllEvent()
    {
        // RefeshAll always carries a null item, so its handlers must not dereference the argument.
        if (RefeshAll != null)
            RefeshAll(null);
    }

    public void SelectSetEquipEvent(HeroEquip _item)
    {
        if(SelectSetEquip!=null)
            SelectSetEquip(_item);
    }
    public void CancelSetEquipEvent(HeroEquip _item)
    {
        if (CancelSetEquip != null)
            CancelSetEquip(_item);
    }
    
}
