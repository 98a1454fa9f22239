/*
 * Holds the camp currently being viewed and the actors registered during a UGC battle.
 * RequestCampInfo switches the target and empties the slot list, which stays empty until
 * SetCampList or CommitCampChange provides a new one. The building queries and the serializer all
 * read that list and skip empty slots. Actor lists are kept per actor type; they grow through
 * AddActorInfo and are emptied only by Init or ClearUGCMapActorInfoDict.
 */
using System.Collections.Generic;

/// <summary>
/// 营地数据：营地里各建筑位上的建筑，以及UGC战斗中按类型登记的角色。
/// </summary>
public class CampBattleModel : ICampBattleInterface, IPersistent
{
    private bool mIsSelf;
    private int mPlayerId;
    private List<CampUnitData> mCampList = new List<CampUnitData>();
    private Dictionary<UGCActorType, List<ActorInfo>> mActorInfoDict = new Dictionary<UGCActorType, List<ActorInfo>>();

    public void Init()
    {
        mCampList.Clear();
        mActorInfoDict.Clear();
    }

    /// <summary>
    /// 切换查看的营地(自己的或某个玩家的)，之前的营地数据作废，等SetCampList填入
    /// </summary>
    public void RequestCampInfo(bool self, int playerId)
    {
        mIsSelf = self;
        mPlayerId = playerId;
        // The old slots are dropped at once, so nothing from the previous camp is shown while the
        // new list is awaited.
        mCampList.Clear();
    }

    public List<CampUnitData> GetCampInfo()
    {
        return mCampList;
    }

    public void SetCampList(List<CampUnitData> campList)
    {
        // Keeps the caller's list object itself, so any later change the caller makes to that list
        // shows up here.
        mCampList = campList;
    }

    public List<CampBuildingData> GetAllBuildingByType(BuildType buildType)
    {
        List<CampBuildingData> result;
        // Rebuilds the full type map on every call; a type with no buildings gets a new empty list
        // that is not stored anywhere.
        if (!GetAllBuildingData().TryGetValue(buildType, out result))
        {
            result = new List<CampBuildingData>();
        }
        return result;
    }

    public Dictionary<BuildType, List<CampBuildingData>> GetAllBuildingData()
    {
        Dictionary<BuildType, List<CampBuildingData>> result = new Dictionary<BuildType, List<CampBuildingData>>();
        for (int i = 0; i < mCampList.Count; i++)
        {
            CampBuildingData building = mCampList[i].mBuilding;
            // Empty slots hold a null building and are left out of the map.
            if (building == null)
            {
                continue;
            }
            if (!result.ContainsKey(building.mBuildType))
            {
                result.Add(building.mBuildType, new List<CampBuildingData>());
            }
            result[building.mBuildType].Add(building);
        }
        return result;
    }

    /// <summary>
    /// 把编辑后的建筑位写回营地数据，空位的建筑为null
    /// </summary>
    public void CommitCampChange(List<UGCBuildingPositionInfo> curPosInfo)
    {
        // Builds a new list in curPosInfo's order and swaps it in, so the previous list object is
        // never modified.
        List<CampUnitData> campList = new List<CampUnitData>();
        for (int i = 0; i < curPosInfo.Count; i++)
        {
            UGCBuildingData data = curPosInfo[i].mUGCBuildingData.Value;
            // Copies the level's current value, so later level changes on the UGC data do not
            // reach the committed camp.
            CampBuildingData building = data == null ? null : new CampBuildingData(data.mBuildType, data.mBuildingClass, data.mNum, data.mLevel.Value);
            campList.Add(new CampUnitData(curPosInfo[i].mPosId, building));
        }
        mCampList = campList;
    }

    /// <summary>
    /// 位置id -> "建筑类型_建筑类别_等级"，空位不写
    /// </summary>
    public Dictionary<int, string> GetSerializeCampInfo()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        for (int i = 0; i < mCampList.Count; i++)
        {
            CampBuildingData building = mCampList[i].mBuilding;
            if (building != null)
            {
                // A slot at position 3 with build type value 2, class 5 and level 7 is written as
                // "2_5_7". If two slots share a position id, the later one overwrites the earlier.
                result[mCampList[i].mPosId] = string.Format("{0}_{1}_{2}", (int)building.mBuildType, building.mBuildingClass, building.mLevel.Value);
            }
        }
        return result;
    }

    public void AddActorInfo(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        if (!mActorInfoDict.ContainsKey(ugcActorType))
        {
            mActorInfoDict.Add(ugcActorType, new List<ActorInfo>());
        }
        // Duplicates are kept: adding the same actor twice lists it twice under its type.
        mActorInfoDict[ugcActorType].Add(actorInfo);
    }

    public Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict()
    {
        return mActorInfoDict;
    }

    public void ClearUGCMapActorInfoDict()
    {
        mActorInfoDict.Clear();
    }
}
