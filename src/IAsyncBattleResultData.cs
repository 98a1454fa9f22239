/*
 * Handles arena fight results: a victory passes eight reward and rank numbers, a failure passes a
 * protocol message, and Send_GetResult posts player battle data; the draw count is an observable
 * ReactiveProperty.
 */
using System.Collections.Generic;
using UniRx;
using NetClient;

public interface IAsyncBattleResultData
{
    void GetAsyVictorInfo(int _prestige, int _gold, int _diamond, int _oldrank, int _newrank, int _oldGrade, int _newGrade, int _rankup);
    void GetAsyFailInfo(ArenaFightResultFail protoBodyfail);
    PlayerBattleData GetExport(long _heroid);
    int GetTeamAllInfo(List<AsyPlayInfo> _teaminfo, List<AsyPlayInfo> _myteaminfo);
    void Send_GetResult(PVPCompleteType _type, List<PlayerBattleData> _battleData);

    Dictionary<int, HeroEquip> GetEquiDraw();
    List<ItemStack> GetItemDraw();
    ReactiveProperty<int> GetDrawNum();
    void SetDrawNum(int _num);
}
