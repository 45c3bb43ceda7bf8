using System.Net;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// One UDP message of the device protocol: a 16-byte header and its data (up to 1008 bytes),
    /// little-endian. Header: u16 0xA55A | u8 messageType | u8 subtype | u16 totalNum |
    /// u16 packIndex | u8 reverse | u8 direction (1 = sent to the app) | u16 data length |
    /// 3 zero bytes | u8 checksum (sum of the other 15 header bytes and the data, mod 256).
    /// </summary>
    public class MsgData
    {
        public const int HEAD_LEN = 16;

        public MsgType messageType;
        public byte subtype;
        /// <summary>
        /// Packs in the whole transfer and this pack's index (0-based); one pack by default.
        /// </summary>
        public int totalNum = 1;
        public int packIndex;
        public byte reverse;
        /// <summary>
        /// 1 on messages sent to the app (device replies, the PC's requests), 0 on the app's own.
        /// </summary>
        public byte direction;
        public byte[] data = new byte[0];

        /// <summary>
        /// Sender on receipt, destination port on sending.
        /// </summary>
        public IPAddress IP;
        public int port = UDPCollection.DefaultPortDes;

        public bool isFeedbackToSelf
        {
            get { return direction == 1; }
        }

        public byte[] ToBytes()
        {
            byte[] bytes = new byte[HEAD_LEN + data.Length];
            bytes[0] = 0x5A;
            bytes[1] = 0xA5;
            bytes[2] = (byte)messageType;
            bytes[3] = subtype;
            bytes[4] = (byte)totalNum;
            bytes[5] = (byte)(totalNum >> 8);
            bytes[6] = (byte)packIndex;
            bytes[7] = (byte)(packIndex >> 8);
            bytes[8] = reverse;
            bytes[9] = direction;
            bytes[10] = (byte)data.Length;
            bytes[11] = (byte)(data.Length >> 8);
            Array.Copy(data, 0, bytes, HEAD_LEN, data.Length);
            bytes[15] = checkSum(bytes);
            return bytes;
        }

        /// <summary>
        /// Throws FormatException for bytes that are not one whole, intact message.
        /// </summary>
        public void FromBytes(byte[] bytes)
        {
            if (!isMessage(bytes))
            {
                throw new FormatException("Not a protocol message.");
            }
            messageType = (MsgType)bytes[2];
            subtype = bytes[3];
            totalNum = bytes[4] | bytes[5] << 8;
            packIndex = bytes[6] | bytes[7] << 8;
            reverse = bytes[8];
            direction = bytes[9];
            data = new byte[bytes.Length - HEAD_LEN];
            Array.Copy(bytes, HEAD_LEN, data, 0, data.Length);
        }

        /// <summary>
        /// Commands for a device's control port travel in the same frame.
        /// </summary>
        public byte[] ToCmdBytes()
        {
            return ToBytes();
        }

        /// <summary>
        /// What comes back from a control port is either a message or the raw reply of a
        /// command; a raw reply is kept as data and the message stays unmarked (not feedback).
        /// </summary>
        public void FromCmdBytes(byte[] bytes)
        {
            if (isMessage(bytes))
            {
                FromBytes(bytes);
            }
            else
            {
                data = bytes;
            }
        }

        private static bool isMessage(byte[] bytes)
        {
            return bytes != null && bytes.Length >= HEAD_LEN && bytes[0] == 0x5A && bytes[1] == 0xA5
                && HEAD_LEN + (bytes[10] | bytes[11] << 8) == bytes.Length && bytes[15] == checkSum(bytes);
        }

        private static byte checkSum(byte[] bytes)
        {
            int sum = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i != 15)
                {
                    sum += bytes[i];
                }
            }
            return (byte)sum;
        }
    }
}
