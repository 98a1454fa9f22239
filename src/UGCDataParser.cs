/*
 * Reads and writes a bit stream in which each list entry holds one bit, most significant bit
 * first. StringToBits expands Base64 text into 8 entries per byte. CovertBits then takes fields
 * from the front of the list, so fields must be read in the same order and with the same widths
 * they were written in with AppendBits. BitsToString packs the entries back into bytes and encodes
 * them as Base64.
 */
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
        // If too few bits are left, it logs an error and reads what remains. With 2 bits left and
        // size 5, a 2-bit value is returned and the list ends up empty.
        if (_bits.Count < size)
        {
            CatDebugger.LogError(string.Format("UGCDataParser 位数不足 count = {0}, size = {1}", _bits.Count, size));
            size = _bits.Count;
        }
        uint value = 0;
        for (int i = 0; i < size; i++)
        {
            // Only the low bit of each entry is used. For [1,0,1] and size 3 the value builds up
            // as 1, then 2, then 5.
            value = (value << 1) | (uint)(_bits[i] & 1);
        }
        // Consuming the bits from the front is what lets the next call read the following field.
        _bits.RemoveRange(0, size);
        return value;
    }

    /// <summary>
    /// 把value的低size位按高位在前追加到位列表
    /// </summary>
    public static void AppendBits(List<int> _bits, uint value, int size)
    {
        // Writes from bit size-1 down to bit 0. Value 5 with size 3 appends 1,0,1, and bits of
        // value at or above size are dropped.
        for (int i = size - 1; i >= 0; i--)
        {
            _bits.Add((int)((value >> i) & 1));
        }
    }

    /// <summary>
    /// 阵型字符串(Base64)转位列表，每个字节高位在前
    /// </summary>
    public static List<int> StringToBits(string _str)
    {
        List<int> bits = new List<int>();
        if (string.IsNullOrEmpty(_str))
        {
            return bits;
        }
        // Invalid Base64 makes Convert.FromBase64String throw a FormatException; a null or empty
        // string was already returned above as an empty list.
        byte[] bytes = System.Convert.FromBase64String(_str);
        for (int i = 0; i < bytes.Length; i++)
        {
            AppendBits(bits, bytes[i], 8);
        }
        return bits;
    }

    /// <summary>
    /// 位列表转阵型字符串(Base64)，末尾不足一字节的部分补0
    /// </summary>
    public static string BitsToString(List<int> _bits)
    {
        // Rounds up to whole bytes, so 10 bits need 2 bytes.
        byte[] bytes = new byte[(_bits.Count + 7) / 8];
        for (int i = 0; i < _bits.Count; i++)
        {
            if (_bits[i] != 0)
            {
                // Any nonzero entry counts as a 1. For example, bit 9 sets bytes[1] with 0x80 >> 1
                // = 0x40.
                bytes[i / 8] |= (byte)(0x80 >> (i % 8));
            }
        }
        return System.Convert.ToBase64String(bytes);
    }
}
