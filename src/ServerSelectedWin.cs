/*
 * Server selection window: the left column lists server groups as toggles, and the right side
 * shows up to ten server panels for the chosen group or for the recent-login servers. AddSubscribe
 * takes the ServerSelectedBiz passed as the window's biz, then builds toggles and draws the newest
 * group. Toggle i shows group ServerGroupCount - (i + 1), so toggles list groups newest first. A
 * panel click asks biz to select its server and closes the window on success; the selected-server
 * event keeps the current-server header in sync while open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ServerSelectedWin : UIBaseWindow, IEscapeClickHandler
{
	//左侧区域
	GameObject goServerGroupTogList;
	//服务器组Toggle列表
	ToggleGroup togGroup;
	/// <summary>
	/// Toggle for the recent-login servers, found in the layout and not created at runtime.
	/// </summary>
	ServerGroupTogCtrl recentRoleServerGroup;
	/// <summary>
	/// Toggles instantiated at runtime, one per server group, kept across refreshes.
	/// </summary>
	List<ServerGroupTogCtrl> serverGroupTogList;
	//右侧区域
	GameObject goServerList;
	//服务器Panel
	ServerStateShowPanel[] serverShowPanelArray;
	//当前服务器信息
	Text txtCurrentServerId;
	Text txtCurrentServerName;
	Image imgCurrentSeverState;
	//服务器选择逻辑类
	ServerSelectedBiz biz;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		serverGroupTogList = new List<ServerGroupTogCtrl>();

		goServerList = transform.Find("Go_ServerSelected/Go_ScrollRect/Go_ServerList").gameObject;
		// Fixed at ten panels bound to children Go_ServerSelected_0 to Go_ServerSelected_9;
		// DrawServerInfo shows at most the first ten servers of any list.
		serverShowPanelArray = new ServerStateShowPanel[10];
		for (int i = 0; i < 10; i++)
		{
			serverShowPanelArray[i] = new ServerStateShowPanel();
			serverShowPanelArray[i].BindController(goServerList.transform.Find("Go_ServerSelected_" + i).gameObject);
		}

		goServerGroupTogList = transform.Find("Go_ServerSelected/Go_ServerClassification/Go_List").gameObject;
		togGroup = goServerGroupTogList.GetComponent<ToggleGroup>();
		recentRoleServerGroup = UGUITool.GetChildControl<ServerGroupTogCtrl>(goServerGroupTogList, "Tog_LastLogin");

		txtCurrentServerId = UGUITool.GetChildControl<Text>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Txt_Server");
		txtCurrentServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Txt_Name");
		imgCurrentSeverState = UGUITool.GetChildControl<Image>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Img_Status");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		// windowBiz must be a ServerSelectedBiz, as ServerShowWin passes; building the UI here
		// means biz exists before any drawing.
		biz = (ServerSelectedBiz)windowBiz;
		InitWinInfo();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		// Added after open and removed in OnPreClose, so each open holds one handler.
		Singleton<LoginMgr>.Instance.SetSelectedServerEvent += RefreshCurrentServerInfo;
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();
		Singleton<LoginMgr>.Instance.SetSelectedServerEvent -= RefreshCurrentServerInfo;
	}

	/// <summary>
	/// 初始化界面信息
	/// </summary>
	private void InitWinInfo()
	{
		// The recent-login toggle shows only when the recent list has servers.
		if (biz.GetRecentLoginServer().Length == 0)
		{
			recentRoleServerGroup.gameObject.SetActive(false);
		}
		else
		{
			recentRoleServerGroup.gameObject.SetActive(true);
			recentRoleServerGroup.SetToggleEvent(OnSelectedRecentServer);
		}

		CreateServerGroupTogCtrl();
		InitServerGroupTogCtrlState();


		// Draws the group with the highest index, the one toggle 0 stands for; with zero groups
		// the empty array hides every panel.
		ServerStateData[] lastGroup = biz.ServerGroupCount > 0 ? biz.GetServerGroup(biz.ServerGroupCount - 1) : new ServerStateData[0];
		DrawServerInfo(lastGroup);

		RefreshCurrentServerInfo();
	}

	/// <summary>
	/// 创建服务器组控件
	/// </summary>
	private void CreateServerGroupTogCtrl()
	{
		//服务器组最近登录只有一个，控制不创建
		int needCreateCount = biz.ServerGroupCount - serverGroupTogList.Count;
		if (needCreateCount > 0)
		{
			GameObject go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Tog_ServerClassification");
			GameObject instance = null;
			ServerGroupTogCtrl instance_togCtrl = null;
			for (int i = 0; i < needCreateCount; i++)
			{
				instance = UnityEngine.Object.Instantiate(go) as GameObject;
				instance_togCtrl = instance.GetComponent<ServerGroupTogCtrl>();
				serverGroupTogList.Add(instance_togCtrl);
				// Position, rotation and scale are reset after reparenting so a new toggle sits
				// under the list.
				instance_togCtrl.transform.SetParent(goServerGroupTogList.transform);
				instance_togCtrl.transform.localPosition = Vector3.zero;
				instance_togCtrl.transform.localRotation = Quaternion.identity;
				instance_togCtrl.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// 设置服务器组控制类状态
	/// </summary>
	private void InitServerGroupTogCtrlState()
	{
		for (int i = 0; i < serverGroupTogList.Count; i++)
		{
			if (i < biz.ServerGroupCount)
			{
				serverGroupTogList[i].gameObject.SetActive(i < biz.ServerGroupCount);
				serverGroupTogList[i].SetToggleGroup(togGroup);
				// Reversed mapping: with 3 groups toggle 0 gets group 2 and toggle 2 gets group 0.
				serverGroupTogList[i].SetGroupIndex(biz.ServerGroupCount - (i + 1));
				serverGroupTogList[i].SetToggleEvent(OnSelectedServerGroup);
				string title = ServerSelectedBiz.MaskServerGroupTitle(biz.ServerGroupCount - (i + 1), biz.ServerCount);
				serverGroupTogList[i].SetTitle(title);
				if (i == 0)
				{
					// Switching on the first toggle selects the newest group, matching the panel
					// drawn in InitWinInfo.
					serverGroupTogList[i].toggle.isOn = true;
				}
			}
			else
			{
				// A surplus toggle is destroyed and removed from serverGroupTogList.
				GameObject.Destroy(serverGroupTogList[i].gameObject);
				serverGroupTogList.RemoveAt(i);
				// Stepping i back after RemoveAt makes the next element, now at the same index,
				// get checked too.
				i--;
			}
		}
	}

	/// <summary>
	/// 选中最近登录服的角色服务器
	/// </summary>
	private void OnSelectedRecentServer()
	{
		ServerStateData[] serverData = biz.GetRecentLoginServer();
		DrawServerInfo(serverData);
	}

	/// <summary>
	/// 服务器组的Toggle选中
	/// </summary>
	/// <param name="_groupIndex">服务器组的索引</param>
	private void OnSelectedServerGroup(int _groupIndex)
	{
		ServerStateData[] serverData = biz.GetServerGroup(_groupIndex);
		DrawServerInfo(serverData);
	}

	/// <summary>
	/// 显示服务器控件
	/// </summary>
	/// <param name="_serverArray">服务器数据</param>
	private void DrawServerInfo(ServerStateData[] _serverArray)
	{
		// Locals reused across the loop; every drawn panel gets the Normal select state.
		string serial = string.Empty;
		string name = string.Empty; 
		ServerState state = ServerState.None;
		bool isRecomend = false;
		//只是用到显示正常服务器的显示,选中与锁定不予处理
		ServerSelectedWin.ServerStateShowPanel.SelectedState showState = ServerStateShowPanel.SelectedState.Normal;
		for (int i = 0; i < serverShowPanelArray.Length; i++)
		{
			// Panels past the array length are hidden, so a short group leaves no stale entries.
			if (i < _serverArray.Length)
			{
				serverShowPanelArray[i].SetActive(true);
				serverShowPanelArray[i].Init(_serverArray[i].id, biz);
				serverShowPanelArray[i].SetClickEvent();
				serial = _serverArray[i].id;
				name = _serverArray[i].na;
				// The raw lo value is cast to ServerState; a value matching no case below leaves
				// the status icon as it was.
				state = (ServerState)_serverArray[i].lo;
				isRecomend = biz.IsRecommend(serial);
				serverShowPanelArray[i].DisplayServerInfo(serial, name, state, isRecomend, showState);
			}
			else
			{
				serverShowPanelArray[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// 刷新当前服务器
	/// </summary>
	private void RefreshCurrentServerInfo()
	{
		ServerStateData _currentServer = Singleton<LoginMgr>.Instance.selectedServer;
		// An empty id means no server is selected yet, and the header keeps its previous text.
		if (string.IsNullOrEmpty(_currentServer.id))
			return;
		txtCurrentServerId.text = _currentServer.id;
		txtCurrentServerName.text = _currentServer.na;
		ServerState state = (ServerState)_currentServer.lo;
		switch (state)
		{
			case ServerState.None:
				imgCurrentSeverState.gameObject.SetActive(false);
				break;
			case ServerState.Maintain:
				imgCurrentSeverState.gameObject.SetActive(true);
				RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Maintain");
				break;
			case ServerState.Hot:
				imgCurrentSeverState.gameObject.SetActive(true);
				RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Hot");
				break;
			case ServerState.New:
				imgCurrentSeverState.gameObject.SetActive(true);
				RefIcon.SetSprite(imgCurrentSeverState, "ServerState_New");
				break;
			case ServerState.Other:
				imgCurrentSeverState.gameObject.SetActive(true);
				RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Other");
				break;
		}
	}

	public bool OnEscapeClick()
	{
		// Closes only in the Opened state and returns whether it handled the escape click.
		if (windowState == WindowState.Opened)
		{
			Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 服务器多状态面板
	/// </summary>
	class ServerStateShowPanel
	{
		#region 面板状态
		//选择状态
		public enum SelectedState
		{
			Normal,
			Selected,
			Lock,
		}
		#endregion

		private string serverId;
		private ServerSelectedBiz biz;

		private GameObject parent;
		private Button btnSelect;

		private Image imgNormal;
		private Image imgSelected;
		private Image imgLock;
		private Image imgReconmend;
		private Image imgState;

		private Text txtServerSerialNumber;
		private Text txtServerName;

		/// <summary>
		/// 绑定控制
		/// </summary>
		/// <param name="_parent"></param>
		public void BindController(GameObject _parent)
		{
			parent = _parent;
			btnSelect = _parent.GetComponent<Button>();
			imgNormal = UGUITool.GetChildControl<Image>(_parent, "Img_Bg_Idle");
			imgSelected = UGUITool.GetChildControl<Image>(_parent, "Img_Bg_Selected");
			imgLock = UGUITool.GetChildControl<Image>(_parent, "Img_Bg_Lock");
			imgReconmend = UGUITool.GetChildControl<Image>(_parent, "Img_Recommend");
			imgState = UGUITool.GetChildControl<Image>(_parent, "Img_Status");
			txtServerSerialNumber = UGUITool.GetChildControl<Text>(_parent, "Txt_Server");
			txtServerName = UGUITool.GetChildControl<Text>(_parent, "Txt_Name");
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="_id">服务器Id</param>
		/// <param name="_biz">BizLogic</param>
		public void Init(string _id, ServerSelectedBiz _biz)
		{
			serverId = _id;
			biz = _biz;
		}

		/// <summary>
		/// 设置按钮点击事件
		/// </summary>
		public void SetClickEvent()
		{
			btnSelect.onClick.RemoveAllListeners();
			btnSelect.onClick.AddListener(SelectServer);
		}

		/// <summary>
		/// 移除按钮点击事件
		/// </summary>
		public void RemoveClickEvent()
		{
			btnSelect.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// 服务器信息显示
		/// </summary>
		/// <param name="_value">显示控制</param>
		public void SetActive(bool _value)
		{
			parent.SetActive(_value);
		}

		/// <summary>
		/// 显示服务器信息
		/// </summary>
		/// <param name="_serialNumber">服务器Id</param>
		/// <param name="_name">服务器名</param>
		/// <param name="_serverState">服务器状态,维护，火爆，新，其他</param>
		/// <param name="_isRecommend">是否推荐标志</param>
		/// <param name="_selectState">选中状态，普通，选中，无法选中</param>
		public void DisplayServerInfo(string _serialNumber, string _name, ServerState _serverState, bool _isRecommend, SelectedState _selectState)
		{
			txtServerSerialNumber.text = _serialNumber;
			txtServerName.text = _name;
			RefreshServerState(_serverState);
			imgReconmend.gameObject.SetActive(_isRecommend);
			RefreshSelectState(_selectState);
		}

		/// <summary>
		/// 服务器选中操作
		/// </summary>
		/// <param name="_state">选中状态</param>
		public void RefreshSelectState(SelectedState _state)
		{
			// Shows one of the three background images matching the state and hides the other two.
			switch (_state)
			{
				case SelectedState.Normal:
					imgNormal.gameObject.SetActive(true);
					imgSelected.gameObject.SetActive(false);
					imgLock.gameObject.SetActive(false);
					break;
				case SelectedState.Selected:
					imgNormal.gameObject.SetActive(false);
					imgSelected.gameObject.SetActive(true);
					imgLock.gameObject.SetActive(false);
					break;
				case SelectedState.Lock:
					imgNormal.gameObject.SetActive(false);
					imgSelected.gameObject.SetActive(false);
					imgLock.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// 服务器状态
		/// </summary>
		/// <param name="_state">服务器状态</param>
		private void RefreshServerState(ServerState _state)
		{
			switch (_state)
			{
				case ServerState.None:
					imgState.gameObject.SetActive(false);
					break;
				case ServerState.Maintain:
					imgState.gameObject.SetActive(true);
					RefIcon.SetSprite(imgState, "ServerState_Maintain");
					break;
				case ServerState.Hot:
					imgState.gameObject.SetActive(true);
					RefIcon.SetSprite(imgState, "ServerState_Hot");
					break;
				case ServerState.New:
					imgState.gameObject.SetActive(true);
					RefIcon.SetSprite(imgState, "ServerState_New");
					break;
				case ServerState.Other:
					imgState.gameObject.SetActive(true);
					RefIcon.SetSprite(imgState, "ServerState_Other");
					break;
			}
		}

		/// <summary>
		/// 服务器选中操作
		/// </summary>
		private void SelectServer()
		{
			int reason = 0;
			// On failure the window stays open; reason codes 0 and 4 share one message key, and
			// codes with no case show no message.
			if (!biz.SetSelectedServer(serverId, out reason))
			{
				switch (reason)
				{
					case 0:
						GameMessage.TipsMessage(GameMessage.GetLang("serverbug"));
						break;
					case 1:
						GameMessage.TipsMessage(GameMessage.GetLang("serverservice"));
						break;
					case 4:
						GameMessage.TipsMessage(GameMessage.GetLang("serverbug"));
						break;
				}
				return;
			}
			else
			{
				// A successful selection closes the selection window by name.
				Singleton<UIWindowController>.Instance.CloseWindow("ServerSelectedWin");
			}
		}
	}
}
