/*
 * Sorts the server list received at login into views for a selection screen and checks whether a
 * chosen server can be entered. The constructor does all the work once. It builds id lists from
 * the recommended and recent address lists and from a comma-separated role string, splits the full
 * list into groups, sorts them and counts pages of ten. Later calls only read these lists.
 * GetServerGroup and MaskServerGroupTitle page through the sorted full list using
 * SERVERGROUP_CAPACITY. A successful selection is passed on to LoginMgr.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerSelectedBiz : CatBizBase
{
	public const int SERVERGROUP_CAPACITY = 10;

	private List<ServerStateData> allServerStateList;
	private List<ServerStateData> recommondServerStateList;
	private List<ServerStateData> recentServerStateList;
	private List<ServerStateData> recentRoleServerStateList;
	private List<ServerStateData> otherServerStateList;

	private List<string> recommendServerIdList;

	//Addresss
	private List<ServerAddressData> recommondServerPathList;
	private List<ServerAddressData> recentServerPathList;

	private int serverGroupCount;

	private string selectedServerId = string.Empty;

	#region public interface function

	/// <summary>
	/// The caller's server list is kept as is, so the SortServer call below reorders the caller's
	/// own list in place.
	/// </summary>
	public ServerSelectedBiz(List<ServerStateData> _serverList, List<ServerAddressData> _recommendList, List<ServerAddressData> _recentList, string _recentRoleServerList) {
		allServerStateList = _serverList;
		recommondServerPathList = _recommendList;
		recentServerPathList = _recentList;
		recommondServerStateList = new List<ServerStateData>();
		recentServerStateList = new List<ServerStateData>();
		recentRoleServerStateList = new List<ServerStateData>();
		otherServerStateList = new List<ServerStateData>();
		List<string> recentRoleServerIDList = new List<string>();
		if (!string.IsNullOrEmpty(_recentRoleServerList)) {
			// Ids are split on commas with no trimming, so they must match server ids exactly; for
			// example "3,7" gives "3" and "7".
			recentRoleServerIDList = new List<string>(_recentRoleServerList.Split(','));
		}
		recommendServerIdList = new List<string>();
		for (int i = 0;i < recommondServerPathList.Count;i++) {
			recommendServerIdList.Add(recommondServerPathList[i].id);
		}

		List<string> recentAddressIDList = new List<string>();
		for (int i = 0; i < recentServerPathList.Count; i++) {
			recentAddressIDList.Add(recentServerPathList[i].id);
		}

		// 按照所有的区划传过来的列表的顺序进行构造
		for (int i = 0; i < allServerStateList.Count; ++i ) {
			// Recent servers keep the order of the full list, not the order of the recent address
			// list, and they are not sorted later.
			if (recentAddressIDList.Contains(allServerStateList[i].id)) {
				recentServerStateList.Add(allServerStateList[i]);
			}

			// Every server goes into exactly one of two lists: the recent-role list or the other
			// list.
			if (recentRoleServerIDList.Contains(allServerStateList[i].id)) {
				recentRoleServerStateList.Add(allServerStateList[i]);
			} else {
				otherServerStateList.Add(allServerStateList[i]);
			}
		}
		SortServer(recentRoleServerStateList);
		SortServer(otherServerStateList);
		SortServer(allServerStateList);

		CalServerGroupCount();
	}

	public string SelectedServerId {
		get {
			return selectedServerId;
		}
	}

	public int ServerCount {
		get {
			if (allServerStateList == null)
				return 0;

			return allServerStateList.Count;
		}
	}

	public int ServerGroupCount {
		get {
			return serverGroupCount;
		}
	}

	/// <summary>
	/// Sets the selected server.
	/// </summary>
	public bool SetSelectedServer(string _serverId, out int _errorId) {
		bool isSuccess = false;

		_errorId = -1;
		ServerStateData serverData = GetServerData(_serverId);

		// New and Hot succeed with _errorId -1. None fails with 0, Maintain fails with the state
		// value itself and Other fails with 4. A value that matches no case fails with -1.
		switch ((ServerState)serverData.lo) {
			case ServerState.None:
				isSuccess = false;
				_errorId = 0;
				break;

			case ServerState.New:
				isSuccess = true;
				break;

			case ServerState.Maintain:
				isSuccess = false;
				_errorId = serverData.lo;
				break;

			case ServerState.Hot:
				isSuccess = true;
				break;

			case ServerState.Other:
				isSuccess = false;
				_errorId = 4;
				break;
		}

		if (isSuccess) {
			Singleton<LoginMgr>.Instance.SetSelectedServer(_serverId);
		}

		return isSuccess;
	}

	/// <summary>
	/// Gets the server data.
	/// </summary>
	/// <returns>The server data.</returns>
	/// <param name="_id">Identifier.</param>
	public ServerStateData GetServerData(string _id) {
		// When no id matches, this freshly constructed value is returned.
		ServerStateData serverData = new ServerStateData();
		for (int i = 0; i < allServerStateList.Count; i++) {
			if (allServerStateList[i].id.Equals(_id)) {
				serverData = allServerStateList[i];
				break;
			}
		}
		return serverData;
	}

	/// <summary>
	/// Gets the server group.
	/// </summary>
	public ServerStateData[] GetServerGroup(int _groupId) {
		ServerStateData[] serverData; 

		// With 23 servers, group 2 gives startIndex 20 and count min(10, 3) = 3. The group must be
		// below ServerGroupCount, or GetRange throws.
		int startIndex = _groupId * SERVERGROUP_CAPACITY;
		int count = Mathf.Min(SERVERGROUP_CAPACITY, allServerStateList.Count - startIndex);

		serverData = allServerStateList.GetRange(startIndex, count).ToArray();

		return serverData;
	}

	/// <summary>
	/// Gets the recent login server.
	/// </summary>
	public ServerStateData[] GetRecentLoginServer() {
		ServerStateData[] serverData = recentServerStateList.ToArray();

		return serverData;
	}

	public bool IsRecommend(string _serverId) {
		return recommendServerIdList.Contains(_serverId);
	}

	#endregion

	#region private help function

	/// <summary>
	/// Sorts the server.
	/// </summary>
	private void SortServer(List<ServerStateData> _serverList) {
		// Sorts by so in ascending order: -1 when a.so is smaller, 1 when it is larger, 0 when
		// they are equal.
		_serverList.Sort((a, b) => a.so >= b.so ? (a.so <= b.so) ? 0 : 1 : -1);
	}

	/// <summary>
	/// Cals the server group count.
	/// </summary>
	private void CalServerGroupCount() {
		// Rounds up: 23 servers give 2, plus 1 for the remainder, so 3 groups. 20 servers give 2,
		// and an empty list gives 0.
		serverGroupCount = allServerStateList.Count / SERVERGROUP_CAPACITY;
		if (allServerStateList.Count % SERVERGROUP_CAPACITY > 0) {
			serverGroupCount++;
		}
	}

	/// <summary>
	/// Masks the server group title.
	/// </summary>
	public static string MaskServerGroupTitle(int _groupIndex, int _serverCount) {
		string strTitle = string.Empty;
		// Ranges start at 1 and stop at the server count. Group 2 with 23 servers gives 21 and
		// min(30, 23) = 23, so "21—23". With 21 servers both ends are 21, so only "21" is shown.
		int minRangeVal = _groupIndex * SERVERGROUP_CAPACITY + 1;
		int maxRangeVal = Mathf.Min(minRangeVal + SERVERGROUP_CAPACITY - 1, _serverCount);
		if (minRangeVal == maxRangeVal) {
			strTitle = StringUtil.StringBuild(minRangeVal);
		} else {
			strTitle = StringUtil.StringBuild(minRangeVal, "—", maxRangeVal);
		}
		return strTitle;
	}

	#endregion
}
