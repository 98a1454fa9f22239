/*
 * Shows a use-item window whose data and count rules live in an ItemUseBiz, taken from windowBiz
 * in AddSubscribe. AddSubscribe runs InitWinInfo, which reads biz to fill in icon, name,
 * description, owned count and selected count. OnAfterOpen then wires the buttons and slider. Each
 * control handler passes a new selected count to biz.ChangeSelectedItem. It then shows
 * biz.selectedNum rather than the requested value. The slider range covers the smaller of the
 * owned count and biz.MaxUseNumOnce. After a successful use, the callback refreshes the counts and
 * closes the window once none remain.
 */
using UnityEngine;

public class BackPackItemUseWin : UIBaseWindow, IEscapeClickHandler
{
    #region 界面挂点
    UnityEngine.UI.Image imgIconBg;
    UnityEngine.UI.Image imgIcon;
    UnityEngine.UI.Image imgIconFrame;
    UnityEngine.UI.Text txtOwnNum;
    UnityEngine.UI.Text txtName;
    UnityEngine.UI.Text txtDescription;
    UnityEngine.UI.Text txtSelectedNum;
    UnityEngine.UI.Button btnAdd;
    UnityEngine.UI.Button btnReduce;
    UnityEngine.UI.Button btnUse;
    UnityEngine.UI.Slider sldSelectedNum;
    #endregion
	
    /// <summary>
    /// Set in AddSubscribe; every handler and InitWinInfo read through it, so it must be assigned
    /// before they run.
    /// </summary>
    ItemUseBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        imgIconBg = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Icon");
        imgIconFrame = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Frame");
        txtOwnNum = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_Content/Go_ItemInfo/Go_Num/Txt_CountConent");
        txtName = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_Content/Go_ItemInfo/Go_Name/Txt_Name");
        txtDescription = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_Content/Go_ItemDescription/Txt_Content");
        txtSelectedNum = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Go_Content/Go_Num/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        btnAdd  = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_Content/Go_Num/Go_Num/Btn_Add");
        btnReduce = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_Content/Go_Num/Go_Num/Btn_Minus");
        btnUse = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_Content/Btn_Use");
        sldSelectedNum = UGUITool.GetChildControl<UnityEngine.UI.Slider>(gameObject, "Go_Content/Go_Num/Go_Num/Pgb_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitWinInfo must come after this cast because it dereferences biz.
        biz = windowBiz as ItemUseBiz;
        InitWinInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAdd.onClick.AddListener(BtnAdd_OnClick);
        btnReduce.onClick.AddListener(BtnReduce_OnClick);
        btnUse.onClick.AddListener(BtnUse_OnClick);
        sldSelectedNum.onValueChanged.AddListener(SldNum_OnValueChange);
    }

    protected override void OnPreClose()
    {
        // Pairs with OnAfterOpen, which adds these listeners again on each open.
        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnUse.onClick.RemoveAllListeners();
        sldSelectedNum.onValueChanged.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region 实现IEscapeClickHandler接口
    public bool OnEscapeClick()
    {
        if(windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemUseWin");
            return true;
        }
        return false;
    }
    #endregion

    #region 事件

    // 数值Slider滑动
    private void SldNum_OnValueChange(float _value)
    {
        // 获取当前选中的物品数量
        int selected = Mathf.RoundToInt(_value * (Mathf.Min(biz.ownNum, biz.MaxUseNumOnce)));

        biz.ChangeSelectedItem(selected);

        // Shows the count biz actually stored, which may differ from the requested one.
        txtSelectedNum.text = biz.selectedNum.ToString();
    }

    // 数值加按钮点击
    private void BtnAdd_OnClick()
    {
        biz.ChangeSelectedItem(biz.selectedNum + 1);
        // Setting the slider here raises SldNum_OnValueChange, which recomputes the selection from
        // the new slider value.
        sldSelectedNum.value = (float)biz.selectedNum / Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
        txtSelectedNum.text = biz.selectedNum.ToString();
    }

    // 数值减按钮点击
    private void BtnReduce_OnClick()
    {
        biz.ChangeSelectedItem(biz.selectedNum - 1);
        sldSelectedNum.value = (float)biz.selectedNum / Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
        txtSelectedNum.text = biz.selectedNum.ToString();
    }

    // 使用点击事件
    private void BtnUse_OnClick()
    {
        int id = biz.itemId;
        RefUniformItem refuniform = RefUniformItem.GetRefdata(id);
        // Gift bags are refused while ItemManager reports the backpack over its stack limit, since
        // opening one adds items.
        if (refuniform.ItemType == ItemType.GiftBag
            && Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200);
            return;
        }
        int count = biz.selectedNum;
        int errorCode;
        // On failure, errorCode 1 means nothing was selected and 2 means the count is above the
        // maximum, per the log texts; other codes are ignored.
        if (!biz.ItemUse(id, count, ItemUseCallBack, out errorCode))
        {
            switch (errorCode)
            {
                case 1:
                    Debug.Log("没有选择任何数量的物品!");
                    break;
                case 2:
                    Debug.Log("物品数量超过最大值!");
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    // 物品使用之后回调
    void ItemUseCallBack(bool _ok)
    {
        // A failed use changes nothing on screen.
        if (_ok)
        {
            txtOwnNum.text = biz.ownNum.ToString();
            txtSelectedNum.text = biz.selectedNum.ToString();
            // With some items left, the slider is repositioned within the new range; with none
            // left, it is zeroed and the window closes.
            if (biz.ownNum > 0)
                sldSelectedNum.value = (float)biz.selectedNum / Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
            else
            {
                sldSelectedNum.value = 0f;
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            }
        }
    }

    //初始化界面信息
    private void InitWinInfo()
    {
        // 物品数据 id,数量
        RefUniformItem refuniform = RefUniformItem.GetRefdata(biz.itemId);
        RefIcon.SetSprite(imgIconBg, StringUtil.StringBuild("equipQualityBG_", refuniform.Quality));
        RefIcon.SetSprite(imgIcon, refuniform.Icon);
        // Frame sprites exist only for Normal and Shard types; any other type leaves the frame
        // image unchanged.
        switch (refuniform.FrameType)
        {
            case (int)ItemFrameType.Normal:
                RefIcon.SetSprite(imgIconFrame, StringUtil.StringBuild("equipQualityFrame_", refuniform.Quality));
                break;
            case (int)ItemFrameType.Shard:
                RefIcon.SetSprite(imgIconFrame, StringUtil.StringBuild("shardQualityFrame_", refuniform.Quality));
                break;
        }
        txtName.color = Constant.QualityColor[refuniform.Quality];
        txtName.text = GameMessage.GetLang(refuniform.Name);
        txtOwnNum.text = biz.ownNum.ToString();
        txtDescription.text = GameMessage.GetLang(refuniform.Description);
        // 显示当前选中的数量
        txtSelectedNum.text = biz.selectedNum.ToString();
        // Places the slider for the initial selection, e.g. 1 selected of min(5, 10) gives 0.2.
        sldSelectedNum.value = (float)biz.selectedNum / Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
        
    }
}
