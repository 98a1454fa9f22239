/*
 * Lists random boss rewards as a row of entries, one per id returned by
 * BossRandomRewardBiz.QueryRandomRewardList, each drawn with the biz's boss level. Entries come
 * from a pool that only grows: LoadController instantiates just the missing ones, and
 * DrawRandomReward hides any surplus. The close button and the escape key both close the window by
 * its type name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

[WindowAttribute(DataType = typeof(BossRandomRewardBiz))]
public class BossRandomRewardWin : UIBaseWindow, IEscapeClickHandler
{
    GameObject goContainer;
    List<BossRandomRewardController> rewardControllerList;

    Button btnEnsure;

    BossRandomRewardBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goContainer = transform.Find("Go_RandomRewardInfo/Panel_RandomReward/Go_Container").gameObject;

        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_RandomRewardInfo/Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // DrawRandomReward reads biz straight after this cast, so the assignment has to stay ahead
        // of that call.
        biz = windowBiz as BossRandomRewardBiz;

        DrawRandomReward();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnEnsure.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        btnEnsure.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }
    
    /// <summary>
    /// 绘制随机奖励
    /// </summary>
    void DrawRandomReward()
    {
        List<int> rewardList = biz.QueryRandomRewardList();

        // The pool grows only as needed. For example, 2 existing entries and 4 ids create 2 more,
        // while 4 existing entries and 1 id create none and the loop below hides entries 1 to 3.
        LoadController(goContainer.transform, rewardList.Count);

        //显示
        for (int i = 0; i < rewardControllerList.Count; i++)
        {
            if (i < rewardList.Count)
            {
                rewardControllerList[i].gameObject.SetActive(true);
                rewardControllerList[i].DrawRandomReward(biz.bossLevel, rewardList[i]);
            }
            else
            {
                rewardControllerList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 加载问号条目
    /// </summary>
    void LoadController(Transform _parent, int _count)
    {
        // The list is created on the first call and reused afterwards, so entries from earlier
        // draws stay parented under the container.
        rewardControllerList = rewardControllerList ?? new List<BossRandomRewardController>();
        int missingCount = _count - rewardControllerList.Count;

        //创建控制
        if (missingCount > 0)
        {
            GameObject goPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_BossRandomReward");
            GameObject goTemp;
            BossRandomRewardController ctrlTemp;
            for (int i = 0; i < missingCount; i++)
            {
                goTemp = UnityEngine.GameObject.Instantiate(goPrefab) as GameObject;
                ctrlTemp = goTemp.GetComponent<BossRandomRewardController>();
                ctrlTemp.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                rewardControllerList.Add(ctrlTemp);
            }
        }
    }

    /// <summary>
    /// Closes the window only while it is fully opened and reports true; in any other state it
    /// returns false without closing anything.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            this.BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
