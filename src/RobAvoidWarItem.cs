using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 免战牌的一档：名称、时长、持有数量和价格，点击使用（没有时按价格购买）
/// </summary>
public class RobAvoidWarItem : MonoBehaviour
{
    private RobAvoidWarModel model;
    private RobBiz winBiz;
    private Text txtName;
    private Text txtHour;
    private Text txtNum;
    private Text txtPrice;
    private Button btnUse;

    void Awake()
    {
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtHour = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        txtPrice = UGUITool.GetChildControl<Text>(gameObject, "Btn_Use/Txt_Price");
        btnUse = UGUITool.GetChildControl<Button>(gameObject, "Btn_Use");
        btnUse.onClick.AddListener(OnBtnUseClick);
    }

    void OnDestroy()
    {
        btnUse.onClick.RemoveAllListeners();
    }

    public void Init(RobAvoidWarModel _model, RobBiz _winBiz)
    {
        model = _model;
        winBiz = _winBiz;
        txtName.text = model.GetName;
        txtHour.text = model.GetHour.ToString();
        txtNum.text = model.GetNum.ToString();
        txtPrice.text = model.GetPrice.ToString();
    }

    private void OnBtnUseClick()
    {
        // 没有免战牌时按钻石价格购买
        if (model.GetNum <= 0 && Singleton<CurrencyMgr>.Instance.DiamondCount.Value < model.GetPrice)
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
            return;
        }
        winBiz.GetAvoidWarReq(model.GetItemId, 1);
    }
}
