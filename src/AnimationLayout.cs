/*
 * Lays out the children of a RectTransform as a centred grid with either a fixed column count or a
 * fixed row count, sizing every cell to GridSize. AddChild and RemoveChild reorder the sibling
 * list and can lay it out again. ResetPosition computes the grid size, resizes the container while
 * keeping world positions, then places each active child either directly or with a SpringPosition
 * tween. Sibling order decides each child's cell.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationLayout : MonoBehaviour {
    public enum Constraint {
        FixedColumnCount = 1,
        FixedRowCount = 2,
    }

    public Constraint constraint;
    public int Row;
    public int Column;
    public Vector2 GridSize;
    public Vector2 Spacing;
    public bool Smoothy;
    public float SmoothyTime;

    private RectTransform mRectTransform;
    private Transform mTransform;
    private bool mDirty = false;

    /// <summary>
    /// Lazily caches the transform; GetChildList reads this property, which also fills mTransform
    /// before AddChild uses the field directly.
    /// </summary>
    public Transform MTransform {
        get {
            if (mTransform == null)
                mTransform = transform;

            return mTransform;
        }
    }

    /// <summary>
    /// Children are returned in sibling order; without includeInactive only children active in the
    /// hierarchy are kept, so hidden children get no grid cell.
    /// </summary>
    public List<Transform> GetChildList(bool includeInactive = false) {
        Transform trans = MTransform;
        List<Transform> childList = new List<Transform>();

        for (int i = 0; i < trans.childCount; ++i) {
            Transform child = trans.GetChild(i);

            if (child == null)
                continue;

            if (includeInactive) {
                childList.Add(child);
            }
            else if (!includeInactive && child.gameObject.activeInHierarchy) {
                childList.Add(child);
            }
        }

        return childList;
    }

    /// <summary>
    /// 新增子对象到第一格，原有的子对象依次后移，并重新排列位置
    /// </summary>
    public void AddChild(Transform trans) {
        AddChild(trans, 0, true);
    }

    /// <summary>
    /// 设置子对象 ( 新增或者改变位置 ) 
    /// </summary>
    public void AddChild(Transform trans, int index, bool resetPosition) {
        List<Transform> childList = GetChildList(true);
        childList.Remove(trans);

        if (index < childList.Count) {
            childList.Insert(index, trans);
        }
        else {
            childList.Add(trans);
        }

        trans.SetParent(mTransform);

        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        // The cast requires a RectTransform child; each child is resized to exactly one grid cell.
        RectTransform rTrans = trans as RectTransform;
        rTrans.sizeDelta = GridSize;

        ResortSublibing(childList);

        // Sibling order covers all children, but only active ones are re-read for layout so
        // inactive children keep no slot.
        childList = GetChildList();

        if (resetPosition)
            ResetPosition(childList);
    }

    /// <summary>
    /// Returns the child's former list index, or -1 if it was not a child of this layout.
    /// </summary>
    public int RemoveChild(Transform trans, bool resetPosition) {
        List<Transform> childList = GetChildList(true);

        int index = childList.IndexOf(trans);

        if (index != -1)
        {
            childList.Remove(trans);
        }

        ResortSublibing(childList);

        if (resetPosition)
            ResetPosition(childList);

        return index;
    }

    void Awake() {
        mRectTransform = transform as RectTransform;
    }

    void Update() {
        if (!mDirty)
            return;

        Reposition(Smoothy);
    }

    /// <summary>
    /// Lays out the active children and clears the dirty flag so Update stops repeating the layout.
    /// </summary>
    [ContextMenu("Execute")]
    public void Reposition(bool smoothy = false) {
        List<Transform> childList = GetChildList();
        ResetPosition(childList);

        mDirty = false;
    }

    private void ResetPosition(List<Transform> list) {
        int count = list.Count;
        if (count == 0)
            return;

        int row = 0;
        int column = 0;

        switch (constraint) {
            case Constraint.FixedColumnCount:
                column = Column;
                // Example: Column 3 with 7 children gives (7 - 1) / 3 + 1 = 3 rows; Column or Row
                // is also used directly as a divisor in the loop below, so it must be at least 1.
                row = Mathf.Clamp(count - 1, 0, int.MaxValue) / Mathf.Clamp(column, 1, int.MaxValue) + 1;
                break;
            case Constraint.FixedRowCount:
                row = Row;                                  // 行数固定
                column = Mathf.Clamp(count - 1, 0, int.MaxValue) / Mathf.Clamp(row, 1, int.MaxValue) + 1;  // 计算出列数
                break;
        }

        float totalWidth = GridSize.x * column + Spacing.x * (column - 1);
        float totalHeight = GridSize.y * row + Spacing.y * (row - 1);

        ResizeRectTransform(totalWidth, totalHeight);

        for (int i = 0; i < count; i++) {
            RectTransform trans = list[i] as RectTransform;

            float px = 0;
            float py = 0;

            switch (constraint) {
                case Constraint.FixedColumnCount:
                    // Cells are centred on the grid's middle, then shifted by the pivot offset.
                    // Row index i / column adds to y, so child 0 lands in the lowest row. Example:
                    // 3 columns with pivot 0.5 puts column 1 at x = 0.
                    px = ((i % column) - (column - 1) * 0.5f) * (GridSize.x + Spacing.x) + totalWidth * (0.5f - mRectTransform.pivot.x);
                    py = ((i / column) - (row - 1) * 0.5f) * (GridSize.y + Spacing.y) + totalHeight * (0.5f - mRectTransform.pivot.y);
                    break;
                case Constraint.FixedRowCount:
                    px = ((i / row) - (column - 1) * 0.5f) * (GridSize.x + Spacing.x) + totalWidth * (0.5f - mRectTransform.pivot.x);
                    py = ((i % row) - (row - 1) * 0.5f) * (GridSize.y + Spacing.y) + totalHeight * (0.5f - mRectTransform.pivot.y);
                    break;
            }

            Vector3 pos = new Vector3(px, py, 0f);
            if (Smoothy && Application.isPlaying) {
                // SpringPosition is given a world-space target, so the local cell position is
                // converted through the parent first.
                Vector3 newPos = trans.parent.TransformPoint(pos);
                SpringPosition.Begin(trans.gameObject, newPos, SmoothyTime, Smoothy);
            }
            else {
                trans.localPosition = pos;
            }
        }
    }

    private void ResizeRectTransform(float width, float height) {
        if (mRectTransform == null) {
            mRectTransform = GetComponent<RectTransform>();
        }

        // 保存父对象的位置
        Vector3 originPos = mRectTransform.position;

        // 保存子对象的世界位置
        Vector3[] childpos = new Vector3[transform.childCount];

        for (int i = 0; i < childpos.Length; i++) {
            childpos[i] = transform.GetChild(i).position;
        }

        // 调整父对象的大小（世界位置会改变，局部位置保持不变）
        mRectTransform.offsetMax = new Vector2(width * (1 - mRectTransform.pivot.x), height * (1 - mRectTransform.pivot.y));
        mRectTransform.offsetMin = new Vector2(width * -mRectTransform.pivot.x, height * -mRectTransform.pivot.y);

        // 恢复父对象的世界位置
        mRectTransform.position = originPos;

        // 恢复子对象的世界位置
        for (int i = 0, count = transform.childCount; i < count; i++) {
            transform.GetChild(i).position = childpos[i];
        }
    }

    #region Tools

    /// <summary>
    /// Sets each transform's sibling index to its position in the list, so later layout passes see
    /// the new order.
    /// </summary>
    private void ResortSublibing(List<Transform> list) {
        for (int i = 0; i < list.Count; ++i) {
            var trans = list[i];

            int newSiblingIndex = i;
            int oldSibingIndex = trans.GetSiblingIndex();

            if (oldSibingIndex != newSiblingIndex)
                trans.SetSiblingIndex(newSiblingIndex);
        }
    }
    #endregion
}
