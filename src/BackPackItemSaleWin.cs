/*
 * Drives a quick-sell window for one backpack item, taken from RecycleBiz.saleItemStack when the
 * window opens. OnInitGUI caches the controls once. OnPreOpen wires the buttons and slider, then
 * RefreshWindow fills in icon, name, unit price and a sell count of 1. The plus and minus buttons
 * and the slider all edit curNum. The slider's change event keeps the count text and the total
 * price in step. Selling sends the count to IRecycleModel, and the success callback closes the
 * window.
 */
using UnityEngine;

public class BackPackItemSaleWin : UIBaseWindow, IEscapeClickHandler
{
    //物品快速出售窗口 界面挂点
    UnityEngine.UI.Image imgIconBg;
    UnityEngine.UI.Image imgIcon;
    UnityEngine.UI.Image imgQualityFrame;
    UnityEngine.UI.Text txtName;
    UnityEngine.UI.Text txtCount;
    UnityEngine.UI.Button btnSell;
    UnityEngine.UI.Text txtOnePrice;
    UnityEngine.UI.Text txtTotalPrice;
    UnityEngine.UI.Slider sldNum;
    UnityEngine.UI.Text txtMaxNum;
    UnityEngine.UI.Text txtCurNum;
    UnityEngine.UI.Button btnAdd;
    UnityEngine.UI.Button btnReduce;

    /// <summary>
    /// Quantity chosen for sale, kept between 1 and maxNum by the add, reduce and slider handlers.
    /// </summary>
    int curNum;
    /// <summary>
    /// Upper bound for curNum: the whole stack count, read in RefreshWindow.
    /// </summary>
    int maxNum;
    int onePriceNum;

    ItemStack itemStack;

    /// <summary>
    /// Finds the controls by their paths under the window root, so renaming a child in the prefab
    /// breaks the lookup.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        imgIconBg = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Icon");
        imgQualityFrame = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Frame");
        txtName = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_ItemInfo/Go_Name/Txt_Name");
        txtCount = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_ItemInfo/Go_Num/Txt_CountConent");
        txtOnePrice = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_SalePrice/Go_Sale/Txt_Num");
        txtTotalPrice = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_SalePrice/Go_Total/Txt_Num");
        btnSell = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_BackPackItemSale/Btn_Sale");
        sldNum = UGUITool.GetChildControl<UnityEngine.UI.Slider>(gameObject, "Go_BackPackItemSale/Go_SaleNum/Go_Num/Pgb_Num");
        btnAdd = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Add");
        btnReduce = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Minus");
        txtMaxNum = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        txtCurNum = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_BackPackItemSale/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        // Listeners are added on every open and removed in OnPreClose, so reopening does not
        // register them twice.
        btnSell.onClick.AddListener(OnBtnSellClick);
        btnAdd.onClick.AddListener(OnAddClick);
        btnReduce.onClick.AddListener(OnReduceClick);
        sldNum.onValueChanged.AddListener(OnSldValueChange);

        // Runs after the listeners exist, so setting the slider here already raises
        // OnSldValueChange.
        RefreshWindow();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnSell.onClick.RemoveAllListeners();
        sldNum.onValueChanged.RemoveAllListeners();
    }

    void RefreshWindow()
    {
        //从RecycleBiz获得物品数据
        itemStack = RecycleBiz.saleItemStack;
        // With no stack to sell, the window keeps the controls and values from the last time it
        // opened.
        if (itemStack == null)
            return;

        RefUniformItem refuniform = itemStack.Item.UniformRefdata;
        // The sell button is shown only when the item's Putable flag is set.
        btnSell.gameObject.SetActive(refuniform.Putable);

        onePriceNum = refuniform.Price;
        curNum = 1;
        // 最大出售数量就是拥有的数量
        maxNum = itemStack.Count.Value;

        txtOnePrice.text = onePriceNum.ToString();
        txtTotalPrice.text = (onePriceNum * curNum).ToString();
        txtMaxNum.text = maxNum.ToString();
        RefreshCurSelectNum();

        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", refuniform.Quality));
        RefIcon.SetSprite(imgIcon, refuniform.Icon);
        // Only the Normal and Shard frame types set a frame sprite; for any other type, the frame
        // image keeps its previous sprite.
        switch (refuniform.FrameType)
        {
            case (int)ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refuniform.Quality));
                break;
            case (int)ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refuniform.Quality));
                break;
        }
        txtName.color = Constant.QualityColor[refuniform.Quality];
        txtName.text = RefLanguage.GetLanguage(refuniform.Name).Content;
        txtCount.text = itemStack.Count.ToString();
    }

    //出售
    void OnBtnSellClick()
    {
        IRecycleModel recyclemodel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        bool isEquip = itemStack.Item.UniformRefdata.ItemType == ItemType.Equip;
        // Equipment is identified by its instance id, other items by their reference ItemID; both
        // id and count are narrowed to ushort for the request.
        int itemID = isEquip ? (itemStack as HeroEquip).InstanceId : itemStack.Item.UniformRefdata.ItemID;
        recyclemodel.SendSellItem((ushort)itemID, (ushort)curNum, isEquip, this.ResolveSuccessHandler);
    }

    void ResolveSuccessHandler(NetClient.OtherItem2 item)
    {
        // Shows the quantity from the server reply as a message in the middle of the 2D UI root.
        GameMessage.NotifyMessage(item._quantity.ToString(), SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.position, NotifyPosType.MIDDLE, SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera);
        Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemSaleWin");
    }

    //加
    void OnAddClick()
    {
        curNum++;
        curNum = Mathf.Min(curNum, maxNum);
        // The total price is not set here; setting the slider value raises OnSldValueChange, which
        // updates it.
        RefreshCurSelectNum();
    }
    //减
    void OnReduceClick()
    {
        curNum--;
        curNum = Mathf.Max(1, curNum);
        RefreshCurSelectNum();
    }

    void RefreshCurSelectNum()
    {
        txtCurNum.text = curNum.ToString();
        // Maps the count to the 0..1 slider range, e.g. 2 of 8 gives 0.25.
        sldNum.value = (float)curNum / maxNum;
    }

    void OnSldValueChange(float _value)
    {
        // The 0.01 offsets float error before truncation, e.g. 3/7 times 7 giving 2.9999 still
        // yields 3. Example: maxNum 5 and value 0.1 give 0.51, then 0.
        curNum = (int)(sldNum.value * maxNum + 0.01);
        // A result below 1 is raised to 1 and the slider is snapped back to 1/maxNum. That raises
        // this handler again, and on that pass the else branch updates the total.
        if (curNum < 1)
        {
            curNum = Mathf.Max(curNum, 1);
            RefreshCurSelectNum();
        }
        else
        {
            curNum = Mathf.Max(curNum, 1);
            txtCurNum.text = curNum.ToString();
            txtTotalPrice.text = (curNum * onePriceNum).ToString();
        }
    }

    #region 实现接口
    public bool OnEscapeClick()
    {
        // Returns true to report the escape press as handled, and only while the window is open.
        if(windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    #endregion
}
