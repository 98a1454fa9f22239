/// <summary>
/// Five training attribute values that can be parsed from the server's comma-separated string,
/// zeroed, interpolated and added field by field.
/// </summary>
public struct HeroTrainResultData
{
    public int MaxHp;
    public int PhyAtt;
    public int MagicAtt;
    public int PhyDef;
    public int MagicDef;

    /// <summary>
    /// Expects at least five comma-separated integers in the order MaxHp, PhyAtt, MagicAtt, PhyDef,
    /// MagicDef. Fewer fields throw IndexOutOfRangeException, and non-numeric fields throw
    /// FormatException.
    /// </summary>
    public HeroTrainResultData(string _attrString)
    {
        string[] _attrArray = _attrString.Split(',');
        MaxHp = int.Parse(_attrArray[0]);
        PhyAtt = int.Parse(_attrArray[1]);
        MagicAtt = int.Parse(_attrArray[2]);
        PhyDef = int.Parse(_attrArray[3]);
        MagicDef = int.Parse(_attrArray[4]);
    }

    public void Reset()
    {
        MaxHp = 0;
        PhyAtt = 0;
        MagicAtt = 0;
        PhyDef = 0;
        MagicDef = 0;
    }

    /// <summary>
    /// Blends each field as a*(1-t)+b*t and truncates toward zero; t is not clamped. For example,
    /// MaxHp 100 to 200 at t=0.25 gives 125.
    /// </summary>
    public static HeroTrainResultData Lerp(HeroTrainResultData _a, HeroTrainResultData _b, float _t)
    {
        HeroTrainResultData _result;
        _result.MaxHp = (int)(_a.MaxHp * (1 - _t) + _b.MaxHp * _t);
        _result.PhyAtt = (int)(_a.PhyAtt * (1 - _t) + _b.PhyAtt * _t);
        _result.MagicAtt = (int)(_a.MagicAtt * (1 - _t) + _b.MagicAtt * _t);
        _result.PhyDef = (int)(_a.PhyDef * (1 - _t) + _b.PhyDef * _t);
        _result.MagicDef = (int)(_a.MagicDef * (1 - _t) + _b.MagicDef * _t);

        return _result;
    }

    /// <summary>
    /// Builds a new all-zero value on each read.
    /// </summary>
    public static HeroTrainResultData Zero
    {
        get
        {
            HeroTrainResultData zero = new HeroTrainResultData();
            return zero;
        }
    }

    public static HeroTrainResultData operator +(HeroTrainResultData _a, HeroTrainResultData _b)
    {
        HeroTrainResultData _c;
        _c.MaxHp = _a.MaxHp + _b.MaxHp;
        _c.PhyAtt = _a.PhyAtt + _b.PhyAtt;
        _c.MagicAtt = _a.MagicAtt + _b.MagicAtt;
        _c.PhyDef = _a.PhyDef + _b.PhyDef;
        _c.MagicDef = _a.MagicDef + _b.MagicDef;

        return _c;
    }
}
