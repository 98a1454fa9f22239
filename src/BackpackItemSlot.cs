/*
 * One backpack cell that shows an item stack's icon, background, quality frame and count, and
 * marks itself when its stack is the selected one. SetItem redraws the cell and applies the
 * current selection. A click writes the selection to BackpackManager, and every live slot listens
 * to its ItemSelectedEvent. The selected slot also opens the matching tooltip window. Count
 * changes arrive through a UniRx subscription that is replaced whenever the stack changes and
 * disposed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class BackpackItemSlot : MonoBehaviour, IPointerClickHandler
{
    ItemStack itemStack { get; set; }

    GameObject selectedTip;
    int itemCount = 0;

    Image imgIconBg;
    Image imgIcon;
    Text txtCount;
    Image imgQualityFrame;

    GameObject goEquipCompoundableTip = null;
    /// <summary>
    /// Holds at most one count subscription, because the list is disposed before each new Add.
    /// </summary>
    List<System.IDisposable> subscribe = new List<System.IDisposable>();
    void Awake()
    {
        selectedTip = transform.Find("Img_SelectedTip").gameObject;
        imgIconBg = GetComponent<Image>();
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Count");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_QualityFrame");
        goEquipCompoundableTip = transform.Find("Adorn_Combine").gameObject;
    }

    public void SetItem(ItemStack _item)
    {
        itemStack = _item;
        OnItemStackChange(itemStack);
        
        ProcessSelected(Singleton<BackpackManager>.Instance.SelectedItemStack);

    }

    /// <summary>
    /// Empty cells ignore clicks, so a click here never sets the selection to null.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (itemStack != null)
            Singleton<BackpackManager>.Instance.SelectedItemStack = itemStack;
    }

    void Start()
    {
        // SetItem applies the current selection directly, so a cell drawn before Start still shows
        // the right selection state.
        Singleton<BackpackManager>.Instance.ItemSelectedEvent += ProcessSelected;
    }

    void OnDestroy()
    {
        Singleton<BackpackManager>.Instance.ItemSelectedEvent -= ProcessSelected;
        UGUITool.DisposeSubscribeList(subscribe);
    }

    void ProcessSelected(ItemStack _itemStack)
    {
        // Compares by reference, so a different stack object for the same item counts as
        // unselected.
        if (itemStack == null || _itemStack != itemStack)
        {
            selectedTip.SetActive(false);
            return;
        }
        selectedTip.SetActive(true);

        // Equipment and other items use separate tooltip windows. Each is opened only when the
        // ItemManager call returns true, and the other is closed first so only one tooltip shows.
        switch (itemStack.Item.UniformRefdata.ItemType)
        {
            case ItemType.Equip:
                if(Singleton<ItemManager>.Instance.DoShowAnEquip(itemStack as HeroEquip))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("BackpackEquipToolTipWin");
                }
                break;
            default:
                if (Singleton<ItemManager>.Instance.DoShowAnConmmonItem(itemStack))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("CommonItemToolTipWin");
                }
                break;
        }
    }

    void OnItemStackChange(ItemStack _itemStack)
    {
        if (_itemStack == null)
        {
            imgIcon.gameObject.SetActive(false);
            txtCount.gameObject.SetActive(false);
            goEquipCompoundableTip.SetActive(false);
            UGUITool.DisposeSubscribeList(subscribe);
            // Index 0 of the background and frame key sets gives the empty-cell look.
            RefIcon.SetSprite(imgIconBg, Constant.itemBgKeySet[0]);
            RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[0]);
        }
        else
        {
            RefUniformItem uniformRefData = _itemStack.Item.UniformRefdata;
            txtCount.gameObject.SetActive(true);
            imgIcon.gameObject.SetActive(true);
            RefIcon.SetSprite(imgIcon, uniformRefData.Icon);
            // Quality indexes the key sets directly, so it must lie within their bounds.
            RefIcon.SetSprite(imgIconBg, Constant.itemBgKeySet[uniformRefData.Quality]);
            switch ((ItemFrameType)uniformRefData.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[uniformRefData.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, Constant.itemShardFrameKeySet[uniformRefData.Quality]);
                    break;
                // Other frame types keep whatever frame sprite the cell already had.
                default:
                    break;
            }

            UGUITool.DisposeSubscribeList(subscribe);
            subscribe.Add(_itemStack.Count.Subscribe(x => { OnItemNumChange(x); }));
        }
    }

    void OnItemNumChange(int _num)
    {

        // Counts of 0 or 1 show no number: 5 shows "5", 1 shows blank.
        txtCount.text = _num <= 1 ? string.Empty : _num.ToString();  
        bool enoughToCombine = false;
        // Only equipment shards get the combine badge. It shows once the held count reaches the
        // shard count required, for example 30 of 30.
        if(itemStack.Item.UniformRefdata.ItemType == ItemType.EquipShard)
        {
            enoughToCombine = ( itemStack.Count.Value >= RefEquipShard.GetRefdata(itemStack.Item.UniformRefdata.ItemID).ShardCount );
        }
        goEquipCompoundableTip.SetActive(enoughToCombine);
    }
}
