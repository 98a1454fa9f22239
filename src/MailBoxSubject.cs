/*
 * Executing the mailbox only asks the mailbox editor interface to initialize its data.
 */
using BuildingShow;

/// <summary>
///   邮箱
/// </summary>
public class MailBoxSubject : IBuildingHandle, IMailBox
{
    public MailBoxSubject()
    {

    }

    public void Execute(BuildingBase _building)        //  邮箱
    {
        IMailBoxEditor boUGCMineral = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxEditor>();
        boUGCMineral.InitMailBoxData();
    }
}
