using BuildingShow;

public class GuildSubject : IBuildingHandle, IUion
{
    public GuildSubject()
    {

    }

    /// <summary>
    /// The guild hall opens the guild, as the main window's guild button does.
    /// </summary>
    public void Execute(BuildingBase _building)        //  联盟
    {
        EnterGuild();
    }

    public static void EnterGuild()
    {
        Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>().RequestQueryGuildInfo(RequestQueryGuildInfoCallBack);
    }

    /// <summary>
    /// On success, the guild stage is entered only when the guild id is positive. On failure, the
    /// join-delay query decides whether the not-joined window opens.
    /// </summary>
    static void RequestQueryGuildInfoCallBack(bool _isOK)
    {
        GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        if (_isOK)
        {
            if (guildModel.GetGuildBaseData().Id > 0)
            {
                SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
            }
        }
        else
        {
            guildModel.GuildQueryEnableJoinDelay(GuildQueryEnableJoinDelayCallBack);
        }
    }

    static void GuildQueryEnableJoinDelayCallBack(bool _isOK)
    {
        if (_isOK)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
        }
    }
}
