using System.Net;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// A received datagram waiting in a message manager's queue.
    /// </summary>
    public class NetData
    {
        public IPEndPoint IP { get; private set; }

        public byte[] Data { get; private set; }

        public string Tag { get; private set; }

        /// <summary>
        /// Port the datagram came from.
        /// </summary>
        public int Port { get; private set; }

        public NetData(IPEndPoint ip, ref byte[] data, int sourceIndex, string tag, int port)
        {
            IP = ip;
            Data = data;
            Tag = tag;
            Port = port;
        }
    }
}
