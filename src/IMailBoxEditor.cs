/// <summary>
/// Initializes the mailbox, adds one MailData, and fetches new mail.
/// </summary>
public interface IMailBoxEditor
{
    void InitMailBoxData();
    void AddMailBoxData(MailData _data);
    void GetNewMail();
}
