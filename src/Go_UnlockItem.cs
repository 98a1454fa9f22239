/*
 * Shows one item needed to unlock a new property as "owned/needed", green when the player has
 * enough and red when not. Tapping the frame while short either opens a resource purchase window
 * (for cost id 2) or closes the unlock window and shows where the item can be obtained.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 解锁新属性道具
/// </summary>
public class Go_UnlockItem : MonoBehaviour
{
    /// <summary>
    /// 背景图片
    /// </summary>
    Image Img_Bg;
    /// <summary>
    /// 图标图片
    /// </summary>
    Image Img_Icon;
    /// <summary>
    /// 边框图片
    /// </summary>
    Image Img_Frame;
    /// <summary>
    /// 文字
    /// </summary>
    Text Txt_Num;
    /// <summary>
    /// 获得途径按钮
    /// </summary>
    Button Img_FrameBtn;

    /// <summary>
    /// 消耗道具ID
    /// </summary>
    private int CostID;
    /// <summary>
    /// 消耗道具数量
    /// </summary>
    private int CostNum;

    void Awake()
    {
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
       // The frame child supplies both the image and the button that handles taps.
       Img_FrameBtn = UGUITool.GetChildControl<Button>(gameObject, "Img_Frame");
       Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
       Img_FrameBtn.onClick.AddListener(OnPromptBtn);
    }

    void OnPromptBtn()
    {
        // Taps do nothing when the player already owns enough.
        if(CostNum > ItemManager.Instance.GetItemNum(CostID))
        {
            if(CostID == 2)
            {
                //走充值流程
                IShopData model2 = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                // The purchase biz is built from the shop data interface and the number 4004, then
                // passed to the window.
                var purchaseBiz = new ItemPurchaseBiz(model2, 4004);           
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);  
            }
            else
            {
                // The unlock window is closed before the acquiring-way window opens.
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsUnlockWin",true);
                ItemAcquiringWayWin.ItemId = CostID;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            }
        }
    }

    public void InitInfo(int _costID, int _costNum)
    {
        RefUniformItem refItem = RefUniformItem.GetRefdata(_costID);
        RefIcon.SetSprite(Img_Icon,refItem.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", refItem.Quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", refItem.Quality));
        // Example: owning 2 of a needed 5 shows "2/5" in red; owning 5 or more turns it green.
        Txt_Num.color = _costNum <= ItemManager.Instance.GetItemNum(refItem.ItemID) ? Color.green : Color.red;
        Txt_Num.text = string.Format("{0}/{1}", ItemManager.Instance.GetItemNum(refItem.ItemID), _costNum);
        // The stored id comes from the config entry's ItemID, not from the argument, and the tap
        // handler uses this stored id.
        CostID = refItem.ItemID;
        CostNum = _costNum;
    }
    
}
