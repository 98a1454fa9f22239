/// <summary>
/// 英雄殿
/// </summary>
public class HeroHall : UnStableBuilding
{
    //属性

    //构造
    public HeroHall(BuildingData _data)
        : base(_data)
    {

    }

    //方法
}
