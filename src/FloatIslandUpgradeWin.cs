/*
 * Shows the floating island's upgrade details as a building-upgrade window, comparing the current
 * rank with the next one. OnInitGUI binds two numeric panels and two icon panels to children of
 * Go_info/Go_InfoList, with the icon panels placed after the numeric ones. AddSubscribe takes
 * FloatIslandUpgradeBiz from windowBiz. UpdateUpGradeInfo then fills the panels from that biz, so
 * it depends on AddSubscribe having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatIslandUpgradeWin : BuildingUpGradeWin
{
    /// <summary>
    /// Number of numeric panels. They take child indices 0 and 1, and the icon panels are numbered
    /// on from there.
    /// </summary>
    private const int INFO_STYLE01_COUNT = 2;
    private const int INFO_STYLE02_COUNT = 2;
    private UpgradeInfoPanelStyle01[] infoPanelArray01;
    private UpgradeInfoPanelStyle02[] infoPanelArray02;
    private FloatIslandUpgradeBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goInfoList = transform.Find("Go_info/Go_InfoList").gameObject;
        this.infoPanelArray01 = new UpgradeInfoPanelStyle01[INFO_STYLE01_COUNT];
        for (int i = 0; i < INFO_STYLE01_COUNT; i++)
        {
            this.infoPanelArray01[i] = new UpgradeInfoPanelStyle01();
            // The child is found by joining "Go_Info" with the loop index, so each numeric panel
            // binds to its own indexed child.
            this.infoPanelArray01[i].BindController(goInfoList.transform.Find(StringUtil.StringBuild("Go_Info", i)).gameObject);
        }
        this.infoPanelArray02 = new UpgradeInfoPanelStyle02[INFO_STYLE02_COUNT];
        for (int i = 0; i < INFO_STYLE02_COUNT; i++)
        {
            this.infoPanelArray02[i] = new UpgradeInfoPanelStyle02();
            // Offsetting by INFO_STYLE01_COUNT puts the icon panels on indices 2 and 3, so they
            // never bind to the same children as the numeric panels.
            this.infoPanelArray02[i].BindController(goInfoList.transform.Find(StringUtil.StringBuild("Go_Info", i + INFO_STYLE01_COUNT)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void AddSubscribe()
    {
        // biz is assigned before base.AddSubscribe, so anything the base triggers during
        // subscription can already read it.
        biz = windowBiz as FloatIslandUpgradeBiz;
        base.AddSubscribe();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void UpdateUpGradeInfo()
    {
        base.UpdateUpGradeInfo();
        // The first numeric panel shows the card cost limit and the second the trap cost limit,
        // each as the current rank's value plus its gain at the next rank.
        infoPanelArray01[0].SetValue(biz.floatIsLandRankInfoNow.cardCostLimit, biz.floatIsLandRankInfoNext.cardCostLimit);
        infoPanelArray01[1].SetValue(biz.floatIsLandRankInfoNow.trapCostLimit, biz.floatIsLandRankInfoNext.trapCostLimit);
        // Monster-card and global-skill icons are merged into one list for the first icon panel,
        // while trap icons fill the second.
        List<string> unlockList = new List<string>();
        unlockList.AddRange(biz.QueryUnLockMonsterCardIcon());
        unlockList.AddRange(biz.QueryUnLockGlobalSkillIcon());
        infoPanelArray02[0].DisplayUnLockList(unlockList);
        infoPanelArray02[1].DisplayUnLockList(biz.QueryUnLockTrapIon());
    }

    /// <summary>
    /// 横排的数字样式的升级信息板
    /// </summary>
    private class UpgradeInfoPanelStyle01
    {
        private Text txtNowValue;
        private Text txtGapValue;
        public void BindController(GameObject _parent)
        {
            txtNowValue = UGUITool.GetChildControl<Text>(_parent, "Go_Num/Txt_BaseNum");
            txtGapValue = UGUITool.GetChildControl<Text>(_parent, "Go_Num/Txt_AddNum");
            txtGapValue.color = Constant.CatColorGreen;
        }
        /// <summary>
        /// Example: now 10 and next 15 show "10" and "+5". A gap of zero or less hides the gain
        /// text instead of showing "+0" or a negative number.
        /// </summary>
        public void SetValue(int _nowValue, int _nextValue)
        {
            this.txtNowValue.text = _nowValue.ToString();
            int gapValue = _nextValue - _nowValue;
            if (gapValue > 0)
            {
                this.txtGapValue.text = StringUtil.StringBuild("+", gapValue);
                txtGapValue.gameObject.SetActive(true);
            }
            else
            {
                this.txtGapValue.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 横排的图标样式的升级信息板
    /// </summary>
    private class UpgradeInfoPanelStyle02
    {
        private LayoutGroup layOut;
        private GameObject prefab;
        private List<TextImage> infoCtrlList = new List<TextImage>();
        public void BindController(GameObject _parent)
        {
            this.layOut = UGUITool.GetChildControl<LayoutGroup>(_parent, "Go_List");
        }
        /// <summary>
        /// Item cells are reused across calls and only the shortfall is created. With 3 cells and 5
        /// ids, 2 are added. With 5 cells and 2 ids, the last 3 are hidden, not destroyed.
        /// </summary>
        public void DisplayUnLockList(List<string> _idList)
        {
            int needAddCount = _idList.Count - infoCtrlList.Count;
            if (needAddCount > 0)
            {
                // The prefab is loaded only when new cells are needed.
                prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingUnlockTrapItem", false, true);
                for (int i = 0; i < needAddCount; i++)
                {
                    GameObject go = Object.Instantiate(prefab) as GameObject;
                    // SetParent keeps world position by default, so the local position, rotation
                    // and scale are reset afterwards to let the layout group place the cell
                    // cleanly.
                    go.transform.SetParent(layOut.transform);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    infoCtrlList.Add(go.GetComponent<TextImage>());
                }
            }
            for (int i = 0; i < infoCtrlList.Count; i++)
            {
                if (i < _idList.Count)
                {
                    infoCtrlList[i].gameObject.SetActive(true);
                    infoCtrlList[i].SetImage(_idList[i]);
                }
                else
                {
                    infoCtrlList[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
