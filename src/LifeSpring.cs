/// <summary>
/// 生命之泉
/// </summary>
public class LifeSpring : StationBuilding 
{
    //属性

    //构造
    public LifeSpring(BuildingData _bData) 
        : base(_bData)
    {

    }

    //方法
}
