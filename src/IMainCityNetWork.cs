/*
 * Building requests for unlock, upgrade, fast upgrade with an Action<int,int> callback, stationing
 * four hero ids under a StationType, and station rewards, plus loaders for base data and
 * remaining-time timers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using NetClient;

public interface IMainCityNetWork
{
    void RequestBuildingUnLock(ushort _buildingId, Action _callBack);
    void RequestBuildingUpgrade(ushort _biztype, Action _callBack);
    void RequestFastBuildingUpgrade(ushort _biztype,Action<int,int> _callBack);
    void RequestBuildingStation(int _buildingId,int _hero01,int _hero02,int _hero03,int _hero04,StationType _model , Action<bool> _callBack);
    void RequestGetStationReward(int _buildingId, Action<bool> _callBack);
    void SetBuildingBaseData(string _info);
    void SetBuildingTimerData( List<NetClient.MsgRemainTime> _timeList);
}
