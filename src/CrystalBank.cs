
//水晶银行的业务类
public class CrystalBank : UnStableBuilding
{
    /// <summary>
    /// Passes the building data through to UnStableBuilding.
    /// </summary>
    public CrystalBank(BuildingData _data) : base(_data)
    {

    }
}

//水晶银行的业务参数类
public class CrystalBankBiz
{
    public CrystalBankBiz(int _level)
    {
    }
}
