/// <summary>
/// 无限滚动用的双端队列：在 [min, max] 范围内保存一段连续的值（每个可见格子一个）。
/// Min2Max 丢掉最小端、在最大端补上下一个值；Max2Min 反过来。
/// </summary>
public class DQueue
{
    private int min;
    private int max;
    /// <summary>
    /// The caller's array is stored, not copied, so every shift here changes the caller's array
    /// too. The shifts keep the values consecutive and ascending if they start that way.
    /// </summary>
    private int[] values;

    public DQueue(int _min, int _max, ref int[] _values)
    {
        min = _min;
        max = _max;
        values = _values;
    }

    public int[] Values
    {
        get { return values; }
    }

    public bool CanMin2Max()
    {
        // Only the last slot is checked against max, so the window stops once that slot equals
        // max.
        return values[values.Length - 1] < max;
    }

    public bool CanMax2Min()
    {
        return values[0] > min;
    }

    /// <summary>
    /// 窗口向最大端移动一格，_value 为新进入的值；到头时不动，_value 为当前最大值
    /// </summary>
    public bool Min2Max(out int _value)
    {
        int last = values.Length - 1;
        if (!CanMin2Max())
        {
            _value = values[last];
            return false;
        }
        // Example: values {3,4,5} with max 9 become {4,5,6}, and 6 is returned.
        for (int i = 0; i < last; i++)
        {
            values[i] = values[i + 1];
        }
        values[last] = values[last] + 1;
        _value = values[last];
        return true;
    }

    /// <summary>
    /// 窗口向最小端移动一格，_value 为新进入的值；到头时不动，_value 为当前最小值
    /// </summary>
    public bool Max2Min(out int _value)
    {
        if (!CanMax2Min())
        {
            _value = values[0];
            return false;
        }
        for (int i = values.Length - 1; i > 0; i--)
        {
            values[i] = values[i - 1];
        }
        values[0] = values[0] - 1;
        _value = values[0];
        return true;
    }
}
