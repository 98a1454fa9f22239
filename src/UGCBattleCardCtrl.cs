/*
 * Shows one monster card in battle. Awake caches the icon, round and count texts, and InitCtrl
 * fills the icon and count from the card's config and subscribes to the card's countdown. Each
 * countdown update writes the remaining rounds. Subscriptions are disposed on re-init, in OnRemove
 * (which also hides the object) and on destroy, so a reused card follows only its newest data.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGC战斗界面上一张出战中的怪物卡：图标、数量和距离出兵的回合数。
/// </summary>
public class UGCBattleCardCtrl : MonoBehaviour
{
    private Image mImgIcon;
    private Text mTxtRound;
    private Text mTxtNum;

    private UGCBattleBiz mBiz;
    private NewUGCMonsterCard mCard;
    private List<IDisposable> subscribe = new List<IDisposable>();

    void Awake()
    {
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        mTxtRound = UGUITool.GetChildControl<Text>(gameObject, "Txt_Round");
        mTxtNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
    }

    public void InitCtrl(UGCBattleBiz _biz, RefMosterCard _refData, NewUGCMonsterCard _card)
    {
        mBiz = _biz;
        mCard = _card;
        // Earlier subscriptions are dropped before subscribing, so a reused card does not run two
        // countdowns.
        ClearSubscribe();
        if (mImgIcon != null)
        {
            RefIcon.SetSprite(mImgIcon, _refData.cardIcon);
        }
        if (mTxtNum != null)
        {
            mTxtNum.text = _refData.monNum.ToString();
        }
        subscribe.Add(_card.countDownTime.Subscribe(x =>
        {
            if (mTxtRound != null)
            {
                // Clamped at zero: a countdown of -1 shows as 0.
                mTxtRound.text = Mathf.Max(0, x).ToString();
            }
        }));
    }

    /// <summary>
    /// 卡牌出完兵后移除
    /// </summary>
    public void OnRemove()
    {
        ClearSubscribe();
        mCard = null;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        ClearSubscribe();
    }

    private void ClearSubscribe()
    {
        for (int i = 0; i < subscribe.Count; i++)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
}
