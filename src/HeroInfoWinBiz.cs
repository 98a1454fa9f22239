/// <summary>
/// Carries which section of the hero info window to open: Type is fixed per instance, and the
/// static typeRecord holds the Type of the most recently constructed instance. Normal is an alias
/// of None, and both equal 0.
/// </summary>
public class HeroInfoWinBiz : CatBizBase
{
    public static HeroInfoWinBiz.FunctionType typeRecord
    {
        get;
        set;
    }

    public HeroInfoWinBiz(FunctionType _type = FunctionType.None)
    {
        Type = _type;
        typeRecord = Type;
    }

    public FunctionType Type
    {
        get;
        private set;
    }

    public enum FunctionType
    {
        None = 0,
        // 普通查看
        Normal = None,
        HeroDetail,
        HeroEquip,
        HeroSkill,
        HeroRune,
        UniqueEquip,
        HeroBreak,
    }
}
