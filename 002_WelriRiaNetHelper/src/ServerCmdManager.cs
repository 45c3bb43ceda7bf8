using System.Net;
using WelriRia.Common;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// Replies to the PC layout editor. They leave from the app's listening socket (FileUDPServer,
    /// UDP 6414) to the port the request came from.
    /// </summary>
    public class ServerCmdManager
    {
        /// <summary>
        /// Answer to a search for mobile devices: this phone's description.
        /// </summary>
        public static void SendDeviceInfo(IPAddress ip, DataStructs.mobile_deviceInfo info, int port)
        {
            MsgData msgData = new MsgData();
            msgData.messageType = MsgType.MSG_GET_MOBILEDEVICE_RES;
            msgData.data = DataPack.ToBytes(info);
            byte[] sendData = msgData.ToBytes();
            FileUDPServer.Instance.UdpSend(ip, ref sendData, sendData.Length, port);
        }

        /// <summary>
        /// Acknowledges pack seq (0-based) of total of an uploaded layout file.
        /// </summary>
        public static void ResponseConfigDataUpload(IPAddress ip, int total, int seq, int port)
        {
            MsgData msgData = new MsgData();
            msgData.messageType = MsgType.MSG_UPLOAD_USERFILE_RES;
            msgData.totalNum = total;
            msgData.packIndex = seq;
            byte[] sendData = msgData.ToBytes();
            FileUDPServer.Instance.UdpSend(ip, ref sendData, sendData.Length, port);
        }
    }
}
