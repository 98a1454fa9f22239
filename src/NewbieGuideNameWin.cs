/*
 * Lets a new player choose a role name during the novice stage and sends the role-creation
 * request. Each opening asks the server for a random name for the character's sex and fills the
 * input with the reply, and the random button repeats that request. Confirm checks the name
 * against configured length limits, a localized default text and the blocked-word list before
 * sending. A successful reply ends the novice guide.
 */
using System;
using NetClient;
using UnityEngine;
using UnityEngine.UI;

public class NewbieGuideNameWin : UIBaseWindow
{
	private InputField Ipf_Account;
	private Button Btn_Random;
	private Button Btn_Confirm;
	private GameObject Go_NewbieGuide;

    #region method

	/// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
		Btn_Confirm = UGUITool.GetChildControl<Button> (gameObject, "Go_NameChild/Btn_Cancel");
		Ipf_Account = UGUITool.GetChildControl<InputField> (gameObject, "Go_NameChild/Ipf_Account");
		Btn_Random = UGUITool.GetChildControl<Button> (gameObject, "Go_NameChild/Btn_Random");
		Go_NewbieGuide = transform.Find ("Go_NewbieGuide").gameObject;
    }

    /// <summary>
    /// 窗口打开之前执行的动作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
		// The random button is made visible on every opening if it is inactive.
		if (Btn_Random != null && !Btn_Random.gameObject.activeSelf) {
			Btn_Random.gameObject.SetActive (true);
		}
		// The sex value is cast to a byte for the request. A success reply overwrites the input
		// text.
		Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);
		Go_NewbieGuide.SetActive (false);
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
		Btn_Confirm.onClick.AddListener (Btn_Confirm_OnClick);
		Btn_Random.onClick.AddListener (Btn_Random_OnClick);
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
		Btn_Confirm.onClick.RemoveAllListeners ();
		Btn_Random.onClick.RemoveAllListeners ();
    }

	private void Btn_Confirm_OnClick()
	{
		// Both limits come from configuration, with 0 as the fallback. Example: a maximum of 12
		// and a minimum of 2 make a 13-character name show the too-long tip and a 1-character name
		// the too-short tip. Each failed check shows a tip and returns without sending.
		if (Ipf_Account.text.Length > RefGeneral.GetIntValue("NameBitLmit", 0)) {
			GameMessage.TipsMessage (string.Format (GameMessage.GetLang ("InputWordsTips"), RefGeneral.GetIntValue ("NameBitLmit", 0)), 200f, 1f);
			return;
		} else if (Ipf_Account.text.Length < RefGeneral.GetIntValue("NameBitLmit_1",0)) {
			GameMessage.TipsMessage (string.Format (GameMessage.GetLang ("InputWordsTips_1"), RefGeneral.GetIntValue ("NameBitLmit_1", 0)), 200, 1f);
			return;
		} else if (Ipf_Account.text == GameMessage.GetLang ("$Win_CharacterInfo_09")) {
			GameMessage.TipsMessage (GameMessage.GetLang("InputNameTips"), 200f, 1f);
			return;
		} else if(StringUtil.IsInBlockedWords(Ipf_Account.text)) {
			GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200f, 1f);
			return;	
		}
		// The request is sent only inside a NoviceStage, because the selected hero id is read from
		// it; in any other stage the click does nothing.
		NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
		if (noviceStage != null) {
			LogicSession.Instance.Send_CreatePlayerRole(11,1,Ipf_Account.text,(ushort)noviceStage.GetSelectHeroId(),OnResp_CreatePlayerRole);
		}
	}

	private void OnResp_CreatePlayerRole(ProtoSend _protoSend,ProtoRecv _protoRecv)
	{
		// Success unpacks the brief info and ends the novice guide if still in a NoviceStage. A
		// taken name shows a tip, OpNg logs an error, and any other code does nothing.
		switch (_protoRecv.InCode) {
		case NetClient.InCodes.PlayerRoleBriefInfo:
			PlayerRoleBriefInfo playerRoleBriefInfo = new PlayerRoleBriefInfo ();
			_protoRecv.UnPack<PlayerRoleBriefInfo> (playerRoleBriefInfo);
			NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
			if (noviceStage!=null) {
				noviceStage.EndNoviceGuild();
			}
			break;
		case NetClient.InCodes.NameAlreadyExists:
			GameMessage.TipsMessage (GameMessage.GetLang ("PlayerNameExist"), 200f, 1f);
			break;
		case NetClient.InCodes.OpNg:
			Debug.LogError ("创建角色错误");
			break;
		default:
			break;
		}
	}

	private void Btn_Random_OnClick()
	{
		Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);
	}

	/// <summary>
	/// Being static, this method reads no window state; the reply goes only to the handler passed
	/// in.
	/// </summary>
	public static void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
	{
		AllocPlayerRoleName allocPlayerRoleName = new AllocPlayerRoleName ();
		allocPlayerRoleName._sex = _sex;
		ProtoSend message = new ProtoSend (OutCodes.AllocPlayerRoleName, MessageType.Request, 0x6d, allocPlayerRoleName, true);
		LogicSession.Instance.InteralSend (message, _handler);
	}

	private void OnRecv_AllocplayerRoleName(ProtoSend _protoSend,ProtoRecv _protoRecv)
	{
		// Only a success reply changes the input. OpNg, or any other code, leaves the current name
		// in place.
		switch (_protoRecv.InCode) {
		case NetClient.InCodes.AllocPlayerRoleNameOk:
			AllocPlayerRoleNameOk allocPlayerRoleNameOk = new AllocPlayerRoleNameOk ();
			_protoRecv.UnPack<AllocPlayerRoleNameOk> (allocPlayerRoleNameOk);
			Ipf_Account.text = allocPlayerRoleNameOk._name;
			break;
		case NetClient.InCodes.OpNg:
			break;
		}
	}

    #endregion
}
