using System.Net;
using System.Net.Sockets;

namespace WelriRia.NetHelper
{
    public class TCPCollection
    {
        /// <summary>
        /// One connection per address and port that custom commands go to.
        /// </summary>
        public static Dictionary<IPEndPoint, TCPSingle> DicTCPHelper = new Dictionary<IPEndPoint, TCPSingle>();
    }

    /// <summary>
    /// A TCP connection to one endpoint, opened on the first send and opened again after it
    /// broke.
    /// </summary>
    public class TCPSingle
    {
        private IPAddress _ip;
        private int _port;
        private TcpClient _tcpClient;

        public TCPSingle(IPAddress ip, int port)
        {
            _ip = ip;
            _port = port;
        }

        public bool SendData(ref byte[] data)
        {
            lock (this)
            {
                try
                {
                    if (_tcpClient == null || !_tcpClient.Connected)
                    {
                        _tcpClient?.Close();
                        _tcpClient = new TcpClient();
                        _tcpClient.Connect(_ip, _port);
                    }
                    _tcpClient.GetStream().Write(data, 0, data.Length);
                }
                catch (System.Exception)
                {
                    _tcpClient?.Close();
                    _tcpClient = null;
                    return false;
                }
                return true;
            }
        }
    }
}
