/*
 * Camp contract: request camp info for yourself or for another player id, read camp units and
 * buildings grouped by BuildType, commit building position changes, and collect UGC actor info
 * keyed by UGCActorType, which can be cleared.
 */
using System.Collections.Generic;
using NetClient;

public interface ICampBattleInterface
{
    void RequestCampInfo(bool self, int playerId);
    List<CampUnitData> GetCampInfo();

    void SetCampList(List<CampUnitData> campList);
    List<CampBuildingData> GetAllBuildingByType(BuildType buildType);
    Dictionary<BuildType, List<CampBuildingData>> GetAllBuildingData();

    void CommitCampChange(List<UGCBuildingPositionInfo> curPosInfo);

    Dictionary<int, string> GetSerializeCampInfo();

    void AddActorInfo(UGCActorType ugcActorType, ActorInfo actorInfo);

    Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict();

    void ClearUGCMapActorInfoDict();
}
