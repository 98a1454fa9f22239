/// <summary>
/// 通用建筑升级biz
/// </summary>
public class GeneralBuildingUpgradeBiz : BuildingUpgradeBiz 
{
    //属性

    //构造
    public GeneralBuildingUpgradeBiz(BuildingData _data) 
        : base(_data)
    {

    }

    

    //方法
}
