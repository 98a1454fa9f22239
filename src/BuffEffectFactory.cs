// Buff效果生成工厂
public class BuffEffectFactory
{
    public BuffEffectFactory()
    {
    }
    public static BuffEffect Create(int _refDataId)
    {
        RefBuffInfo refData = RefBuffInfo.GetRefData(_refDataId);
        return Create(refData);
    }
    /// <summary>
    /// Every non-null record yields a CommonBuffEffect, so the id overload returns null whenever
    /// its lookup gives null.
    /// </summary>
    public static BuffEffect Create(RefBuffInfo _refData)
    {
        if (_refData == null)
        {
            return null;
        }
        return new CommonBuffEffect(_refData);
    }
}
