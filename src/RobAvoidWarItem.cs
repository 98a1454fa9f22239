/*
 * One avoid-war card in a list. Init fills its slot and texts from a RobAvoidWarModel, and the use
 * button asks the RobBiz to use one card.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 免战牌的一项：名字、免战时长、价格、持有数量，点击使用
/// </summary>
public class RobAvoidWarItem : MonoBehaviour
{
    private RobBiz winBiz;
    private RobAvoidWarModel model;

    private ItemSlotCtrl itemSlot;
    private Text txtName;
    private Text txtHour;
    private Text txtPrice;
    private Text txtNum;
    private Button btnUse;

    private void Awake()
    {
        itemSlot = GetComponentInChildren<ItemSlotCtrl>();
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtHour = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
        txtPrice = UGUITool.GetChildControl<Text>(gameObject, "Go_Price/Txt_Num");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Own/Txt_Num");
        btnUse = UGUITool.GetChildControl<Button>(gameObject, "Btn_Use");
        // The listener is added once in Awake and removed in OnDestroy, so it lasts for the
        // object's whole life.
        btnUse.onClick.AddListener(OnBtnUseClick);
    }

    public void Init(RobAvoidWarModel _model, RobBiz _winBiz)
    {
        model = _model;
        winBiz = _winBiz;
        // The item slot is optional; without one, only the texts are filled.
        if (itemSlot != null)
        {
            itemSlot.Init(model.GetItemId, model.GetNum);
        }
        // The name is wrapped in the colour tag for its quality and closed with </color>.
        txtName.text = Constant.ColorString[model.GetQuality] + model.GetName + "</color>";
        txtHour.text = model.GetHour.ToString();
        txtPrice.text = model.GetPrice.ToString();
        txtNum.text = model.GetNum.ToString();
    }

    /// <summary>
    /// 使用一个免战牌，没有的由服务器按价格扣钻石
    /// </summary>
    private void OnBtnUseClick()
    {
        // Always asks to use exactly one card of this type.
        winBiz.GetAvoidWarReq(model.GetItemId, 1);
    }

    private void OnDestroy()
    {
        btnUse.onClick.RemoveAllListeners();
    }
}
