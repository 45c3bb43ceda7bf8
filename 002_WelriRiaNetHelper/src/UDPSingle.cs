using System.Net;
using System.Net.Sockets;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// The socket of one device, bound to a free port on every local address. Requests go out
    /// from it and the device answers to its port; what comes back goes to that device's
    /// MsgManager, and device-info replies to CommonMsgManager as well.
    /// </summary>
    public class UDPSingle
    {
        private IPAddress _devIP;
        private UdpClient _udpClient;

        public UDPSingle(IPAddress ip)
        {
            _devIP = ip;
            createUDP();
        }

        private void createUDP()
        {
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            _udpClient.EnableBroadcast = true;
            _udpClient.BeginReceive(new AsyncCallback(UdpRecvFunc), _udpClient);
        }

        /// <summary>
        /// Sends at once; false when the address is null or the send fails.
        /// </summary>
        public bool UdpSend(IPAddress IP, ref byte[] SendData, int length, int port)
        {
            if (IP == null)
            {
                return false;
            }
            try
            {
                _udpClient.Send(SendData, length, new IPEndPoint(IP, port));
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops the socket with whatever it still holds and opens a fresh one, as after the
        /// network came back.
        /// </summary>
        public void Clear()
        {
            UdpClient old = _udpClient;
            createUDP();
            old.Close();
        }

        private void UdpRecvFunc(IAsyncResult Result)
        {
            UdpClient udp = Result.AsyncState as UdpClient;
            try
            {
                IPEndPoint IP = null;
                byte[] data = null;
                try
                {
                    data = udp.EndReceive(Result, ref IP);
                }
                catch (SocketException)
                {
                    // e.g. a port-unreachable report; the socket itself still works
                }
                if (data != null)
                {
                    Receive(IP, data);
                }
                udp.BeginReceive(new AsyncCallback(UdpRecvFunc), udp);
            }
            catch (System.Exception)
            {
                // closed by Clear
            }
        }

        protected virtual void Receive(IPEndPoint IP, byte[] data)
        {
            MsgManager msgManager;
            lock (HelperCollection.DicMsgManager)
            {
                HelperCollection.DicMsgManager.TryGetValue(_devIP, out msgManager);
            }
            if (msgManager != null)
            {
                msgManager.AddDataToList1(IP, ref data, 0, string.Empty, IP.Port);
            }

            MsgData msg = new MsgData();
            msg.FromCmdBytes(data);
            if (msg.messageType == MsgType.MSG_GET_DEVINFO_RES)
            {
                CommonMsgManager.AddDataToList1(IP, ref data, 0, string.Empty, IP.Port);
            }
        }
    }
}
