/*
 * Shows the list of leaderboard categories, with only a duelist button registered. On each open it
 * binds every category's reactive selection flag to its checkmark. It also wires each button to
 * request that category's detail from the biz. Before closing it shuts the duelist detail window
 * and strips the button listeners, so the next open does not stack them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using System.Collections.Generic;

public class RankWin : UIBaseWindow
{
    public static string WinName = "RankWin";

    RankBiz biz;

    Dictionary<RankType, Button> duelistBtnDic = new Dictionary<RankType, Button>();
    Dictionary<RankType, GameObject> selectedImgDic = new Dictionary<RankType, GameObject>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        duelistBtnDic.Add(RankType.duelist, UGUITool.GetChildControl<Button>(this.gameObject, "Go_RankList/Go_ScrollRect/Go_Group/Btn_DuelistRank"));
        selectedImgDic.Add(RankType.duelist, this.transform.Find("Go_RankList/Go_ScrollRect/Go_Group/Btn_DuelistRank/Checkmark").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        this.biz = windowBiz as RankBiz;

        foreach (var item in this.biz.RankDetailIsSelect)
        {
            var type = item.Key;
            var select = item.Value;

            GameObject go = null;

            // A selection flag with no matching checkmark is logged as an error and left unbound.
            if(selectedImgDic.TryGetValue(type, out go))
            {
                subscribe.Add(select.Subscribe(val =>
                {
                    go.SetActive(val);
                }));
            }
            else
            {
                CatDebugger.LogError("RankWin.AddSubscribe err");
            }
        }

        {
            var er = duelistBtnDic.GetEnumerator();
            while (er.MoveNext())
            {
                // The key is copied on each loop pass so each listener requests its own category.
                var key = er.Current.Key;
                er.Current.Value.onClick.AddListener(() =>
                {
                    this.biz.ReqRankDetailInfo(key);
                });
            }
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        // The detail window is closed first so it does not outlive this list.
        Singleton<UIWindowController>.Instance.CloseWindow(DuelistRankWin.WinName, true);

        {
            var er = duelistBtnDic.GetEnumerator();
            while (er.MoveNext())
            {
                er.Current.Value.onClick.RemoveAllListeners();
            }
        }

        base.OnPreClose();
    }
}
