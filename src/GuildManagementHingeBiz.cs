/// <summary>
/// Answers the local player's guild-management permission checks by delegating each one to the
/// GuildMember record fetched once, at construction, for the current player id from IGuildData. It
/// also declares a parameterless DemisePresidentEvent.
/// </summary>
public class GuildManagementHingeBiz : CatBizBase
{
    public delegate void GuildManagementHingeHandler();

    private IGuildData guildData;
    GuildMember myGuildMember;

    public event GuildManagementHingeHandler DemisePresidentEvent;

    public GuildManagementHingeBiz()
    {
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        myGuildMember = guildData.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
    }

    public bool CanChangeBaseInfo()
    {
        return myGuildMember.CanChangeBaseInfo();
    }

    public bool CanRenameGuildJob()
    {
        return myGuildMember.CanRenameGuildJob();
    }

    public bool CanEidtApplyLimit()
    {
        return myGuildMember.CanEditRequirement();
    }

    public bool CanEditGuildAnno()
    {
        return myGuildMember.CanEditGuildNotice();
    }

    public bool CanEditGuildDeclaration()
    {
        return myGuildMember.CanEditGuildDeclaration();
    }

}
