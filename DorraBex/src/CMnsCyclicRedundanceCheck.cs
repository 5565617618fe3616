/// <summary>
/// CMnsCyclicRedundanceCheck calculates the CRC check sum of data packages
/// </summary>
public class CMnsCyclicRedundanceCheck
{
    public static ushort usicrc1(ushort usiCRC, byte ucOne)
    {
        // Bitwise CRC step with polynomial 0x1021, processing the byte most significant bit first.
        // The byte is placed in the high half of the register before the eight shifts. To check a
        // packet, the running value is passed back in for each byte in turn.
        ushort crc = (ushort)((ucOne << 8) ^ usiCRC);
        for (int bit = 0; bit < 8; bit++)
        {
            // When the top bit is set it is shifted out and the polynomial is folded in. The cast
            // back to ushort drops the bit that moved past bit 15.
            if ((crc & 0x8000) != 0)
            {
                crc = (ushort)((crc << 1) ^ 0x1021);
            }
            else
            {
                crc = (ushort)(crc << 1);
            }
        }
        return crc;
    }
}
