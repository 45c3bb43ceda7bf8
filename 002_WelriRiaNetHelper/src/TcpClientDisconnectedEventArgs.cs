/*
 * Event arguments holding one TcpClient, set through the constructor and changeable afterwards.
 */
using System.Net.Sockets;

namespace WelriRia.NetHelper
{
    public class TcpClientDisconnectedEventArgs : EventArgs
    {
        public TcpClient TcpClient { get; set; }


        public TcpClientDisconnectedEventArgs(TcpClient tcp)
        {
            TcpClient = tcp;
        }

    }
}
