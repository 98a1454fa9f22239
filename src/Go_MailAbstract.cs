/*
 * Shows one row of the mailbox list and keeps it in step with a MailData and a MailBoxBiz.
 * InitInfo subscribes to the biz's current mail to toggle the selected background, and to the
 * mail's read flag for mail without an award or its claimed flag otherwise. It then sets the
 * attachment icon from the first main item, the sender, the title and the send date. A click makes
 * this mail current and either sends a read request for unread award-less mail or opens it through
 * the biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;



public class Go_MailAbstract : MonoBehaviour,IPointerClickHandler
{
    private Text txtItemNum;//物品数量
    private Image imgItemNum;//物品数字底图
    private Image imgFrame;//物品框
    private Image imgItem;//物品框图片
    private Image imgItemBg;//物品Bg图片
    private Image imgRedPoint;//是否阅读过
    private Image imgUnGet;//附件状态
    private Image imgGet;//附件状态
    private Text txtMailTitle;//邮件标题
    private Text txtAddresser;//邮件寄件人
    private Text txtTime;//邮件时间
    private GameObject goBGSelected;//选中背景
    private GameObject goBGSeen;//已看过背景
    private MailBoxBiz biz;

    public MailData data;

    [NonSerialized]
    public GameObject goMail;//预设
    /// <summary>
    /// Held outside the shared list because it follows the mail itself; it is disposed on every
    /// re-init and on destroy.
    /// </summary>
    IDisposable getChage;

    private List<IDisposable> subscribe = new List<IDisposable>();

    void Awake () {
        goMail = transform.Find("Go_Mail").gameObject;
        imgRedPoint = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_RedPoint");
        imgUnGet = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_UnGet");
        imgGet = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Get");
        imgItemNum = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_ItemNum");
        imgFrame = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Frame"); 
        imgItem = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_Item"); 
        imgItemBg = UGUITool.GetChildControl<Image>(goMail, "Go_Item/Img_ItemBg"); 
        txtMailTitle = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_MailTitle");
        txtAddresser = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_Addresser"); 
        txtTime = UGUITool.GetChildControl<Text>(goMail, "Go_Msg/Txt_Time"); 
        goBGSelected = transform.Find("Go_Mail/Go_BG-Selected").gameObject;
        goBGSeen = transform.Find("Go_Mail/Go_BG-Seen").gameObject;
    }

    void SetDefault() {
        RefIcon.SetSprite(imgItem, "Icon_Quest_DailyQuest");
        RefIcon.SetSprite(imgItemBg, "equipQualityBG_1");
        RefIcon.SetSprite(imgFrame, "equipQualityFrame_1");
    }

	// Use this for initialization
    public void InitInfo(MailData _data, MailBoxBiz _biz) {
        // Null input leaves the previous binding and display untouched.
        if (_data==null ||_biz==null) {
            return;
        }
        if (getChage !=null) {
            getChage.Dispose();
        }
        this.biz = _biz;
        this.data = _data;
        DisposeSubscribe();
        AddSubscribe();
        // Mail without an award tracks its read state and always shows the default icon.
        if (data.mailitemType==MailitemType.NoAward) {
            getChage = _data.IsRead.Subscribe(x => ChangeReadState());
            SetDefault();
        } else {
            getChage = _data.IsGetObtain.Subscribe(x => ChangeState());
            // Only the first main item picks the icon; an empty list falls back to the default.
            if (data.MainItem.Count > 0) {
                var uniformItem = RefUniformItem.GetRefdata(data.MainItem[0].ItemID);
                RefIcon.SetSprite(imgItem, uniformItem.Icon);
                if (uniformItem.FrameType == 1) {
                    RefIcon.SetSprite(imgFrame, "shardQualityFrame_" + uniformItem.Quality);
                } else {
                    RefIcon.SetSprite(imgFrame, "equipQualityFrame_" + uniformItem.Quality);
                }
                RefIcon.SetSprite(imgItemBg, "equipQualityBG_" + uniformItem.Quality);
            } else {
                SetDefault();
            }
        }

        // SenderName may be "type,text": type 0 looks the text up as a language key, any other
        // integer shows it as is, and a string without a comma or with a non-numeric first part is
        // shown whole; anything after a second comma is ignored.
        string[] sendName = _data.SenderName.Split(',');
        int nameType = 1;
        // Split always returns at least one element, so index 0 exists; the length check guards
        // index 1.
        if (int.TryParse(sendName[0], out nameType) && sendName.Length >= 2) {
            txtAddresser.text = nameType != 0 ? GameMessage.GetLang("MailFromText") + string.Format(": {0}", sendName[1]) : GameMessage.GetLang("MailFromText") + string.Format(": {0}", GameMessage.GetLang(sendName[1]));
        } else {
            txtAddresser.text = GameMessage.GetLang("MailFromText") + string.Format(": {0}",  _data.SenderName);
        }

        string[] dataStr = _data.Headline.Split(',');
        nameType = 1;
        // The headline follows the same "type,text" rule as the sender.
        if (int.TryParse(dataStr[0], out nameType) && dataStr.Length >= 2) {
            txtMailTitle.text = nameType != 0 ? dataStr[1] : GameMessage.GetLang(dataStr[1]);
        } else {
            txtMailTitle.text = _data.Headline;
        }
        // Year, month and day are joined with dashes without zero padding.
        txtTime.text = string.Format("{0}-{1}-{2}", _data.SendTime.Year, _data.SendTime.Month, _data.SendTime.Day);
    }

    void AddSubscribe()
    {
        this.subscribe.Add(this.biz.CurMail.Subscribe(x => ChaneSelect(x)));
    }

    public void DisposeSubscribe()
    {
        for (int i = this.subscribe.Count - 1; i >= 0; i--)
        {
            this.subscribe[i].Dispose();
        }
        this.subscribe.Clear();
    }

    void OnDestroy()
    {
        DisposeSubscribe();
        if (getChage != null) {
            getChage.Dispose();
        }
    }

    //切换选中背景
    void ChaneSelect(MailData _data) {
        // The argument is ignored; the row compares the biz's current mail with its own data, and
        // a null current mail leaves the background as it was.
        if (biz.CurMail.Value !=null) {
            goBGSelected.SetActive(biz.CurMail.Value == data);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (biz.CurMail.Value!=data) {
            // Setting the current mail notifies every row subscribed to it, so the old row loses
            // its selected background.
            biz.CurMail.Value = data; 
        }
        if (biz.CurMail.Value != null) {
            // Unread mail without an award gets a read request instead of being opened; award mail
            // is opened even when unread.
            if (data.IsRead.Value==false && data.mailitemType==MailitemType.NoAward) {
                biz.mailBoxNet.ReadMail(data.Mail_Id);
            } else {
                biz.OpenMail();
            }
        }
    }

	void ChangeState() {
    }

    /// <summary>
    /// 切换读取状态
    /// </summary>
    void ChangeReadState() {
        // The red point and the seen background always show opposite states.
        imgRedPoint.gameObject.SetActive(!data.IsRead.Value);
        goBGSeen.SetActive(data.IsRead.Value);
    }
}
