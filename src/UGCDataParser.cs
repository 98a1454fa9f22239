using System.Collections.Generic;

/// <summary>
/// UGC阵型数据的按位解析：数据以位列表(每项0或1)传递，高位在前。
/// </summary>
public static class UGCDataParser
{
    /// <summary>
    /// 从位列表头部取出size位组成无符号数，取出的位从列表中移除
    /// </summary>
    public static uint CovertBits(List<int> _bits, int size)
    {
        if (_bits.Count < size)
        {
            CatDebugger.LogError(string.Format("UGCDataParser 位数不足 count = {0}, size = {1}", _bits.Count, size));
            size = _bits.Count;
        }
        uint value = 0;
        for (int i = 0; i < size; i++)
        {
            value = (value << 1) | (uint)(_bits[i] & 1);
        }
        _bits.RemoveRange(0, size);
        return value;
    }
}
