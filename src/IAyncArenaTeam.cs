using System.Collections.Generic;
using UnityEngine;
using NetClient;

/// <summary>
/// Returns arena actor info for one fighter side and stores the current team power.
/// </summary>
public interface IAyncArenaTeam
{
    List<AsyPlayInfo> GetPvpActorInfo(EFighterType _type);
    void SetCurTeamPower(int _power);
}
