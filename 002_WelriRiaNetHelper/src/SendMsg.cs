using System.Net;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// A datagram waiting in FileUDPServer's send queue.
    /// </summary>
    public class SendMsg
    {
        public IPAddress ip;
        public byte[] data;
        public int length;
        public int port;
    }
}
