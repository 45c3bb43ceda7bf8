/*
 * Event data that carries one TcpClient, set by the constructor and reassignable afterwards.
 */
using System;
using System.Net.Sockets;

namespace WelriRia.NetHelper {
    public class TcpClientConnectedEventArgs : EventArgs {
        public TcpClientConnectedEventArgs(TcpClient tcp) {
            this.TcpClient = tcp;
        }

        public TcpClient TcpClient { get; set; }
    }
}
