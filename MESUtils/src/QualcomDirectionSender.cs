namespace Qualcomm.QMSL
{
    public static class QualcomDirectionSender
    {
        /// <summary>
        /// CRC-16/X-25 (reflected polynomial 0x8408, final XOR 0xFFFF) over the first length bytes,
        /// starting from seed; the two bytes come low byte first when lowByteFirst is 1.
        /// </summary>
        public static byte[] CalculateCRC16_X25(byte[] data, int length, int lowByteFirst, int seed)
        {
            int crc = seed & 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1;
                }
            }
            crc ^= 0xFFFF;
            byte low = (byte)(crc & 0xFF);
            byte high = (byte)(crc >> 8);
            return lowByteFirst == 1 ? new byte[] { low, high } : new byte[] { high, low };
        }
    }
}
