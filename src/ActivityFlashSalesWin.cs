/*
 * Shows a limited-time sale offer for the item in the static goodId, which is set before the
 * window opens, and hands payment to a Lua controller. On each open, GetData asks the Lua side for
 * the offer's item data. SetData is the entry point that stores the item id and count lists, and
 * SetUiInfo draws from whatever lists are held at that moment. A countdown on the time label calls
 * OnActivityOver when it ends, which closes the window and blocks further purchases. The static
 * isPurchased flag makes the buy button do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 活动-限时限购
/// </summary>
public class ActivityFlashSalesWin : UIBaseWindow, IEscapeClickHandler
{
    #region Controller
    private Button Btn_Close;
    private Button Btn_Recharge;

    private Text Txt_Time;//倒计时
    private Text Txt_Recharge;
    private Text Txt_Title;
    private Image Img_Character;
    /// <summary>
    /// Four fixed reward slots. SetUiInfo fills as many as there are item ids and hides the rest.
    /// </summary>
    private GameObject[] Go_ItemArray = new GameObject[4];
    /// <summary>
    /// Static, so a caller sets the offer id before opening and every instance reads the same
    /// value.
    /// </summary>
    public static int goodId;
    public static bool isPurchased = false;
    #endregion
    /// <summary>
    /// Set when the countdown ends. It is reset to false on each open.
    /// </summary>
    private bool isActivityOver = false;
    #region 数据

    /// <summary>
    /// Filled by SetData. SetUiInfo indexes both lists with the same index, so they are expected to
    /// have matching lengths.
    /// </summary>
    public List<int> ItemIdList = new List<int>();
    public List<int> ItemNumList = new List<int>();

    #endregion

    #region  extern

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityFlashSales/Btn_Close");
        Btn_Recharge = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Btn_Recharge");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Go_Des/Go_Time/Txt_Time");
        Txt_Title = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Txt_Title");
        for (int i = 0; i < Go_ItemArray.Length; i++)
        {
            // Slot objects are named from Go_Item1 to Go_Item4, so array index i maps to
            // Go_Item(i+1).
            Go_ItemArray[i] = transform.Find(string.Format("Go_ActivityFlashSales/Go_FirstCharge/Go_Recharge/Go_ItemList/Go_Item{0}", i + 1)).gameObject;
        }
        Txt_Recharge = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Btn_Recharge/Text");
        Img_Character = UGUITool.GetChildControl<Image>(gameObject, "Go_ActivityFlashSales/Go_Portrait/Img_Character");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The Lua data request comes before drawing, because SetUiInfo reads ItemIdList and
        // ItemNumList.
        GetData(goodId);
        SetUiInfo();
        isActivityOver = false;
        // The countdown component is added only if it is missing, so reopening reuses it. It is
        // given the discount countdown time from CharacterMgr and OnActivityOver as its end
        // callback.
        UGUITool.AddMissingComponent<LuaTextCountDownComponent>(Txt_Time.gameObject).Init(Singleton<CharacterMgr>.Instance.TriggeredDiscountCountdownTime,OnActivityOver);
    }

    protected override void AddSubscribe()
    {

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Recharge.onClick.AddListener(Btn_Recharge_OnClick);
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
                Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
                return true;
        }
        return false;
    }
    protected override void OnPreClose()
    {
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Recharge.onClick.RemoveAllListeners();
        // Closes any item tooltip left open from a press on a reward slot, so it does not outlive
        // the window.
        GameMessage.ClosePressTips();
        base.OnPreClose();
    }
    #endregion

    #region performence


    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
    }

    private void Btn_Recharge_OnClick()
    {
        // Once the offer is marked purchased, the button does nothing and shows no message.
        if (isPurchased)
            return;

        if (isActivityOver)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            return;
        }
        // Payment is handled by a Lua controller and receives only the offer id.
        LuaFramework.Util.CallMethod("ActivityTimelimitedRechargeController", "LocalLimitedSaleProcessPlatformPay", goodId);
    }

    private void OnActivityOver()
    {
        isActivityOver = true;
        // Closes first, then shows the "activity ended" tip, so the message appears after the
        // window is gone.
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
        GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
    }

    private void SetUiInfo()
    {
        // For the price label, the platform store's price string takes priority. The configured
        // PriceShow is only the fallback. If neither exists, the label keeps its previous text.
        var priceData = Singleton<ThirdPlatformManager>.Instance.GetPurchasedItemData(goodId);
        RefActivityLocalRecharge refRecharge = RefActivityLocalRecharge.GetRefData(goodId);
        if (priceData != null)
        {
            Txt_Recharge.text = priceData.price;
        }
        else if (refRecharge != null)
        {
            Txt_Recharge.text = refRecharge.PriceShow.ToString();
        }

        if (refRecharge != null)
        {
            Txt_Title.text = GameMessage.GetLang(refRecharge.GiftName);
        }
        if (refRecharge != null)
            RefIcon.SetSprite(Img_Character,refRecharge.HeroShow);
        for (int j = 0; j < Go_ItemArray.Length; j++)
        {
            if (j < ItemIdList.Count)
            {
                Go_ItemArray[j].SetActive(true);
                Image _itemBgImg = UGUITool.GetChildControl<Image>(Go_ItemArray[j], "Img_Bg");
                Image _itemIconImg = UGUITool.GetChildControl<Image>(Go_ItemArray[j], "Img_Icon");
                Image _itemFrameImg = UGUITool.GetChildControl<Image>(Go_ItemArray[j], "Img_Frame");
                Text _itemNumText = UGUITool.GetChildControl<Text>(Go_ItemArray[j], "Txt_Num");
                Image _starLevel = UGUITool.GetChildControl<Image>(Go_ItemArray[j], "Img_StarLevel");
                // A count of 1 shows no number, so only stacks, for example ×5, are labelled.
                if (ItemNumList[j] == 1)
                {
                    _itemNumText.text = string.Empty;
                }
                else
                {
                    _itemNumText.text = ItemNumList[j].ToString();
                }

                // The id is copied into a local declared inside the loop, so each slot's press
                // handler opens the tooltip for its own item.
                int id = ItemIdList[j];
                ImageAction imageAction = UGUITool.AddMissingComponent<ImageAction>(_itemFrameImg.gameObject);
                // Holding the frame opens that item's tooltip, and releasing closes it.
                imageAction.SetPressEvent(0f,
                    delegate
                    {
                        GameMessage.OpenPressTips(id);
                    },
                    delegate
                    {
                        GameMessage.ClosePressTips();

                    });



                RefUniformItem itemRef = RefUniformItem.GetRefdata(ItemIdList[j]);
                // The frame, background and icon are set only when the item lookup returns a
                // nonzero id. Otherwise the slot stays active with its old sprites.
                if (itemRef.ItemID != 0)
                {
                    if (itemRef.FrameType == (int)ItemFrameType.Normal)
                    {
                        // The frame sprite name is built from the quality. Normal frames use the
                        // equipment frame set and any other frame type uses the shard set, for
                        // example shardQualityFrame_3.
                        RefIcon.SetSprite(_itemFrameImg, string.Format("equipQualityFrame_{0}", itemRef.Quality));
                    }
                    else
                    {
                        RefIcon.SetSprite(_itemFrameImg, string.Format("shardQualityFrame_{0}", itemRef.Quality));
                    }
                    RefIcon.SetSprite(_itemBgImg, string.Format("equipQualityBG_{0}", itemRef.Quality));
                    RefIcon.SetSprite(_itemIconImg, itemRef.Icon);
                    if (itemRef.ItemType == ItemType.Card)
                    {
                        RefCard refData = RefCard.GetRefData(itemRef.ItemID);
                        if (refData.ItemID != 0)
                        {
                            // The star sprite comes from StarLv divided by 10. For example, StarLv
                            // 30 gives HeroStarLevel03.
                            RefIcon.SetSprite(_starLevel, "HeroStarLevel0" + (refData.StarLv / 10));
                        }
                        _starLevel.gameObject.SetActive(true);
                    }
                    else
                    {
                        _starLevel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                Go_ItemArray[j].SetActive(false);
            }
        }
    }
    #endregion

    #region Lua调用方法
    public void GetData(int _id)
    {
        LuaFramework.Util.CallMethod("ActivityTimelimitedRechargeController", "GetLocalLimitedSaleData", _id);
    }

    /// <summary>
    /// Stores the given lists themselves rather than copies. The UI is only redrawn from them on
    /// the next SetUiInfo call.
    /// </summary>
    public void SetData(List<int> _ItemIdList, List<int> _ItemNumList)
    {
        ItemIdList = _ItemIdList;
        ItemNumList = _ItemNumList;
    }
    #endregion
}
