/*
 * Shows the selected server's id, name and status icon on the server entry screen and opens the
 * server selection window. The display is drawn in OnPreOpen and redrawn on each selected-server
 * event until OnPreClose removes the handler. The choose button first checks that server info was
 * fetched, refreshes the server list, then builds a ServerSelectedBiz from the login manager's
 * lists and passes it to ServerSelectedWin.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 服务器选择窗口
/// </summary>
public class ServerShowWin : UIBaseWindow
{
	private Text txtServerId;
	private Text txtServerName;
	private Image imgServerStatus;
	private Button btnServerChoose;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		btnServerChoose = UGUITool.GetChildControl<Button>(gameObject, "Go_ChooseServer/Btn_ChooseServer");
		txtServerId = UGUITool.GetChildControl<Text>(gameObject, "Go_ChooseServer/Go_ServerInfo/Txt_ServerNum");
		txtServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_ChooseServer/Go_ServerInfo/Txt_ServerName");
		imgServerStatus = UGUITool.GetChildControl<Image>(gameObject, "Go_ChooseServer/Go_ServerInfo/Img_Status");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
		DrawServerInfo();
		// Drawing before subscribing fills the fields at once; later selections redraw through
		// this handler.
		Singleton<LoginMgr>.Instance.SetSelectedServerEvent += DrawServerInfo;
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		// The listener added on each open is cleared in OnPreClose, so reopening does not stack
		// click handlers.
		btnServerChoose.onClick.AddListener(BtnServerChoose_OnClick);
	}

	protected override void OnPreClose()
	{
		Singleton<LoginMgr>.Instance.SetSelectedServerEvent -= DrawServerInfo;
		btnServerChoose.onClick.RemoveAllListeners();
		base.OnPreClose();
	}

	/// <summary>
	/// 选择服务器按钮点击
	/// </summary>
	private void BtnServerChoose_OnClick()
	{
		// Before server info is fetched the click only shows a wait tip.
		if (Singleton<LoginMgr>.Instance.IsAlreadyGetServerInfo())
		{
			Singleton<LoginMgr>.Instance.RefreshServerList(() =>
			{
				// The biz is built inside the callback, after RefreshServerList completes, so it
				// holds the refreshed lists.
				ServerSelectedBiz biz = new ServerSelectedBiz(Singleton<LoginMgr>.Instance.allServerList,
					Singleton<LoginMgr>.Instance.recommendServerList,
					Singleton<LoginMgr>.Instance.recentServerList,
					Singleton<LoginMgr>.Instance.recentRoleServer);
				Singleton<UIWindowController>.Instance.OpenWindow("ServerSelectedWin", biz, null);
			});
		}
		else
		{
			GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
		}
	}

	/// <summary>
	/// 显示服务器信息
	/// </summary>
	private void DrawServerInfo()
	{
		ServerStateData _currentServer = Singleton<LoginMgr>.Instance.selectedServer;
		// With no selected server the fields keep their previous content.
		if (!string.IsNullOrEmpty(_currentServer.id))
		{
			txtServerId.text = _currentServer.id;
			txtServerName.text = _currentServer.na;
			ServerState state = (ServerState)_currentServer.lo;
			switch (state)
			{
				case ServerState.None:
					imgServerStatus.gameObject.SetActive(false);
					break;
				case ServerState.Maintain:
					imgServerStatus.gameObject.SetActive(true);
					RefIcon.SetSprite(imgServerStatus, "ServerState_Maintain");
					break;
				case ServerState.Hot:
					imgServerStatus.gameObject.SetActive(true);
					RefIcon.SetSprite(imgServerStatus, "ServerState_Hot");
					break;
				case ServerState.New:
					imgServerStatus.gameObject.SetActive(true);
					RefIcon.SetSprite(imgServerStatus, "ServerState_New");
					break;
				case ServerState.Other:
					imgServerStatus.gameObject.SetActive(true);
					RefIcon.SetSprite(imgServerStatus, "ServerState_Other");
					break;
			}
		}
	}
}
