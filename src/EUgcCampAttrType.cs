/// <summary>
/// 城堡编辑的阵营属性常量：None 即自己的基地(UGCCampAttr.owner)，自己触发的战斗不缩放属性。
/// </summary>
public static class EUgcCampAttrType
{
    public const UGCCampAttr None = UGCCampAttr.owner;
}
