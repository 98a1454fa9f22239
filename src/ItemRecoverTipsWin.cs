using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Tooltip showing when a resource next refills, placed beside the pointer that opened it.
/// </summary>
public class ItemRecoverTipsWin : UIBaseWindow
{

    private Text mTxtNext;
    private Text mTxtNextTime;
    private Text mTxtIntervalTime;
    private Text mTxtHasBuyTimes;

    private GameObject mGoContent;

    private ItemRecoverBiz mItemRecoverBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mGoContent = transform.Find("Go_Content").gameObject;
        mTxtNext = UGUITool.GetChildControl<Text>(mGoContent, "Go_Next/Txt_Next");
        mTxtNextTime = UGUITool.GetChildControl<Text>(mGoContent, "Go_Next/Txt_Time");
        mTxtIntervalTime = UGUITool.GetChildControl<Text>(mGoContent, "Go_Interval/Txt_Time");
        mTxtHasBuyTimes = UGUITool.GetChildControl<Text>(mGoContent, "Go_Limit/Txt_Limit");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // The biz is disposed here on every close, so each opening needs a new one.
        mItemRecoverBiz.Dispose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mItemRecoverBiz = windowBiz as ItemRecoverBiz;
        subscribe.Add(mItemRecoverBiz.mRecoverLeftTime.Subscribe(x => OnRecoverLeftTimeChange(x)));

        // Layout and position are computed once, when subscriptions are set up for this opening.
        ShowTipsInfo();
    }

    private void OnRecoverLeftTimeChange(int leftTime)
    {
        // When full, the countdown is hidden and only the full text shows.
        if (mItemRecoverBiz.mIsFull)
        {
            mTxtNext.text = mItemRecoverBiz.mFullTips;
            mTxtNextTime.gameObject.SetActive(false);
        }
        else
        {
            mTxtNext.text = mItemRecoverBiz.mRecoverTips;
            mTxtNextTime.gameObject.SetActive(true);
            mTxtNextTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(mItemRecoverBiz.mRecoverLeftTime.Value);
        }
    }

    private void ShowTipsInfo()
    {
        mTxtIntervalTime.text = mItemRecoverBiz.mRecoverOffset + RefLanguage.GetLanguage("Minute").Content;
        mTxtHasBuyTimes.text = string.Format(mItemRecoverBiz.mHasBuyDesc, mItemRecoverBiz.mGood.mBuyTimes, mItemRecoverBiz.mGood.mTotalTimes);

        RectTransform selfRectTransform = mGoContent.GetComponent<RectTransform>();
        RectTransform parentRectTransform = mGoContent.transform.parent.GetComponent<RectTransform>();

        // Shifts right by half the panel width so the panel sits to the right of the pointer
        // rather than centred on it.
        Vector3 targetScreenPos = new Vector3(mItemRecoverBiz.mPointerEventData.position.x + selfRectTransform.rect.width / 2, mItemRecoverBiz.mPointerEventData.position.y, 0);
        // Clamps the centre y to plus or minus half the parent height; with a parent 800 high, a y
        // of 500 becomes 400.
        if (targetScreenPos.y + selfRectTransform.rect.height / 2 > parentRectTransform.rect.height / 2)
        {
            targetScreenPos.y = parentRectTransform.rect.height / 2;
        }
        else if (targetScreenPos.y - selfRectTransform.rect.height / 2 < -parentRectTransform.rect.height / 2)
        {
            targetScreenPos.y = -parentRectTransform.rect.height / 2;
        }

        Vector3 pos = transform.position;
        bool b = RectTransformUtility.ScreenPointToWorldPointInRectangle(gameObject.transform.gameObject.GetComponent<RectTransform>(), targetScreenPos, mItemRecoverBiz.mPointerEventData.pressEventCamera, out pos);

        // The panel is moved only if the point converts; otherwise it stays where it was.
        if (b)
        {
            mGoContent.transform.position = pos;
        }
    }
}
