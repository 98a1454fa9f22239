/// <summary>
/// 校验码：CRC16（CCITT，多项式 0x1021，初值 0xFFFF）
/// </summary>
public class CRC
{
    /// <summary>
    /// Works most significant bit first: each byte is XORed into the high half of the register,
    /// then eight left shifts each XOR in the polynomial whenever the bit shifted out was set.
    /// Empty input returns the starting value unchanged.
    /// </summary>
    public static ushort CRC16(byte[] _bytes)
    {
        ushort crc = 0xFFFF;
        for (int i = 0; i < _bytes.Length; i++)
        {
            crc ^= (ushort)(_bytes[i] << 8);
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
        }
        return crc;
    }

    /// <summary>
    /// 十六进制的 CRC16，4位大写
    /// </summary>
    public static string CRC16Str(byte[] _bytes)
    {
        // X4 pads with zeros, so a checksum of 0xA3 prints as 00A3.
        return CRC16(_bytes).ToString("X4");
    }
}
