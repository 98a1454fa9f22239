/*
 * Holds the client's mailbox and handles the server requests for it. InitMailBoxData must run
 * first: it creates the dictionary and list and queries the server, and a successful reply fills
 * both and opens the mail window with a new MailBoxBiz that the model keeps. Claiming all awards,
 * claiming one mail and reading a mail each send a request and update the list in the reply
 * handler. When no unread mail is left, the handler sends BuildingMailColsed, which clears the
 * mail bubble on the building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;
using UniRx;

/// <summary>
/// 邮箱数据
/// </summary>
public class MailData
{
    public int Mail_Id;                         //邮件ID
    public MailType Mail_Type;                  //邮件类型
    public string Mail_Icon;                    //图标
    public DateTime SendTime;                   //发送时间
    public int GetTime;                         //领取有效期
    public ReactiveProperty<bool> IsRead;       //是否已读
    /// <summary>
    /// Set to true for mails without items, even if the server reports them unclaimed.
    /// </summary>
    public ReactiveProperty<bool> IsGetObtain;  //是否已领取
    public string SenderName;                   //发件人姓名
    public string SenderOrgName;                //发件人组织
    public string Headline;                     //标题
    public string Content;                      //邮件内容
    public List<MailDataItem> MainItem;         //道具
    /// <summary>
    /// Award when the mail carries at least one item, NoAward otherwise.
    /// </summary>
    public MailitemType mailitemType;
}

public class MailDataItem
{
    public int ItemID;
    public int Quantity;

    /// <summary>
    /// The query handler does not fill this; it sets only ItemID and Quantity.
    /// </summary>
    public string MailID;
}
/// <summary>
/// 邮箱数据模块
/// </summary>
public class MailModel :
    IMailBoxData,
    IMailBoxEditor,
    IMailBoxGet, 
    IPersistent
{
    /// <summary>
    /// Used for lookup by id in GetMailBoxData, while mailDataList keeps server order for listing.
    /// </summary>
    private Dictionary<int, MailData> mailDataDict;
    private List<MailData> mailDataList;

    /// <summary>
    /// Replaced by the server's list of deleted ids after a claim-all reply.
    /// </summary>
    private List<string> deleteMailList = new List<string>();
    /// <summary>
    /// Ids of every mail that carries items, sent as the claim-all request; rebuilt on each query
    /// and cleared after a successful claim-all.
    /// </summary>
    private List<string> allGetAward = new List<string>();

    /// <summary>
    /// Id of the mail whose single claim is pending, read by its reply handler; a second claim
    /// before the reply overwrites it.
    /// </summary>
    private int mailItemAndDelete;
    /// <summary>
    /// Id of the mail whose read request is pending.
    /// </summary>
    private int readMail;
    /// <summary>
    /// The window biz created by the last query; the reply handlers raise its events when it
    /// exists.
    /// </summary>
    private MailBoxBiz mailbiz;

    private Action<bool> obtainMailItemAndDeleteBatchCallBack;
    private GainItemBatch getGainItemBatch;

    public MailModel() { }

    public void Init()
    {

    }

    public void InitMailBoxData()
    {
        mailDataDict = new Dictionary<int, MailData>();
        mailDataList = new List<MailData>();
        // Both collections are new before the request goes out, so the reply handler has somewhere
        // to put the mails.
        ProtoSender.Send_QueryMailBox(OnRecv_QueryMailBox);
    }

    private void OnRecv_QueryMailBox(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryMailBoxOk:
                QueryMailBoxOk data = new QueryMailBoxOk();
                _protoRecv.UnPack(data);
                CatDebugger.Log("邮箱列表有邮件" + data._mails.Count);
                // The list and the claim-all ids are cleared so a repeated reply does not double
                // them; the dictionary is only overwritten id by id.
                mailDataList.Clear();
                allGetAward.Clear();
                for (int i = 0; i < data._mails.Count; i++)
                {
                    MailData w_mailData = new MailData();
                    w_mailData.MainItem = new List<MailDataItem>();
                    w_mailData.IsGetObtain = new ReactiveProperty<bool>();
                    w_mailData.IsRead = new ReactiveProperty<bool>();

                    w_mailData.Content = data._mails[i]._content;
                    w_mailData.GetTime = (int)data._mails[i]._etime;
                    w_mailData.Headline = data._mails[i]._title;
                    // Mail ids arrive as strings and are parsed to int; a non-numeric id throws
                    // here.
                    w_mailData.Mail_Id = int.Parse(data._mails[i]._mail_id);
                    w_mailData.Mail_Type = (MailType)data._mails[i]._type;
                    w_mailData.SenderName = data._mails[i]._sname;
                    w_mailData.SenderOrgName = data._mails[i]._sgname;
                    // The send time arrives as a count of seconds, and TimeChange turns it into a
                    // DateTime.
                    w_mailData.SendTime = TimeChange((int)data._mails[i]._stime);
                    w_mailData.IsRead.Value = data._mails[i]._read;

                    for (int j = 0; j < data._mails[i]._items.Count; j++)
                    {
                        MailDataItem itemData = new MailDataItem();
                        itemData.ItemID = data._mails[i]._items[j]._item_id;                        
                        itemData.Quantity = (int)data._mails[i]._items[j]._quantity;                        
                        w_mailData.MainItem.Add(itemData);
                    }
                    // Added before the claimed flag and award type are set; the stored object is
                    // the same reference, so those later assignments show in both collections.
                    AddMailBoxData(w_mailData);
                    // For example, a mail with 0 items counts as claimed and NoAward, while one
                    // with 2 items keeps the server's claimed flag and goes into allGetAward.
                    w_mailData.IsGetObtain.Value = data._mails[i]._items.Count<=0 ? true : data._mails[i]._obtained;
                    w_mailData.mailitemType = data._mails[i]._items.Count <= 0 ? MailitemType.NoAward : MailitemType.Award;
                    if (w_mailData.mailitemType == MailitemType.Award)
                    {
                        allGetAward.Add(w_mailData.Mail_Id.ToString());
                    }
                }
                // The window opens only after every mail in the reply is loaded.
                OpenMailList();
                break;
            case NetClient.InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("MailLoadingFailed").Content);
                break;
        }
    }

    private DateTime TimeChange(int _time)
    {
        // For example, 86400 seconds gives one day after the base date.
        TimeSpan ts = new TimeSpan(0, 0, _time);
        DateTime dt = new DateTime(2014, 1, 1, 0, 0, 0, 0).Add(ts);
        return dt;
    }

    private void OpenMailList()
    {
        // The interfaces come from the persistent manager, so the biz gets whatever is registered
        // for them.
        IMailBoxData iMailBoxData = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxData>();
        IMailBoxGet iMailBoxGet = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxGet>();
        mailbiz = new MailBoxBiz(iMailBoxData, iMailBoxGet);
        Singleton<UIWindowController>.Instance.OpenWindow("MailBoxWin",mailbiz);
    }

    /// <summary>
    /// Adds the mail to both the dictionary and the list, as the server query does for each
    /// mail it loads.
    /// </summary>
    public void AddMailBoxData(MailData _data)
    {
        // The indexer assignment means a repeated id replaces the dictionary entry while the list
        // gains a second copy.
        this.mailDataDict[_data.Mail_Id] = _data;
        this.mailDataList.Add(_data);
    }

    public void GetNewMail()
    {
        // Asks the building controllers to show the mail bubble; OnShowMail compares 14 with each
        // building's id.
        MsgSender.SendMsg(SendType.BuildingMailGet,14);
    }

    public List<MailData> GetAllMailBoxData()
    {
        // Returns the live list, so callers see later removals.
        return this.mailDataList;
    }

    public MailData GetMailBoxData(int _id)
    {
        MailData mailData = null;
        this.mailDataDict.TryGetValue(_id, out mailData);
        return mailData;
    }

    public MailData GetLastMailData()
    {
        MailData mailData = null;
        if (this.mailDataList != null && this.mailDataList.Count > 0)
        {
            // The last loaded mail, or null when the list is missing or empty.
            mailData = this.mailDataList[this.mailDataList.Count - 1];
        }
        return mailData;
    }

    /// <summary>
    /// 判断 邮件类型
    /// </summary>
    /// <returns></returns>
    private MailType JudgeMainType(MailData _data)
    {
        MailType type = MailType.PrivateMail;
        return type;
    }

    #region[IMailGet]
    public GainItemBatch GetGainItemBatch()
    {
        return getGainItemBatch;
    }

    /// <summary>
    /// 一键领取有附件的邮件
    /// </summary>
    /// <param name="_callBack"></param>
    public void GetAllAward(Action<bool> _callBack)
    {
        //发送领取意图协议     
        this.obtainMailItemAndDeleteBatchCallBack = _callBack;
        // Sends every award mail id gathered by the last query; the reply decides which ones were
        // actually deleted.
        ProtoSender.Send_ObtainMailItemAndDeleteBatch(allGetAward, OnRecv_ObtainMailItemAndDeleteBatch);
    }

    private void OnRecv_ObtainMailItemAndDeleteBatch(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ObtainMailItemAndDeleteBatchOk:
                var _data = new ObtainMailItemAndDeleteBatchOk();
                _protoRecv.UnPack(_data);
                this.deleteMailList = _data._delete_mail_ids;
                this.getGainItemBatch = _data._gain_item_batch;
                // Both loops run backwards so that removing an entry does not skip the next one,
                // and each deleted id removes every list entry with that id. For example, deleted
                // ids 3 and 7 remove those two mails and leave the rest in order.
                for (int i = deleteMailList.Count - 1; i >= 0; i--)
                {
                    for (int j = mailDataList.Count - 1; j >= 0; j--)
                    {
                        if (deleteMailList[i] == mailDataList[j].Mail_Id.ToString())
                        {
                            mailDataList.Remove(mailDataList[j]);
                        }
                    }
                }
                // Counts the unread mail left after the deletions; zero clears the building's mail
                // bubble.
                int nowMail = 0;
                for (int i = 0; i < mailDataList.Count; i++)
                {
                    if (mailDataList[i].IsRead.Value == false)
                    {
                        nowMail++;
                    }
                }
                if (nowMail == 0)
                {
                    //关闭小红点
                    MsgSender.SendMsg(SendType.BuildingMailColsed);
                }
                // Cleared only on success, so a failed claim-all can be retried with the same ids.
                allGetAward.Clear();
                if (this.obtainMailItemAndDeleteBatchCallBack != null)
                {
                    // Passes true; on failure the handler only shows a tip and never calls the
                    // callback.
                    this.obtainMailItemAndDeleteBatchCallBack(true);
                }
                break;

            //操作失败
            case NetClient.InCodes.OpNg: 
                GameMessage.TipsMessage(RefLanguage.GetLanguage("GetRewardFailed").Content);
                break;
        }
    }

    /// <summary>
    /// 单领有附件的邮件
    /// </summary>
    /// <param name="_mailid">邮件ID</param>
    public void GetRewAward(int _mailid)
    {
        mailItemAndDelete = _mailid;
        ProtoSender.Send_ObtainMailItemAndDelete(_mailid.ToString(), OnRecv_ObtainMailItemAndDelete);
    }

    private void OnRecv_ObtainMailItemAndDelete(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // Success arrives as a GainItemBatch reply carrying the gained heroes, equipment and
            // items.
            case NetClient.InCodes.GainItemBatch:
                var _data = new GainItemBatch();
                _protoRecv.UnPack(_data);
                // This handler adds heroes and equipment to the item manager, and passes the items
                // only to the award window.
                Singleton<ItemManager>.Instance.AddHeroList(_data._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_data._equip_set);
                //删除对应的item数据
                for (int i = mailDataList.Count - 1; i >= 0; i--)
                {
                    // Removes the mail recorded in mailItemAndDelete when the request was sent.
                    if (mailDataList[i].Mail_Id == mailItemAndDelete)                    
                    {
                        mailDataList.Remove(mailDataList[i]);
                    }
                }
                //领取附件的消息
                if (mailbiz != null)
                {
                    // Raises GetRewareEvent on the open window's biz.
                    mailbiz.GetReware();
                }
                //计算是否有未读邮件
                int nowMail = 0;
                for (int i = 0; i < mailDataList.Count; i++)
                {
                    if (mailDataList[i].IsRead.Value == false)
                    {
                        nowMail++;
                    }
                }
                if (nowMail == 0)
                {
                    //关闭小红点
                    MsgSender.SendMsg(SendType.BuildingMailColsed);
                }  
                //打开领取界面  
                AwardReceiveBiz w_receiveBiz = new AwardReceiveBiz(_data._hero_set, _data._equip_set, _data._item_set,null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", w_receiveBiz); 
                break;
            //操作失败
            case NetClient.InCodes.OpNg: 
                GameMessage.TipsMessage(RefLanguage.GetLanguage("GetRewardFailed").Content);
                break;
        }
    }
       

    /// <summary>
    /// 阅读邮件
    /// </summary>
    public void ReadMail(int _mailid)
    {
        // Recorded so that the reply handler knows which mail to mark as read.
        readMail = _mailid;
        ProtoSender.Send_ReadMail(_mailid.ToString(), OnRecv_ReadMail);
    }

    private void OnRecv_ReadMail(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch(_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("CheckFailed").Content);
                break;
            case InCodes.OpOk:
                // Every list entry with the matching id is marked read, and because IsRead is
                // reactive, its subscribers are notified.
                for (int i = mailDataList.Count - 1; i >= 0; i--)
                {
                    if (mailDataList[i].Mail_Id == readMail)
                    {
                        mailDataList[i].IsRead.Value = true;
                    }
                }
                if (mailbiz != null)
                {
                    // Raises OpenMailEvent on the window's biz after the read flag is set.
                    mailbiz.OpenMail();
                }
                int unReadCount = 0;
                for (int i = 0; i < mailDataList.Count;i++ )
                {
                    if(mailDataList[i].IsRead.Value == false)
                    {
                        unReadCount++;
                    }
                } 
                if(unReadCount ==0)
                {
                    //关闭小红点
                    MsgSender.SendMsg(SendType.BuildingMailColsed);
                }
                break;
        }
    }

    #endregion




}
