/*
 * One slot that holds a placed enhancement stone. SlotItem is a reactive item id where 0 means
 * empty. Each change redraws the icon, and a non-zero id also adds that stone's success rate for
 * the next star and phase to ItemManager.StarFate. Clicking unloads the stone and empties the
 * slot. Star-up failure and success events play an effect only on an occupied slot.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using UniRx;

public class Go_EquipSlot : MonoBehaviour
{
    private Image imgItemQualityFrame;
    private Image imgItemIcon;
    private Image imgItemquality;
    public Button EquipSlotBtn;
    public int SlotID;
    [NonSerialized]
    public ReactiveProperty<ushort> SlotItem = new ReactiveProperty<ushort>(0);
    private List<IDisposable> subscribe = new List<IDisposable>();
    void Awake()
    {
        imgItemquality = UGUITool.GetChildControl<Image>(gameObject, "Img_Itemquality");
        imgItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        EquipSlotBtn.onClick.AddListener(OnSlotUnload);
        // A UniRx ReactiveProperty emits its current value on subscribe, so Initinfo(0) runs here
        // and hides the icon.
        subscribe.Add(SlotItem.Subscribe(x => 
        {
            Initinfo(x);
        }));
        ItemManager.Instance.EquSlotStarFaild += PlayFailEffect;
        ItemManager.Instance.EquSlotStarSucceed += PlayStarSucceed;
    }

    void OnSlotUnload()
    {
        //卸下装备强化的宝石
        if (SlotItem.Value == 0)
            return;
        // The id is passed to UnloadGen before the slot is cleared. Setting 0 only hides the icon
        // and does not subtract from StarFate here.
        ItemManager.Instance.UnloadGen(SlotItem.Value);
        SlotItem.Value = 0;
    }

    void OnDestroy()
    {
        //释放所有监听对象
        DisposeSubscribe();
        EquipSlotBtn.onClick.RemoveAllListeners();
        ItemManager.Instance.EquSlotStarFaild -= PlayFailEffect;
        ItemManager.Instance.EquSlotStarSucceed -= PlayStarSucceed;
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

    //清理特效
    public void InitEffect()
    {
        SFXPlay.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_5");
        SFXPlay.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_6");
    }
    public void Initinfo(int _SlotItemID)
    {
        if(_SlotItemID == 0)
        {
            imgItemIcon.gameObject.SetActive(false);
        }
        else
        {
            var _iteminfo = RefUniformItem.GetRefdata(_SlotItemID);
            RefIcon.SetSprite(imgItemIcon, _iteminfo.Icon);
            imgItemIcon.gameObject.SetActive(true);
            imgItemIcon.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 0);
            AnimEffect();
            var refUpgrade = RefEquipUpgrade.GetRefData(ItemManager.Instance.NextStar, ItemManager.Instance.NextPphase);
            // SuccessRate is indexed by the item id minus 16, so item 16 reads entry 0 and item 17
            // reads entry 1.
            ItemManager.Instance.StarFate.Value += refUpgrade.SuccessRate[_SlotItemID - 16];
        }         
    }

    private void AnimEffect()
    {
        iTween.ScaleTo(imgItemIcon.gameObject, Vector3.one * 0.8f, 0.2f);
    }
    private void PlayFailEffect()
    {
        if(SlotItem.Value != 0)
            SFXPlay.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_5");
    }
    private void PlayStarSucceed()
    {
        if (SlotItem.Value != 0)
            SFXPlay.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_6");
    }
}
