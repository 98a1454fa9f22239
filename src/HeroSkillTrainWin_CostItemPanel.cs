/*
 * Shows one upgrade cost: an item icon and the required amount, tinted by whether the player holds
 * enough. It keeps that tint current by watching gold, diamond or item stack changes, and opens
 * the item acquiring window when clicked. BindController must run before SetCost, which starts the
 * watching, and Dispose stops all of it.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public partial class HeroSkillTrainWin : UIBaseWindow
{
    public class CostItemPanel
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtNum;
        private Button btnSource;

        private int costId;
        private int requireNum;
        /// <summary>
        /// Holds the gold and diamond subscriptions so that Dispose can release them together.
        /// </summary>
        private List<IDisposable> subscribe = new List<IDisposable>();

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(this.parent, "Img_Icon");
            txtNum = UGUITool.GetChildControl<Text>(this.parent, "Txt_Num");
            btnSource = this.parent.GetComponent<Button>();
        }

        public void SetActive(bool _active)
        {
            this.parent.SetActive(_active);
        }

        public void SetCost(int _itemId, int _requireNum)
        {
            this.costId = _itemId;
            this.requireNum = _requireNum;
            var data = RefUniformItem.GetRefdata(this.costId);
            // Gold and diamond are watched through the currency manager's streams. Every other
            // item type is drawn at once and then watched through the item stack event.
            switch (data.ItemType)
            {
                case ItemType.Gold:
                    subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x)=>OnGoldCountChange(x)));
                    break;
                case ItemType.Diamond:
                    subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x)=>OnDiamondCountChange(x)));
                    break;
                default:
                    this.RefreshCost();
                    // Removing the handler before adding it keeps a single handler even when
                    // SetCost runs again for a later level.
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent -= this.OnItemCountChange;
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent += this.OnItemCountChange;
                    break;
            }
            this.btnSource.onClick.AddListener(this.BtnSource_OnClick);
        }

        public void Dispose()
        {
            this.btnSource.onClick.RemoveAllListeners();
            UGUITool.DisposeSubscribeList(subscribe);
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= this.OnItemCountChange;
        }

        private void OnItemCountChange(ItemStack _itemStack)
        {
            // Stack changes for other items are ignored.
            if (_itemStack.Item.UniformRefdata.ItemID == this.costId)
            {
                this.RefreshCost();
            }
        }

        private void OnGoldCountChange(int _count)
        {
            this.RefreshCost();
        }

        private void OnDiamondCountChange(int _count)
        {
            this.RefreshCost();
        }

        private void RefreshCost()
        {
            // The owned count comes from the item manager for every item type, gold and diamond
            // included.
            var currentCostQuantity = Singleton<ItemManager>.Instance.GetItemNum(this.costId);

            var data = RefUniformItem.GetRefdata(this.costId);
            RefIcon.SetSprite(this.imgIcon, data.Icon);
            this.txtNum.text = this.requireNum.ToString();
            // The text is white when the owned count meets the requirement and red otherwise. For
            // example, owning 30 against a requirement of 50 shows 50 in red.
            this.txtNum.color = currentCostQuantity >= this.requireNum ? Constant.CatColorWhite : Constant.CatColorRed;
        }

        private void BtnSource_OnClick()
        {
            // The item id is placed in the static field before the window opens.
            ItemAcquiringWayWin.ItemId = this.costId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
        }
    }
}
