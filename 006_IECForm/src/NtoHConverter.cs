using System.Linq;

namespace IECForm
{
    /// <summary>
    /// Сетевой формат в хост
    /// </summary>
    public static class NtoHConverter
    {
        /// <summary>
        /// Преобразование Bytes в UInt16, с перевернутым массивом
        /// </summary>
        /// <param name="arrByte"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static ushort ToUint16(byte[] arrByte, ushort startIndex)
        {
            try
            {
                // The two bytes are copied out first so the reverse does not change the caller's
                // array.
                byte[] bytes = new byte[2];
                System.Array.Copy(arrByte, startIndex, bytes, 0, 2);
                // Reversing turns the big-endian network bytes into the little-endian order that
                // BitConverter expects on x86, so bytes 0x01 0x02 give 0x0102 = 258.
                bytes = bytes.Reverse().ToArray();
                return System.BitConverter.ToUInt16(bytes, 0);
            }
            catch
            {
                return 0;
            }
        }
    }
}
