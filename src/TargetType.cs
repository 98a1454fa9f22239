/// <summary>
/// None is 0, the value of an unset TargetType field.
/// </summary>
public enum TargetType
{
    None,
    Self,//自己
    Enemy,//敌人
    Ground,//地面
}
