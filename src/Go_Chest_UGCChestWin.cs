/*
 * Shows one chest slot as a locked panel, an opening panel with a countdown, an opened panel, or
 * an empty-slot title, all driven by a UGCChestControl. Awake caches the child panels and
 * controls, so it must run before Init touches them. Init binds a control and subscribes to its
 * state; each state change switches panels, and entering the opening state also subscribes to the
 * countdown, which redraws the time and the diamond cost. Every subscription goes into one shared
 * list that is disposed on re-Init and on destroy. A click does nothing on an empty slot, requests
 * the reward on an opened chest, and otherwise opens the UGCChestWin window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class Go_Chest_UGCChestWin : MonoBehaviour,IPointerClickHandler
{
    private GameObject Go_Unlock;//解锁界面
    private Text Txt_TimeRequired_Unlock;//解锁界面开箱时间
    private Image Img_Chest_Unlock;//解锁界面宝箱icon

    private GameObject Go_Opening;//打开中界面
    private Text Txt_Time_Opening;//打开中界面剩余时间
    private Image Img_Chest_Opening;//打开中界面宝箱icon
    private Text Txt_Cost_Openint;//打开中界面开箱花费

    private GameObject Go_Open;//已打开界面    
    private Image Img_Chest_Open;//已打开界面宝箱icon

    private Text Txt_Title;//空格子 文字

    private Animator anim_time;

    private UGCChestControl ctrl;

    private List<IDisposable> subscribe = new List<IDisposable>();
    void Awake()
    {
        Go_Unlock = transform.Find("Go_Unlock").gameObject;        
        Txt_TimeRequired_Unlock = UGUITool.GetChildControl<Text>(Go_Unlock,"Txt_TimeRequired");
        Img_Chest_Unlock = UGUITool.GetChildControl<Image>(Go_Unlock, "Img_Chest");

        Go_Opening = transform.Find("Go_Opening").gameObject;
        Txt_Time_Opening = UGUITool.GetChildControl<Text>(Go_Opening, "Go_Time/Txt_Time");
        Img_Chest_Opening = UGUITool.GetChildControl<Image>(Go_Opening, "Img_Chest");
        Txt_Cost_Openint = UGUITool.GetChildControl<Text>(Go_Opening, "Go_Cost/Txt_Cost");

        Go_Open = transform.Find("Go_Open").gameObject;
        Img_Chest_Open = UGUITool.GetChildControl<Image>(Go_Open, "Img_Chest");

        Txt_Title = UGUITool.GetChildControl<Text>(this.gameObject,"Go_Null/Txt_Title");

        anim_time = UGUITool.GetChildControl<Animator>(Go_Opening, "Go_Time/Go_Time");
    }


    /// <summary>
    /// 剩余时间变化
    /// </summary>
    void OnCdTimeChange(int _cdTime)
    {
        // Splits seconds into zero-padded hours, minutes and seconds with integer division, e.g.
        // 3725 gives 1, 125/60 = 2 and 5, shown as 01:02:05.
        Txt_Time_Opening.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _cdTime / 3600, _cdTime % 3600 / 60, _cdTime % 60);
        // Each started 600-second block costs the UgcChestCostFix factor (0 if the setting is
        // absent), e.g. 3725 / 600 = 6.2 rounds up to 7, and a factor of 5 gives 35.
        int costCount = Mathf.CeilToInt(_cdTime / 600f) * RefGeneral.GetIntValue("UgcChestCostFix", 0);
        Txt_Cost_Openint.text = costCount.ToString();
        // Red only when the cost is strictly above the diamond balance, so an equal balance shows
        // white; the colour is rechecked only when the countdown changes.
        if (costCount>CurrencyMgr.Instance.DiamondCount.Value)
        {
            Txt_Cost_Openint.color = Color.red;
        }
        else
        {
            Txt_Cost_Openint.color = Color.white;
        }
    }

    void OnStateChange(UGCChestState _stage)
    {
        switch (_stage)
        {
            case UGCChestState.Closs:
                Go_Unlock.SetActive(true);
                Go_Opening.SetActive(false);
                Go_Open.SetActive(false);
                RefIcon.SetSprite(Img_Chest_Unlock, ctrl.ChestData.closeIcon);
                // Integer division drops any partial hour, so a cdTime of 5400 is shown as 1.
                Txt_TimeRequired_Unlock.text = string.Format("{0} {1}", ctrl.ChestData.cdTime / 3600, GameMessage.GetLang("Hour"));
                break;
            case UGCChestState.InTheOpen:
                Go_Unlock.SetActive(false);
                Go_Opening.SetActive(true);
                Go_Open.SetActive(false);
                RefIcon.SetSprite(Img_Chest_Opening, ctrl.ChestData.closeIcon);
                // A ReactiveProperty pushes its current value on subscribe, so the time and cost
                // fill in at once; the subscription sits in the shared list and is released with
                // the state subscription.
                subscribe.Add(ctrl.cdTime.Subscribe(x => OnCdTimeChange(x)));
                anim_time.enabled = true;
                SFXPlay.Instance.Stop(Go_Opening);
                SFXPlay.Instance.PlayUIEffect(Go_Opening, "E_ChestOpening_1");
                break;
            case UGCChestState.Opened:
                Go_Unlock.SetActive(false);
                Go_Opening.SetActive(false);
                Go_Open.SetActive(true);
                RefIcon.SetSprite(Img_Chest_Open, ctrl.ChestData.openIcon);
                break;
        }
    }

    void OnDestroy()
    {
        DisposeSubscribe();
    }

    void DisposeSubscribe()
    {
        // Disposes from the end of the list, then clears it so the same list can be reused by the
        // next Init.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    public void Init(UGCChestControl _ctr)
    {
        ctrl = _ctr;
        // The slot can be re-initialised with another chest or emptied. Old subscriptions are
        // dropped first so the previous chest no longer drives this view.
        DisposeSubscribe();
        // A null control marks an empty slot: every chest panel is hidden and only the title is
        // shown.
        if (ctrl==null)
        {
            //空格子
            Go_Unlock.SetActive(false);
            Go_Opening.SetActive(false);
            Go_Open.SetActive(false);
            Txt_Title.gameObject.SetActive(true);
        }
        else
        {
            // The state property emits its current value on subscribe, so the right panel appears
            // immediately after Init.
            subscribe.Add(ctrl.state.Subscribe(x => OnStateChange(x)));
            Txt_Title.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ctrl == null)
        {
            return;
        }

        //ugc领取
        if (ctrl.state.Value==UGCChestState.Opened)
        {
            ctrl.Send_GetReward();
            return;
        }


        // Any other state (locked or opening) is handed to the chest window wrapped in a new
        // UGCChestBiz.
        UGCChestBiz biz = new UGCChestBiz(ctrl);
        UIWindowController.Instance.OpenWindow("UGCChestWin", biz);
    }
}
