/*
 * Loads draw base data from a string and timers from remain-time messages, and sends hero draws
 * with a result-list callback.
 */
using System;
using System.Collections.Generic;
using NetClient;

public interface ILuckDrawNetwork
{
    void AddLuckDrawBaseData(string _infoString);
    void AddLuckDrawTimerData(List<NetClient.MsgRemainTime> _timerList);
    void Send_DrawHero(byte _etype, byte _times, bool _fress, Action<List<LuckDrawResultInfo>> _onRecvDrawHero);
}
