/*
 * Declares the callback signatures used for change notifications and pointer presses; IShopData
 * and IUGCMapInterface take several of them as subscription arguments. The list-carrying ones hand
 * subscribers the new collection, while the parameterless ones only signal a change and leave
 * reading the state to the subscriber.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

public delegate void OnArenaBonusShopInfoChange(List<Good> goodList);
public delegate void OnArenaRecordChange(List<ArenaRecordData> arenaRecordList);
public delegate void OnArenaReputationShopInfoChange(List<Good> goodList);
public delegate void OnAsyncArenaSwipeDataChange();
public delegate void OnAsyncArenaTeamInfoChange();
public delegate void OnCancelPress();
public delegate void OnCloudNumChange(int num);
public delegate void OnConvenientBuyShopInfoChange(List<Good> goodList);
public delegate void OnFriendListChange();
public delegate void OnIdsChange(List<int> ids);
public delegate void OnMyRankChange();
public delegate void OnMyTeamListChange(List<int> myTeamList);
/// <summary>
/// Adds an integer rank to the pointer event, so one handler can tell which ranked entry was
/// pressed.
/// </summary>
public delegate void OnOppPress(PointerEventData eventData, int rank);
public delegate void OnOpponentListChange();
public delegate void OnPressDelegate(PointerEventData eventData);
public delegate void OnReputationShopInfoChange(List<Good> goodList);
public delegate void OnUGCOpponentListChange(List<UGCSceneOpponentInfo> infoList);
public delegate void OnVoidDelegate();
