/*
 * Reads city buildings, all of them or by type, and tries to get the one being upgraded.
 */
using System.Collections.Generic;

public interface IMainCityData
{
    List<BuildingData> GetAllBuildingData(); // 获取所有建筑数据
    BuildingData GetBuildingData(BuildingType _type);
    bool TryGetUpgradingBuilding(out BuildingData _buildingData);
}
