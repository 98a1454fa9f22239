/*
 * Holds mail request and reply data as plain public fields, the shape MsgBody encodes and fills.
 * QueryMailBoxOk carries a list of MailInfo records, ObtainMailItemAndDeleteBatchOk carries a list
 * of ids and a GainItemBatch, and the request types carry one id or a list of ids.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class MailInfo
    {
        public string _content;
        public uint _etime;
        public List<OtherItem2> _items = new List<OtherItem2>();
        public string _mail_id;
        public bool _obtained;
        public bool _read;
        public string _sgname;
        public string _sname;
        public uint _stime;
        public string _title;
        public int _type;
    }

    public class ObtainMailItemAndDelete
    {
        public string _mail_id;
    }

    public class ObtainMailItemAndDeleteBatch
    {
        public List<string> _mail_ids = new List<string>();
    }

    public class ObtainMailItemAndDeleteBatchOk
    {
        public List<string> _delete_mail_ids = new List<string>();
        /// <summary>
        /// _gain_item_batch starts null, unlike the list fields, which start empty.
        /// </summary>
        public GainItemBatch _gain_item_batch;
    }

    public class QueryMailBox
    {
    }

    public class QueryMailBoxOk
    {
        public List<MailInfo> _mails = new List<MailInfo>();
    }

    public class ReadMail
    {
        public string _mail_id;
    }
}
