/*
 * Grid layout that resizes its own rect as cells are added or removed, for a grid held in a parent
 * ScrollRect. Adding loads a horizontal or vertical prefab by scroll direction, names and labels
 * it by the child count, and joins it to the grid's ToggleGroup if there is one. Both operations
 * compare the rows or columns the child count now needs with a counter, and move offsetMax by one
 * cell plus spacing per step.
 */
using UnityEngine;
using UnityEngine.UI;


public class GridlayoutGroupEX : GridLayoutGroup {

    GameObject grid;
    GridlayoutGroupEX gridLayoutGroupEX;
    RectTransform m_rectTransform;                          //所有背包的父级对象的rectTransform
    RectTransform rectTransformOriginal;                    //背包的Rect

    ScrollRect scrollRectOfParent;
    /// <summary>
    /// Starts at 0 and changes by one per step, tracking how far offsetMax has been extended.
    /// </summary>
    int currentRowOrColumnCount;                            //用于标记gird容器里有多少行或者列

    protected override void Start()
    {
        base.Start();
        grid = base.gameObject;
        // The grid must be a direct child of a ScrollRect; its direction flags pick the prefab and
        // the axis that grows.
        scrollRectOfParent = transform.parent.GetComponent<ScrollRect>();
        m_rectTransform = base.GetComponent<RectTransform>();
        gridLayoutGroupEX = base.GetComponent<GridlayoutGroupEX>();
    }




    public void AddAItemToGrid()  //往只有1列或者一行的Grid添加背包对象，Grid容器必须要有GridlayoutGrouptEX脚本。
    {
        GameObject instanceObj = null;
        if (scrollRectOfParent.horizontal)
        {
            instanceObj = Instantiate(Resources.Load("UIPrefab/ScrollViewH_SubElement")) as GameObject;
        }
        else if (scrollRectOfParent.vertical)
        {
            instanceObj = Instantiate(Resources.Load("UIPrefab/ScrollViewV_SubElement")) as GameObject;
        }

        instanceObj.transform.SetParent(grid.transform);                                            //设置父对象
        instanceObj.transform.localPosition = new Vector3(instanceObj.transform.localPosition.x, instanceObj.transform.localPosition.y, 0f);   //设置坐标值
        instanceObj.transform.localScale = Vector3.one;
        // The new child is already parented, so the count includes it: the first item becomes
        // "Toggle_1" labeled "1".
        int currentChildCount = base.transform.childCount;
        instanceObj.name = "Toggle_" + currentChildCount.ToString();                          //设置显示的文字：设置为gameobject的名字
        instanceObj.transform.Find("Label").GetComponent<Text>().text = currentChildCount.ToString();
        if (grid.GetComponent<ToggleGroup>())                                                       //设置ToggleGroup
        {
            instanceObj.GetComponent<Toggle>().group = grid.GetComponent<ToggleGroup>();
        }



        if (scrollRectOfParent.horizontal && CheckNeedRowOrColumn() > currentRowOrColumnCount)                //如果需要的列数大于当前列数,调整指定方向上的容器到列数或行数
        {
            // Horizontal growth adds one column: with cell width 100 and spacing 10, offsetMax.x
            // grows by 110.
            m_rectTransform.offsetMax = m_rectTransform.offsetMax + new Vector2(gridLayoutGroupEX.cellSize.x + gridLayoutGroupEX.spacing.x, 0f);
            currentRowOrColumnCount += 1;
        }
        else if (scrollRectOfParent.vertical && CheckNeedRowOrColumn() > currentRowOrColumnCount)
        {
            m_rectTransform.offsetMax = m_rectTransform.offsetMax + new Vector2(0f, gridLayoutGroupEX.cellSize.y + gridLayoutGroupEX.spacing.y);
            currentRowOrColumnCount += 1;
        }

    }

    public void DeleteAItenFromGrid() //从Grid中删除背包
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // Only the child at the last sibling index is removed. SetParent(null) lowers the
            // child count at once, so the following CheckNeedRowOrColumn sees it.
            if (grid.transform.GetChild(i).GetSiblingIndex() == grid.transform.childCount - 1)
            {
                Transform lastChild = grid.transform.GetChild(i);
                lastChild.SetParent(null);
                Destroy(lastChild.gameObject);
            }

            int rowOrColumnNeed = CheckNeedRowOrColumn();
            if (scrollRectOfParent.horizontal && rowOrColumnNeed < currentRowOrColumnCount)               //如果需要的列数小于当前列数,调整指定方向上的容器到列数或行数
            {
                m_rectTransform.offsetMax = m_rectTransform.offsetMax - new Vector2(gridLayoutGroupEX.cellSize.x + gridLayoutGroupEX.spacing.x, 0f);
                currentRowOrColumnCount -= 1;
            }
            else if (scrollRectOfParent.vertical && rowOrColumnNeed < currentRowOrColumnCount)
            {
                m_rectTransform.offsetMax = m_rectTransform.offsetMax - new Vector2(0f, gridLayoutGroupEX.cellSize.y + gridLayoutGroupEX.spacing.y);
                currentRowOrColumnCount -= 1;
            }
        }
    }

    int CheckNeedRowOrColumn()      //检测需要多少列或者行
    {
        int currentChildCount = base.transform.childCount;
        // Ceiling division: with constraintCount 3, 1 to 3 children need 1 and 4 children need 2.
        // Zero children is forced to 0, since (0 - 1) / 3 + 1 gives 1 in integer division.
        int rowColumnCount = (currentChildCount - 1) / gridLayoutGroupEX.constraintCount + 1;
        if (currentChildCount <= 0)
        {
            rowColumnCount = 0;
        }
        return rowColumnCount;
    }
}
