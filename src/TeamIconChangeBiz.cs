/*
 * Handles a request to change the team's head icon. The chosen id is cached first. Inside a guild
 * dungeon it is applied locally to the current GuildStage. Anywhere else it is sent to the server,
 * and the reply decides whether the team icon changes. Either server reply closes the icon
 * selection window.
 */
using NetClient;

public class TeamIconChangeBiz : CatBizBase
{
    /// <summary>
    /// Holds the last requested icon id so that OnRecv_AlterIcon can apply it when the server
    /// replies. A second request made before the reply arrives replaces it.
    /// </summary>
    private int headIconId;

    // 设置主角头像
    public void SetPlayerRoleHeadIcon(int _icon)
    {
        //本地缓存服务器数据
        headIconId = _icon;

        // 迷宫特殊处理
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild)
        {
            // In a guild dungeon no server request is made and no reply arrives, so the window is
            // not closed by this class.
            GuildStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as GuildStage;

            if (stage != null)
            {
                stage.SwitchMainPlayer(headIconId);
            }
        }
        else
        {
            // 发送修改圆头
            ProtoSender.Send_AlterIcon((byte)_icon, OnRecv_AlterIcon);
        }
    }

    /// <summary>
    /// 返回头像修改协议
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void OnRecv_AlterIcon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Reply codes other than OpNg and OpOk are ignored, so the window stays open for them.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg: // 操作失败
                {
                    CatDebugger.Log("AlterIcon OpNg");

                    //头像修改失败给出Tips提示
                    GameMessage.TipsMessage("服务端返回替换头像失败");

                    //关闭窗口
                    Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");

                }
                break;

            case InCodes.OpOk: // 操作成功
                {
                    //设置小队头像信息
                    Singleton<CharacterMgr>.Instance.ChangeTeamHeadIcon(headIconId);

                    //关闭窗口
                    Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");
                }
                break;
        }
    }
}
