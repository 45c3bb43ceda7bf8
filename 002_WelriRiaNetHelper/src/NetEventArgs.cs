using System.Net;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// What a received message tells its listeners: the sender, the decoded content (obj) and
    /// per-message extras (tag, tag2, ver, result).
    /// </summary>
    public class NetEventArgs : EventArgs
    {
        public IPAddress IP { get; set; }

        public int port { get; set; }

        public object tag { get; set; }

        public object tag2 { get; set; }

        public object obj { get; set; }

        /// <summary>
        /// Layout of obj where a message has two, e.g. "ver1" or "ver2" for a status report.
        /// </summary>
        public object ver { get; set; }

        public strCode result { get; set; }

        public NetEventArgs()
        {
        }

        /// <summary>
        /// Takes the sender's address and port from the message.
        /// </summary>
        public NetEventArgs(MsgData msg)
        {
            IP = msg.IP;
            port = msg.port;
        }
    }
}
