using System.Text;

namespace WelriRia.Common
{
    /// <summary>
    /// Byte and text conversions for the device protocol. Numbers are little-endian, as the
    /// devices and BitConverter write them.
    /// </summary>
    public class DataConvert
    {
        public static byte[] IntToBytes(int value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        }

        /// <summary>
        /// Reads len bytes (at most 4) from offset as an unsigned little-endian number, e.g.
        /// { 0x34, 0x12 } gives 0x1234.
        /// </summary>
        public static int BytesToInt(byte[] data, int offset, int len)
        {
            int value = 0;
            for (int i = len - 1; i >= 0; i--)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        /// <summary>
        /// "0A1B" gives { 0x0A, 0x1B }; an odd last digit becomes a byte of its own.
        /// </summary>
        public static byte[] StrToHexByte(string hexString)
        {
            byte[] bytes = new byte[(hexString.Length + 1) / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = HexToByte(hexString.Substring(i * 2, Math.Min(2, hexString.Length - i * 2)));
            }
            return bytes;
        }

        public static byte HexToByte(string hex)
        {
            return Convert.ToByte(hex, 16);
        }

        /// <summary>
        /// Upper-case hex pairs separated by spaces, e.g. "B3 22 01", the way commands are written.
        /// </summary>
        public static string BytesToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace('-', ' ');
        }

        /// <summary>
        /// Text of a fixed-size, NUL-padded UTF-8 field: the bytes before the first NUL.
        /// </summary>
        public static string BytesToUTF8(byte[] data)
        {
            int len = Array.IndexOf(data, (byte)0);
            return Encoding.UTF8.GetString(data, 0, len < 0 ? data.Length : len);
        }
    }
}
