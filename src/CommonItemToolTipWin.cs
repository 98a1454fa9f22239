/*
 * Shows a tooltip for the item stack held in ItemManager.CurCommonItem and keeps it in step with
 * that stack. OnInitGUI finds the child controls once. AddSubscribe wires two streams: one redraws
 * icon, name and description when the current stack changes, and one follows that stack's Count.
 * Both handlers call SwitchButton, which uses the item's reference data to decide which of the
 * sell, use, acquire and compound buttons appear, and rebinds their click handlers. The click
 * handlers read CurCommonItem.Value, hand the stack or its ItemID to the next window and open that
 * window by name, while a count of zero closes the tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CommonItemToolTipWin : UIBaseWindow
{
    #region 模块变量

    private GameObject goConnent;
    private Image imgIconBg;
    private Image imgIcon;
    private Image imgQualityFrame;
    private Text txtName;
    private Text txtCount;
    private Text txtDescription;
    private Button btnSell;
    private Button btnUse;
    private Button btnAcquire;//获取途径
    private Button btnCompound;
    private GameObject goSellPrice;
    private Text txtSellPrice;

    /// <summary>
    /// Last non-null stack received. SwitchButton reads its reference data and Count, so it must be
    /// assigned before any count-driven redraw.
    /// </summary>
    private ItemStack itemStack;

    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goConnent = transform.Find("Go_Conent").gameObject;
        imgIconBg = goConnent.GetChildControl<Image>("Img_IconFrame");
        imgIcon = goConnent.GetChildControl<Image>("Img_IconFrame/Img_Icon");
        imgQualityFrame = goConnent.GetChildControl<Image>("Img_IconFrame/Img_QualityFrame");
        txtName = goConnent.GetChildControl<Text>("Txt_NameConent");
        txtCount = goConnent.GetChildControl<Text>("Go_Count/Txt_CountConent");
        txtDescription = goConnent.GetChildControl<Text>("Txt_DescripitionConent");
        btnSell = goConnent.GetChildControl<Button>("Go_SellAndUse/Btn_Sell");
        btnUse = goConnent.GetChildControl<Button>("Go_SellAndUse/Btn_Use");
        btnAcquire = goConnent.GetChildControl<Button>("Go_SellAndUse/Btn_Acquire");
        btnCompound = goConnent.GetChildControl<Button>("Go_SellAndUse/Btn_Compound");
        goSellPrice = goConnent.GetChildControl<Transform>("Go_Saleprice").gameObject;
        txtSellPrice = goConnent.GetChildControl<Text>("Go_Saleprice/Go_Price/Txt_Price");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        // Kept ahead of the Count subscription because the count handler calls SwitchButton, which
        // reads the itemStack this handler assigns. A null current item is ignored here, so the
        // last drawn stack stays on screen.
        subscribe.Add(ItemManager.Instance.CurCommonItem.Subscribe(x => OnShowCommonItem(x)));
        // Follows the Count of whichever stack is current; a stack swapped in later is redrawn by
        // the first subscription and its count changes reach this window through this one.
        subscribe.Add(ItemManager.Instance.CurCommonItem.Where(x => x != null).Select(x => x.Count).Switch().Subscribe(x=>OnShowCommonItem(x)));
    }

    private void OnShowCommonItem(int count)
    {
        // A stack that drops to 0 closes the tooltip, found by its class name, instead of showing
        // an empty count.
        if (count == 0)
        {
            UIWindowController.Instance.CloseWindow(GetType().Name);
        }
        else
        {
            txtCount.text = count.ToString();
            // Recomputed on every count change because whether compound or acquire shows depends
            // on Count reaching ShardCount.
            SwitchButton();
        }
    }

    private void OnShowCommonItem(ItemStack _itemStack)
    {
        if (_itemStack == null)
            return;
        itemStack = _itemStack;
        SwitchButton();
        // Quality indexes the background, frame and colour tables in Constant, so it must be a
        // valid key for each of them.
        var uniformData = itemStack.Item.UniformRefdata;
        RefIcon.SetSprite(imgIconBg, Constant.itemBgKeySet[uniformData.Quality]);
        RefIcon.SetSprite(imgIcon, uniformData.Icon);
        // Only the Normal and Shard frame types set the quality frame; any other value leaves
        // whatever sprite the frame last had.
        switch ((ItemFrameType)uniformData.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[uniformData.Quality]);
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, Constant.itemShardFrameKeySet[uniformData.Quality]);
                break;
            default:
                break;
        }
        txtName.text = GameMessage.GetLang(uniformData.Name);
        txtName.color = Constant.QualityColor[uniformData.Quality];
        txtCount.text = _itemStack.Count.ToString();
        txtDescription.text = GameMessage.GetLang(uniformData.Description);
    }

    #endregion

    #region 按钮回调函数

    private void OnBtnSellClick()
    {
        // Selling and compounding pass the stack through static fields on RecycleBiz, so the field
        // is written before the window is opened.
        RecycleBiz.saleItemStack = Singleton<ItemManager>.Instance.CurCommonItem.Value;
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackItemSaleWin", null, null);
    }

    private void OnBtnUseClick()
    {
        // Use passes an ItemUseBiz built from the item's ID as the window argument, rather than
        // through a static field.
        ItemUseBiz _biz = new ItemUseBiz(Singleton<ItemManager>.Instance.CurCommonItem.Value.Item.UniformRefdata.ItemID);
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackItemUseWin", _biz, null);
    }

    private void OnBtnAcquireClick()
    {
        ItemAcquiringWayWin.ItemId = Singleton<ItemManager>.Instance.CurCommonItem.Value.Item.UniformRefdata.ItemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin",null,null);
    }

    private void OnBtnCompoundClick()
    {
        RecycleBiz.compoundItemStack = Singleton<ItemManager>.Instance.CurCommonItem.Value;
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackEquipCompoundWin", null, null);
    }

    #endregion

    #region 私有函数

    private void SwitchButton()
    {
        // Sell and use visibility follow the Putable and Useable flags directly. Listeners are
        // cleared before each AddListener because this runs on every count change and would
        // otherwise stack duplicate handlers.
        var uniformData = itemStack.Item.UniformRefdata;

        //出售
        btnSell.gameObject.SetActive(uniformData.Putable);
        goSellPrice.SetActive(uniformData.Putable);
        if (uniformData.Putable)
        {
            txtSellPrice.text = uniformData.Price.ToString();
            btnSell.onClick.RemoveAllListeners();
            btnSell.onClick.AddListener(OnBtnSellClick);
        }

        //使用
        btnUse.gameObject.SetActive(uniformData.Useable);
        if (uniformData.Useable)
        {
            btnUse.onClick.RemoveAllListeners();
            btnUse.onClick.AddListener(OnBtnUseClick);
        }

        // True for an equipment shard whose held count reaches the amount one compound needs. For
        // example, with ShardCount 10 it is true when 12 are held and false when 7 are held.
        bool isShardAndAcquire = false;
        if (uniformData.ItemType == ItemType.EquipShard)
        {
            isShardAndAcquire = itemStack.Count.Value >= RefEquipShard.GetRefdata(itemStack.Item.UniformRefdata.ItemID).ShardCount;
        }
        // Acquire appears only for items that are neither usable nor ready to compound. A
        // non-usable shard with 7 of 10 shows acquire; with 12 of 10 it shows compound instead; a
        // usable item shows neither.
        if (!uniformData.Useable && !isShardAndAcquire)
        {
            btnAcquire.gameObject.SetActive(true);
            btnCompound.gameObject.SetActive(false);
            btnAcquire.onClick.RemoveAllListeners();
            btnAcquire.onClick.AddListener(OnBtnAcquireClick);
        }
        else//这里最多只有两个按钮需要显示
        {
            btnAcquire.gameObject.SetActive(false);
            if (isShardAndAcquire)
            {
                //显示合成按钮
                btnCompound.gameObject.SetActive(true);

                btnCompound.onClick.RemoveAllListeners();
                btnCompound.onClick.AddListener(OnBtnCompoundClick);
            }
            else
            {
                //不需要显示按钮
                btnCompound.gameObject.SetActive(false);
            }
        }
    }

    #endregion

}
