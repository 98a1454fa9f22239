/*
 * Holds the state for renaming the guild's four job titles. The constructor reads the byte-length
 * limits from RefGeneral and copies each current title into both its Old and New property. The UI
 * then edits the New values. RequestRenameJob rejects an unchanged set or any invalid title with a
 * tip. Otherwise it stores the caller's callback and sends all four titles to IGuildMember, and
 * RenameJobCallBack passes the result back.
 */
using System;

/// <summary>
/// 公会职位设置业务逻辑类
/// </summary>
public class GuildJobRenameBiz : CatBizBase
{
    IGuildMember guildMember;
    IGuildData guildData;
    Action<bool> renameJobCallBack;

    public GuildJobRenameBiz()
    {
        guildMember = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMember>();
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();

        JobNameMaxLength = RefGeneral.GetIntValue("GuildJobNameMaxLength", 0);
        JobNameMinLength = RefGeneral.GetIntValue("GuildJobNameMinLength", 0);

        PresidentJobNameOld = PresidentJobNameNew = guildData.GetGuildBaseData().GuildJobNames.PresidentName;
        VicePresidentJobNameOld = VicePresidentJobNameNew = guildData.GetGuildBaseData().GuildJobNames.VicePresidentName;
        EliteJobNameOld = EliteJobNameNew = guildData.GetGuildBaseData().GuildJobNames.EliteName;
        NormalJobNameOld = NormalJobNameNew = guildData.GetGuildBaseData().GuildJobNames.NormalName;
    }

    public int JobNameMaxLength { get; private set; }
    public int JobNameMinLength { get; private set; }
    /// <summary>
    /// 会长职位原始名称
    /// </summary>
    public string PresidentJobNameOld { get; private set; }
    /// <summary>
    /// 会长职位新名称
    /// </summary>
    public string PresidentJobNameNew { get; set; }
    /// <summary>
    /// 副会长职位原始名称
    /// </summary>
    public string VicePresidentJobNameOld { get; private set; }
    /// <summary>
    /// 副会长职位新名称
    /// </summary>
    public string VicePresidentJobNameNew { get; set; }
    /// <summary>
    /// 精英职位原始名称
    /// </summary>
    public string EliteJobNameOld { get; private set; }
    /// <summary>
    /// 精英职位新名称
    /// </summary>
    public string EliteJobNameNew { get; set; }
    /// <summary>
    /// 普通成员职位原始名称
    /// </summary>
    public string NormalJobNameOld { get; private set; }
    /// <summary>
    /// 普通成员职位新名称
    /// </summary>
    public string NormalJobNameNew { get; set; }

    /// <summary>
    /// 发起重命名请求
    /// </summary>
    /// <param name="_callBack">成功or失败回调事件</param>
    public void RequestRenameJob(Action<bool> _callBack)
    {
        // If all four titles equal their originals, a tip is shown and no request is sent.
        if (PresidentJobNameNew.Equals(PresidentJobNameOld)
            && VicePresidentJobNameNew.Equals(VicePresidentJobNameOld)
            && EliteJobNameNew.Equals(EliteJobNameOld)
            && NormalJobNameNew.Equals(NormalJobNameOld))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure03"), 200f, 1f);
            return;
        }

        // 会长职位判断
        if (StringUtil.CalculateStringByteLength(PresidentJobNameNew) < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobLeader")), 200f, 1f);
            return;
        }
        if (StringUtil.CalculateStringByteLength(PresidentJobNameNew) > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobLeader")), 200f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(PresidentJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobLeader")), 200f, 1f);
            return;
        }

        // 副会长职位判断
        if (StringUtil.CalculateStringByteLength(VicePresidentJobNameNew) < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobViceLeader")), 200f, 1f);
            return;
        }
        if (StringUtil.CalculateStringByteLength(VicePresidentJobNameNew) > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobViceLeader")), 200f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(VicePresidentJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobViceLeader")), 200f, 1f);
            return;
        }

        // 精英职位判断
        if (StringUtil.CalculateStringByteLength(EliteJobNameNew) < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobElite")), 200f, 1f);
            return;
        }
        if (StringUtil.CalculateStringByteLength(EliteJobNameNew) > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobElite")), 200f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(EliteJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobElite")), 200f, 1f);
            return;
        }

        // 普通成员职位判断
        if (StringUtil.CalculateStringByteLength(NormalJobNameNew) < JobNameMinLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure04", GameMessage.GetLang("GuildJobNormal")), 200f, 1f);
            return;
        }
        if (StringUtil.CalculateStringByteLength(NormalJobNameNew) > JobNameMaxLength)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure01", GameMessage.GetLang("GuildJobNormal")), 200f, 1f);
            return;
        }
        if (StringUtil.IsInBlockedWords(NormalJobNameNew))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJobRenameFailure02", GameMessage.GetLang("GuildJobNormal")), 200f, 1f);
            return;
        }

        // The callback is stored only when a request is actually sent, so failed validation never
        // calls _callBack.
        renameJobCallBack = _callBack;
        guildMember.RequestRenameJob(PresidentJobNameNew, VicePresidentJobNameNew, EliteJobNameNew, NormalJobNameNew, RenameJobCallBack);
    }

    void RenameJobCallBack(bool _ok)
    {
        // A null caller callback is allowed, and the result is simply dropped.
        if (renameJobCallBack != null)
        {
            renameJobCallBack(_ok);
        }
    }
}
