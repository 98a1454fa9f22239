/// <summary>
/// 无限滚动用的连续整数窗口：窗口内的值从小到大排列，可以在[min, max]范围内整体向两端移动一格
/// </summary>
public class DQueue
{
    private int min;
    private int max;
    private int[] values;

    public DQueue(int _min, int _max, ref int[] _values)
    {
        this.min = _min;
        this.max = _max;
        this.values = _values;
    }

    public int[] Values
    {
        get { return values; }
    }

    /// <summary>
    /// 窗口的最大值还没到max
    /// </summary>
    public bool CanMin2Max()
    {
        return values.Length > 0 && values[values.Length - 1] < max;
    }

    /// <summary>
    /// 窗口的最小值还没到min
    /// </summary>
    public bool CanMax2Min()
    {
        return values.Length > 0 && values[0] > min;
    }

    /// <summary>
    /// 去掉最小值，在最大端补上下一个值，_value 为补上的值
    /// </summary>
    public bool Min2Max(out int _value)
    {
        _value = 0;
        if (!CanMin2Max())
        {
            return false;
        }
        _value = values[values.Length - 1] + 1;
        for (int i = 0; i < values.Length - 1; i++)
        {
            values[i] = values[i + 1];
        }
        values[values.Length - 1] = _value;
        return true;
    }

    /// <summary>
    /// 去掉最大值，在最小端补上前一个值，_value 为补上的值
    /// </summary>
    public bool Max2Min(out int _value)
    {
        _value = 0;
        if (!CanMax2Min())
        {
            return false;
        }
        _value = values[0] - 1;
        for (int i = values.Length - 1; i > 0; i--)
        {
            values[i] = values[i - 1];
        }
        values[0] = _value;
        return true;
    }
}
