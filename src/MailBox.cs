/// <summary>
/// 信箱
/// </summary>
public class MailBox : UnStableBuilding
{
    //属性

    //构造
    public MailBox(BuildingData _bData)
        : base(_bData)
    {

    }

    //方法
}
