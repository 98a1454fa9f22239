/*
 * Sends the player's rename and random-name requests to the server and handles their replies.
 * SetPlayerRoleName keeps the requested name until the reply arrives, and GetRandomRoleName keeps
 * the caller's callback the same way. The rename reply shows a localized tip on every handled
 * outcome. A success also clears CharacterMgr's first-rename flag and applies the kept name
 * through ChangTeamName.
 */
using System;
using NetClient;

public class CharacterInfoBiz : CatBizBase
{
    /// <summary>
    /// Only one pending name is kept, so a second rename before the reply overwrites it and the
    /// reply applies the newer name.
    /// </summary>
    private string name;

    private Action<string> GetRandomRoleNameCallBack;

    public CharacterInfoBiz()
    {

    }

    public void SetPlayerRoleName(string _name)
    {
        name = _name;
        ProtoSender.Send_AlterName(_name, OnRecv_AlterName);
    }
    public void GetRandomRoleName(Action<string> _action)
    {
        GetRandomRoleNameCallBack = _action;
        // The player's sex is cast to byte for the request.
        ProtoSender.Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);
    }

    private void OnRecv_AllocplayerRoleName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.AllocPlayerRoleNameOk:
                AllocPlayerRoleNameOk _allocPlayerRoleNameOk = new AllocPlayerRoleNameOk();
                _protoRecv.UnPack(_allocPlayerRoleNameOk);
                // The callback runs once and is then cleared; any other reply code leaves it
                // stored until the next call replaces it.
                if (GetRandomRoleNameCallBack != null)
                {
                    GetRandomRoleNameCallBack(_allocPlayerRoleNameOk._name);
                    GetRandomRoleNameCallBack = null;
                }
                break;
            case InCodes.OpNg:
                break;
            default:
                break;
        }

    }

    private void OnRecv_AlterName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200f, 1);
                break;
            case InCodes.OpOk:
                // Clearing this flag makes later renames go through the diamond-cost path in the
                // window.
                if (Singleton<CharacterMgr>.Instance.isFristChangePlayerName)
                {
                    Singleton<CharacterMgr>.Instance.isFristChangePlayerName = false;
                }
                Singleton<CharacterMgr>.Instance.ChangTeamName(name);
                GameMessage.TipsMessage(GameMessage.GetLang("ChangeSucceedTips"), 200f, 1);
                break;
            case InCodes.AleadyExist: 
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200f, 1);
                break;
            default:
                break;
        }
    }
}
