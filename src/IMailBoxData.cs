/*
 * Reads all mail, one mail by id or the last mail, claims all awards by callback, and exposes
 * gained items.
 */
using System.Collections.Generic;

public interface IMailBoxData
{
    List<MailData> GetAllMailBoxData();
    MailData GetMailBoxData (int _id);
    MailData GetLastMailData ();
    void GetAllAward(System.Action<bool> _callBack);
    NetClient.GainItemBatch GetGainItemBatch();
}
