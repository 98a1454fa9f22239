/*
 * Draws one item cell and handles clicks on it for either the recycle panel or the combine list.
 * With IsInRecycle set, selection lives in RecycleBiz's static list; otherwise it belongs to a
 * CombineBiz and the item must be a HeroEquip. SetData stores the item and pushes it into a
 * reactive property, whose handler redraws background, icon, frame, count and level. Clicks toggle
 * selection, and the select mark is updated from RecycleSelectChange messages that name this exact
 * item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using System.Collections.Generic;
using System;

//represent item in recycle_panel(a line as unit) and
//combine list (a single item as unit)
public class RecycleItemProxy : MonoBehaviour, IPointerClickHandler
{
    public bool IsInRecycle = false;

    private Image imgIconBg;
    private Image imgIcon;
    private Text txtCount;
    private Image imgQualityFrame;
    private GameObject selectGo;
    private Text txtLvl;
    private ReactiveProperty<ItemStack> mItemStack { get; set; }
    private ItemStack item;

    /// <summary>
    /// Needed only when IsInRecycle is false; then SetData and clicks use it and cast the item to
    /// HeroEquip.
    /// </summary>
    private CombineBiz Biz; // 合成界面Biz不为空

    /// <summary>
    /// Holds the subscription to the current stack's count; it is disposed when the stack changes
    /// and on destroy.
    /// </summary>
    List<IDisposable> subscribe = new List<IDisposable>();

    #region init
    void Awake() {
        mItemStack = new ReactiveProperty<ItemStack>();

        imgIconBg = GetComponent<Image>();
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        selectGo = UGUITool.GetChildControl<Transform>(gameObject, "Go_Select").gameObject;

        txtLvl = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipLevel/Txt_Level");

        // AddTo ties this subscription to the GameObject, so it ends when the object is destroyed.
        mItemStack.Subscribe(x => OnItemStackChange(x)).AddTo(gameObject);

        // Paired with the UnregisterMsg in OnDestroy.
        WinMsg.RegisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange); //回收框消息
    }

    public void SetData(ItemStack _item,CombineBiz _biz=null) {
        Biz = _biz;
        item = _item;
        // UniRx skips notifying when the same stack is assigned again, so redrawing happens only
        // when the item changes.
        mItemStack.Value = _item;
        if(IsInRecycle) {
            selectGo.SetActive(RecycleBiz.HasSelect(_item));
        } else {
            // In combine mode the mark comes from the CombineBiz list, and the level text is
            // written again here.
            selectGo.SetActive(Biz.IsInSelect((HeroEquip)_item));
            txtLvl.text= GameMessage.GetLang("LvKey")+((HeroEquip)_item).EnchantLvl.Value;
        }
    }

    void OnDestroy() {
        UGUITool.DisposeSubscribeList(subscribe);
        WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange);
    }
    #endregion

    private void OnItemStackChange(ItemStack _itemStack)
    {
        // A null stack is ignored, leaving the previous drawing and count subscription in place.
        if (_itemStack == null)
            return;

        // The old count subscription is dropped first, so a recycled cell never shows another
        // stack's count.
        UGUITool.DisposeSubscribeList(subscribe);

        RefUniformItem itemRef = _itemStack.Item.UniformRefdata;

        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}",itemRef.Quality));//将道具的品质背景，放在物品背景上展示;
        if (!string.IsNullOrEmpty(itemRef.Icon))
        {
            // 设置物品（装备）的icon
            RefIcon.SetSprite(imgIcon, itemRef.Icon);

            //设置物品相框
            switch ((ItemFrameType)itemRef.FrameType)
            {
                // The frame sprite depends on frame type; any other type leaves the frame as it
                // was.
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", itemRef.Quality));

                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", itemRef.Quality));
                    break;
                default:
                    break;
            }
        }
        subscribe.Add(_itemStack.Count.Subscribe(x =>{
            // Counts of 0 or 1 show no number; 5 shows "5".
            txtCount.text = x <= 1 ? string.Empty : x.ToString();
        }));

        if (_itemStack is HeroEquip) {
            txtLvl.text = GameMessage.GetLang("LvKey") + ((HeroEquip)_itemStack).EnchantLvl.Value;
        } else {
            txtLvl.text = string.Empty;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsInRecycle)//如果是在回收面板点击，向选中列表增加
        {
            //特殊处理碎片的点击
            if (item.Item.UniformRefdata.ItemType == ItemType.CardShard)
            {
                // When another shard is already selected and this one is not, all selected shards
                // are cleared before this one is added below.
                if (RecycleBiz.HasTypeSelect(ItemType.CardShard)
                    && !selectGo.activeSelf)
                {
                    RecycleBiz.RemoveTypeSelect(ItemType.CardShard);
                }
            }

            // The toggle follows the mark's current state, not a lookup in the selection list.
            if (!selectGo.activeSelf)
            {
                RecycleBiz.AddSelect(item);
            }
            else
            {
                RecycleBiz.RemoveSelect(item);
            }
        }
        else//否则则是在合成界面点击，触发合成界面选中逻辑
        {
            // In combine mode this only raises the events; the CombineBiz list changes only if a
            // listener calls SelectAdd or CancelSelect.
            if (selectGo.activeSelf)
                Biz.CancelSetEquipEvent((HeroEquip)item);
            else
                Biz.SelectSetEquipEvent((HeroEquip)item);
        }

    }

    void OnSelectChange(params object[] _objs)
    {
        ItemStack _item = (ItemStack)_objs[0];
        bool isSelect = (bool)_objs[1];
        // Only the cell holding that exact stack reacts to the broadcast.
        if (_item == item)
        {          
            selectGo.SetActive(isSelect);      
        }
    }
}
