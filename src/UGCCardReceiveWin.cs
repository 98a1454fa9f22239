/*
 * Shows a popup listing received cards that closes when its background button is clicked. Opening
 * destroys leftover item objects and, outside UGC mode, switches off map input, which closing
 * switches back on. AddSubscribe reads the card list from the window's biz object and starts a
 * coroutine that creates one item per card under the item root. Clicks are ignored until half a
 * second after the items are created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UnityEngine.UI;

public class UGCCardReceiveWin : UIBaseWindow 
{
    Button Btn_Bg;


    /// <summary>
    /// Close gate: reset to false when the list is cleared and set true only after the draw
    /// coroutine's delay.
    /// </summary>
    private bool IsCanClick = false;

    GameObject Go_Item_Root;
  
    UGCCardReceiveBiz biz;
    /// <summary>
    /// Controllers for the cards currently shown; cleared at the start of each draw.
    /// </summary>
    List<Go_UGCCardReceiveItem> rewardList = new List<Go_UGCCardReceiveItem>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();


        Btn_Bg = UGUITool.GetChildControl<Button>(gameObject, "Btn_Bg");
        Go_Item_Root = transform.Find("Go_BuildingItemDrop/Go_Scroll/Go_Item").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        ReSetAwardList();

        // OnPreClose restores input under the same condition, so the two checks must stay matched.
        if (DungeonMgr.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            UGCMapEnviroMgr.Instance.IsAcceptInput = false;
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Bg.onClick.AddListener(BtnEnsure_OnClick);
    }


    protected override void OnPreClose()
    {
        if (DungeonMgr.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            UGCMapEnviroMgr.Instance.IsAcceptInput = true;
        }
        // Balances the AddListener in OnAfterOpen, so a reopened window does not stack handlers.
        Btn_Bg.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (UGCCardReceiveBiz)windowBiz;
        StartCoroutine(Co_DrawAwardList(biz.cardList));
    }

    private void BtnEnsure_OnClick()
    {
        if (!IsCanClick)
            return;
        UIWindowController.Instance.CloseWindow(GetType().FullName, true);
    }

    private void ReSetAwardList()
    {
        IsCanClick = false;
        int _count = Go_Item_Root.transform.childCount;
        // Children are destroyed from the last index down; with 3 children, indices 2, 1, then 0.
        for (int i = 0; i < _count; i++)
        {
            UnityEngineExtends.Destroy(Go_Item_Root.transform.GetChild(_count - i - 1).gameObject);
        }
    }

    IEnumerator Co_DrawAwardList(List<NetClient.UGCCard> _rewardList)
    {
        GameObject Prefab = LocalAssetMgr.Instance.Load_UIPrefab("Go_UGCCardReceiveItem", false, true);


        Go_UGCCardReceiveItem ctrl = null;
        rewardList.Clear();
        for (int i = 0; i < _rewardList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(Prefab) as GameObject;
            ctrl = go.GetComponent<Go_UGCCardReceiveItem>();

            ctrl.Init(_rewardList[i]);
            ctrl.gameObject.SetActive(true);
            UGUITool.SwitchParent(Go_Item_Root.transform, go.transform);
            rewardList.Add(ctrl);
        }

        yield return new WaitForSeconds(0.5f);
        IsCanClick = true;
    }
}
