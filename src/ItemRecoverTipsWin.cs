/*
 * Tooltip explaining recovery of a regenerating resource: the time until the next recovery, the
 * recovery interval and the purchase count against its limit. Data comes from an ItemRecoverBiz,
 * which is disposed after the window closes. AddSubscribe binds the countdown and places the panel
 * once, next to the pointer that opened it, keeping it vertically inside its parent.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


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
        // The biz is disposed together with the window, so a new one is needed for each opening.
        mItemRecoverBiz.Dispose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mItemRecoverBiz = windowBiz as ItemRecoverBiz;
        subscribe.Add(mItemRecoverBiz.mRecoverLeftTime.Subscribe(x => OnRecoverLeftTimeChange(x)));

        // Positioning runs here rather than in OnInitGUI because it needs the pointer data from
        // the biz.
        ShowTipsInfo();
    }

    private void OnRecoverLeftTimeChange(int leftTime)
    {
        // When full there is no countdown, so the time label is hidden and the full message shown
        // instead.
        if (mItemRecoverBiz.mIsFull)
        {
            mTxtNext.text = mItemRecoverBiz.mFullTips;
            mTxtNextTime.gameObject.SetActive(false);
        }
        else
        {
            mTxtNext.text = mItemRecoverBiz.mRecoverTips;
            mTxtNextTime.gameObject.SetActive(true);
            // Reads the property's current value rather than the argument; both carry the same
            // number when called from the subscription.
            mTxtNextTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(mItemRecoverBiz.mRecoverLeftTime.Value);
        }
    }

    private void ShowTipsInfo()
    {
        // Interval is shown as the offset followed by the localized "Minute" word.
        mTxtIntervalTime.text = mItemRecoverBiz.mRecoverOffset + RefLanguage.GetLanguage("Minute").Content;
        mTxtHasBuyTimes.text = string.Format(mItemRecoverBiz.mHasBuyDesc, mItemRecoverBiz.mGood.mBuyTimes, mItemRecoverBiz.mGood.mTotalTimes);

        RectTransform selfRectTransform = mGoContent.GetComponent<RectTransform>();
        RectTransform parentRectTransform = mGoContent.transform.parent.GetComponent<RectTransform>();

        // Target is the pointer shifted right by half the panel width, so the panel appears beside
        // the cursor rather than under it.
        Vector3 targetScreenPos = new Vector3(mItemRecoverBiz.mPointerEventData.position.x + selfRectTransform.rect.width / 2, mItemRecoverBiz.mPointerEventData.position.y, 0);
        // Clamps y in the parent's local space so the whole panel stays inside the parent vertically.
        Camera eventCamera = mItemRecoverBiz.mPointerEventData.pressEventCamera;
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, targetScreenPos, eventCamera, out localPos))
        {
            if (localPos.y + selfRectTransform.rect.yMax > parentRectTransform.rect.yMax)
            {
                // Example: parent yMax 540, panel yMax 100, local y 500. Because 600 exceeds 540,
                // y becomes 440.
                localPos.y = parentRectTransform.rect.yMax - selfRectTransform.rect.yMax;
            }
            else if (localPos.y + selfRectTransform.rect.yMin < parentRectTransform.rect.yMin)
            {
                localPos.y = parentRectTransform.rect.yMin - selfRectTransform.rect.yMin;
            }
            // Only y is converted back to screen space; x keeps the pointer-based value. If the
            // conversion above fails, the unclamped y is used.
            targetScreenPos.y = RectTransformUtility.WorldToScreenPoint(eventCamera, parentRectTransform.TransformPoint(localPos)).y;
        }

        Vector3 pos = transform.position;
        bool b = RectTransformUtility.ScreenPointToWorldPointInRectangle(gameObject.transform.gameObject.GetComponent<RectTransform>(), targetScreenPos, eventCamera, out pos);

        // The panel is moved only when the screen point maps onto the window's plane.
        if (b)
        {
            mGoContent.transform.position = pos;
        }
    }
}
