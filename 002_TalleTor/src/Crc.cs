/*
 * Computes a one-byte XOR checksum over a byte array and throws UserException for a null array.
 */
namespace TalleTor
{
    public static class Crc
    {
        public static byte GetCRC8xor(byte[] data)
        {
            byte count = 0;
            if (data != null)
            {
                // The first and last bytes are left out, so an array of two or fewer bytes gives
                // 0.
                for (int i = 1; i < data.Length - 1; i++)
                {
                    count ^= data[i];
                }
            }
            else
            {
                throw new UserException("Предпринята попытка рассчитать CRC по пустому массиву");
            }
            return count;
        }
    }
}
