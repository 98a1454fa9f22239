/*
 * Shows one enhancement-stone type as a clickable item with a reactive count. The Awake
 * subscription to GenNum updates the label on every change. InitInfo sets the item id and icons. A
 * click spends one stone into a slot through ItemManager. ItemManager events add one back when a
 * stone is unloaded, take one when auto-fill places one, and replay a success effect. A
 * resource-purchase message recounts the stones. OnDestroy releases everything Awake registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class Go_EquipGenItem : MonoBehaviour
{
    public Image Img_ItemBg;
    public Image Img_ItemIcon;
    public Image Img_ItemFrame;
    public ReactiveProperty<int> GenNum = new ReactiveProperty<int>(0);
    public Text Text_Num;
    public Button ItemBg;  
    /// <summary>
    /// Item id used by every handler. It stays 16 until InitInfo sets it.
    /// </summary>
    int GenID = 16;
    /// <summary>
    /// Set before each count change so ShowGenNum can tell a decrease and animate it.
    /// </summary>
    private int OldNum = 0;
    List<IDisposable> subscribe = new List<IDisposable>();
    void Awake()
    {
        ItemBg.onClick.AddListener(OnClickItem);
        subscribe.Add(GenNum.Subscribe(x =>
        {
            ShowGenNum(x);
        }));
        // 订阅改变强化石数量的改变
        ItemManager.Instance.ItemUnloadGen += ChaneGenNum;
        // 订阅装备强化自动补齐石头消息
        ItemManager.Instance.ItemAutoGen += AutoNum;
        // 强化成功，发送成功特效表现
        ItemManager.Instance.EquSlotStarSucceed += PlayStarSucceed;
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, Refresh);
    }

    //初始化
    public void InitInfo(int _start)
    {
        GenID = _start;
        GenNum.Value = ItemManager.Instance.GetItemNum(_start);
        RefUniformItem itemdata= RefUniformItem.GetRefdata(_start);
        RefIcon.SetSprite(Img_ItemIcon, itemdata.Icon);
        RefIcon.SetSprite(Img_ItemBg, string.Format("equipQualityBG_{0}", itemdata.Quality));
        RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", itemdata.Quality));
    }
    // 资源购买返回，刷新强化石数量
    private void Refresh(params object[] _objs)
    {
        // Unlike InitInfo, this subtracts stones already placed in slots, for example 10 owned
        // with 3 in slots shows 7.
        GenNum.Value = ItemManager.Instance.GetItemNum(GenID) - ItemManager.Instance.SlotHaveNum(GenID);
    }
    private void AutoNum(int _vale)
    {
        if (_vale == GenID)
        {
            // The count never drops below 0.
            if (GenNum.Value > 0)
            {
                OldNum = GenNum.Value;
                GenNum.Value -= 1;
            }
        }
    }

    private void ChaneGenNum(int _vale)
    {
        if(_vale == GenID)
        {
            // The count is capped at the owned total, for example owned 5 and showing 5 stays at
            // 5.
            if (GenNum.Value < ItemManager.Instance.GetItemNum(GenID))
            {
                OldNum = GenNum.Value;
                GenNum.Value += 1;
            }
        }
    }

    void ShowGenNum(int _vale)
    {
        // Red at zero, green otherwise. Values above 999, such as 1200, show as "999+".
        Text_Num.color = _vale == 0 ? Color.red : Color.green;
        Text_Num.text = _vale <= 999 ? _vale.ToString() : "999+";
        // Only a decrease plays the scale animation.
        if (OldNum > _vale)
        {
            AnimEffect();
        }
    }

    private void AnimEffect()
    {
        Text_Num.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Text_Num.gameObject, Vector3.one, 0.2f);
    }

    public void StopEffect()
    {
        SFXPlay.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_7");
    }

    void OnClickItem()
    {
        // Checks run in order: with no stones the acquisition window opens, then full slots and a
        // success rate already at 1.0 each show a tip. The count drops before SettingGen is
        // called.
        if (GenNum.Value <= 0)
        {
            ItemAcquiringWayWin.ItemId = GenID;
            UIWindowController.Instance.OpenWindow("ItemAcquiringWayWin");
            return;
        }
        if (!ItemManager.Instance.IsCanSet())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnhanceStoneFullTip"), 200f, 1f);
            return;
        }
        if (ItemManager.Instance.StarFate.Value >= 1.0f)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnhanceSuccessMaxTip"), 200f, 1f);
            return;
        }
        OldNum = GenNum.Value;
        GenNum.Value -= 1;
        ItemManager.Instance.SettingGen(GenID);
    }

    void OnDestroy()
    {
        //释放所有监听对象
        DisposeSubscribe();
        ItemBg.onClick.RemoveAllListeners();
        ItemManager.Instance.ItemUnloadGen -= ChaneGenNum;
        ItemManager.Instance.ItemAutoGen -= AutoNum;
        ItemManager.Instance.EquSlotStarSucceed -= PlayStarSucceed;
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, Refresh);
    }

    void DisposeSubscribe()
    {
        //用一个列表来处理订阅，统一释放(避免泄漏内存情况防止发生)
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    // 播放强化成功特效表现
    private void PlayStarSucceed()
    {
        //连续强化操作   播放特效
        if (ItemManager.Instance.IspairGen(GenID) && RefGeneral.GetBoolValue("StarUpAutoRefill", false))
            StartCoroutine("DelayPlay");
    }
    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(1.2f);
        SFXPlay.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_7");
    }
}
