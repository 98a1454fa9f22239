/*
 * Sits between the mail window and the mail data. It reads mails through IMailBoxData, holds the
 * mail being viewed in CurMail, and raises parameterless events when ReadMail, OpenMail or
 * GetReware is called; MailModel calls the last two after server replies. GetAllAward stores the
 * caller's callback and hands a wrapper to the data side, which reports back through
 * GetAllAwardCallBack.
 */
using UniRx;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 邮箱业务逻辑绑定类
/// </summary>
public class MailBoxBiz : CatBizBase
{
    private IMailBoxData mailBoxData;
    public IMailBoxGet mailBoxNet;
    #region 数据
    public ReactiveProperty<MailData> CurMail { get; set; }
    /// <summary>
    /// Only the latest caller's callback is kept, so a second GetAllAward before the reply replaces
    /// the first.
    /// </summary>
    private System.Action<bool> getAllAwardCallBack;

    #endregion

    public MailBoxBiz(IMailBoxData _iMailBoxData, IMailBoxGet _iMailBoxNet)
    {
        this.mailBoxData = _iMailBoxData;
        this.mailBoxNet = _iMailBoxNet;
        this.CurMail = new ReactiveProperty<MailData>();
    }

    public List<MailData> GetAllMailData()
    {
        return this.mailBoxData.GetAllMailBoxData();
    }

    public void GetAllAward(System.Action<bool> _callBack)
    {
        this.getAllAwardCallBack = _callBack;
        this.mailBoxData.GetAllAward(this.GetAllAwardCallBack);
    }

    /// <summary>
    /// 一键领取回调处理
    /// </summary>
    /// <param name="_isOk"></param>
    private void GetAllAwardCallBack(bool _isOk)
    {
        // The caller hears only about success; a false result, or a missing callback, leaves the
        // caller uncalled.
        if (_isOk && getAllAwardCallBack != null)
        {
            getAllAwardCallBack(true);
        }
    }

    public NetClient.GainItemBatch GetGainItemBatch()
    {
        return this.mailBoxData.GetGainItemBatch();
    }

    /// <summary>
    /// 判断邮箱里是没有奖励邮件
    /// </summary>
    /// <returns></returns>
    public bool IsHaveAwardMail()
    {
        // Returns true as soon as any mail is typed Award; an empty list returns false.
        var dataList = this.mailBoxData.GetAllMailBoxData();
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].mailitemType == MailitemType.Award)
            {
                return true;
            }
        }
        return false;
    }    

    public bool ViewMail(int _id)
    {
        // An unknown id leaves CurMail unchanged and returns false; a found mail is set on
        // CurMail, which notifies its subscribers.
        MailData mail = this.mailBoxData.GetMailBoxData(_id);
        if(mail!=null)
        {
            this.CurMail.Value = this.mailBoxData.GetMailBoxData(_id);
            return true;
        }
        return false; 
    }

    public void ReadMail()
    {
        // The null check is needed because the backing delegate stays null until someone
        // subscribes.
        if (Mail_ReadMailEvent != null)
            this.Mail_ReadMailEvent();
    }

    public void OpenMail()
    {
        if (Mail_OpenMailEvent != null)
            this.Mail_OpenMailEvent();
    }

    public void GetReware()
    {
        if (Mail_GetRewareEvent != null)
            this.Mail_GetRewareEvent();
    }

    #region 事件
    public delegate void Mail();

    private Mail Mail_OpenMailEvent;
    /// <summary>
    /// The custom accessors lock on this instance while they change the backing delegate; raising
    /// the event goes through the private field directly.
    /// </summary>
    public event Mail OpenMailEvent
    {
        add
        {
            lock (this)
            {
                this.Mail_OpenMailEvent += value;
            }
        }
        remove
        {
            lock (this)
            {
                this.Mail_OpenMailEvent -= value;
            }
        }
    }

    private Mail Mail_GetRewareEvent;
    public event Mail GetRewareEvent
    {
        add
        {
            lock (this)
            {
                this.Mail_GetRewareEvent += value;
            }
        }
        remove
        {
            lock (this)
            {
                this.Mail_GetRewareEvent -= value;
            }
        }
    }

    private Mail Mail_ReadMailEvent;
    public event Mail ReadMailEvent
    {
        add
        {
            lock (this)
            {
                this.Mail_ReadMailEvent += value;
            }
        }
        remove
        {
            lock (this)
            {
                this.Mail_ReadMailEvent -= value;
            }
        }
    }
    #endregion
}
