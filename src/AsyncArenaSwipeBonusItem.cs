/*
 * Shows one result row of a sweep: its order number, a win or fail marker and up to two normal
 * bonus items. Awake caches the widgets and calls ShowInfo, and InitWnd stores the SwipeData and
 * calls ShowInfo too, so the later of the two does the drawing. OnAnimaComplete sends
 * MopupItemAniEnd with no payload whenever it is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AsyncArenaSwipeBonusItem : MonoBehaviour
{
    private Text mTxtSwipeOrder;
    private GameObject mGoWin;
    private GameObject mGoFail;
    private GameObject mGoBonus;
    private List<Image> mImgBonusIcon = new List<Image>();
    private List<Text> mTxtBonusNum = new List<Text>();
    private GameObject mGoSpecialBonusRoot;
    private Image mImgSpecialItem;
    private Text mTxtSpecialItemNum;

    private SwipeData mBindingSwipeData;

    public void InitWnd(SwipeData swipeData)
    {
        mBindingSwipeData = swipeData;
        ShowInfo();
    }
    void Awake()
    {
        var go = transform.Find("Go_SwipeItemRoot").gameObject;
        mTxtSwipeOrder = UGUITool.GetChildControl<Text>(go, "Img_SwipeOrder/Txt_SwipeOrder");
        mGoWin = go.transform.Find("Img_SwipeWin").gameObject;
        mGoFail = go.transform.Find("Img_SwipeFail").gameObject;

        mGoBonus = transform.Find("Go_Bonus").gameObject;
        // There are exactly two bonus slots, found by 1-based names such as Img_Bonus1Icon and
        // Txt_Bonus1Num.
        for (int i = 0; i < 2; ++i)
        {
            mImgBonusIcon.Add(UGUITool.GetChildControl<Image>(mGoBonus, string.Format("Img_Bonus{0}Icon", i + 1)));
            mTxtBonusNum.Add(UGUITool.GetChildControl<Text>(mGoBonus, string.Format("Txt_Bonus{0}Num", i + 1)));
        }

        mGoSpecialBonusRoot = transform.Find("Go_SpecialBonusRoot").gameObject;
        mImgSpecialItem = UGUITool.GetChildControl<Image>(mGoSpecialBonusRoot, "Img_ItemIcon");
        mTxtSpecialItemNum = UGUITool.GetChildControl<Text>(mGoSpecialBonusRoot, "Txt_ItemNum");

        ShowInfo();

    }
    void ShowInfo()
    {
        // Draws only once the UI lookups in Awake are done; the data's null list is checked below.
        if (mTxtSwipeOrder == null)
        {
            return;
        }
        var bonusList = mBindingSwipeData.mNormalBonusList;
        if (bonusList == null)
        {
            return;
        }
        // The localized format string gets the sweep order as its first argument.
        mTxtSwipeOrder.text = string.Format(RefLanguage.GetLanguage("$Win_ArenaMopup_03").Content, mBindingSwipeData.mOrder);
        var isWin = mBindingSwipeData.mIsWin;
        if (isWin == true)
        {
            mGoWin.SetActive(true);
            mGoFail.SetActive(false);
        }
        else
        {
            mGoWin.SetActive(false);
            mGoFail.SetActive(true);
        }

        // i is declared outside the loop so the second loop can hide the slots after the last
        // bonus. With one bonus, slot 0 is shown and slot 1 is hidden. The slot lists hold two
        // entries, so bonusList needs at most two items.
        var i = 0;
        for (i = 0; i < bonusList.Count; ++i)
        {
            mImgBonusIcon[i].gameObject.SetActive(true);
            mTxtBonusNum[i].gameObject.SetActive(true);
            var bonusData = bonusList[i];
            var refbonus = RefUniformItem.GetRefdata(bonusData.mItemId);
            RefIcon.SetSprite(mImgBonusIcon[i], refbonus.Icon);
            mTxtBonusNum[i].text = bonusData.mItemNum.ToString();
        }

        for ( ; i < 2; ++i)
        {
            mImgBonusIcon[i].gameObject.SetActive(false);
            mTxtBonusNum[i].gameObject.SetActive(false);
        }

        // The special bonus group is hidden on every draw.
        mGoSpecialBonusRoot.SetActive(false);



    }
    #region callback
    void OnAnimaComplete()
    {        
        MsgSender.SendMsg(SendType.MopupItemAniEnd, null);
    }

    #endregion
}
