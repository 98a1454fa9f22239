/*
 * Base for upgradable items that track an id, a level, a fragment count, a score and an active
 * flag, the last four held in ReactiveProperty values so subscribers see changes. Subclasses
 * supply the level cap, the reference-data id and the score formula; this class calls
 * RefreshItemScore after SetItemLevel, AddItemLevel and first activation.
 */
using UniRx;
using UnityEngine;

public abstract class UGCItem
{
    protected int mItemId = 0;
    public ReactiveProperty<int> mLevel = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> mFragmentNum = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> mItemScore = new ReactiveProperty<int>(0); //物品评分
    public ReactiveProperty<bool> mIsActive = new ReactiveProperty<bool>(false);

    public UGCItem(int itemId, int level, int itemNum)
    {
        mItemId = itemId;
        mLevel.Value = level;
        mFragmentNum.Value = itemNum;
    }

    public int GetItemId()
    {
        return mItemId;
    }

    public abstract bool CanAddItemLevel(int addLevel);

    // 能否再升一级
    public bool CanAddItemLevel()
    {
        return CanAddItemLevel(1);
    }

    protected abstract void RefreshItemScore();

    public abstract int GetRefDataId();

    public bool IsActive()
    {
        return mIsActive.Value;
    }

    #region fragment

    public int GetFragmentNum()
    {
        return mFragmentNum.Value;
    }

    public void AddFragment(int num)
    {
        // An inactive item becomes active on any non-negative add, including 0, and its score is
        // refreshed before the count changes.
        if (!IsActive() && num >= 0)
        {
            mIsActive.Value = true;
            RefreshItemScore();
        }
        mFragmentNum.Value = mFragmentNum.Value + num;
    }

    public bool CanReduceFragment(int num)
    {
        // Equal counts pass: with 5 fragments, reducing by 5 is allowed and leaves 0.
        if (mFragmentNum.Value < num)
            return false;

        return true;
    }

	public void ReduceFragment(int num)
    {
        if (!CanReduceFragment(num))
        {
            CatDebugger.LogError(string.Format("TotalNum = {0}, ReduceNum = {1}", mFragmentNum.Value, num));
            return;
        }
        mFragmentNum.Value = mFragmentNum.Value - num;
    }

    #endregion

    #region level

    public int GetItemLevel()
    {
        return mLevel.Value;
    }

    /// <summary>
    /// Sets the level without checking the subclass cap, unlike AddItemLevel.
    /// </summary>
    public void SetItemLevel(int level)
    {
        mLevel.Value = level;
        RefreshItemScore();
    }

    public void AddItemLevel(int addLevel)
    {
        if (!CanAddItemLevel(addLevel))
        {
            CatDebugger.LogError(string.Format("等级超出上限"));
            return;
        }
        mLevel.Value = mLevel.Value + addLevel;
        CatDebugger.Log("升级后的ID" + mLevel.Value);
        RefreshItemScore();
    }

    #endregion
}
