/*
 * Event data pairing a TcpClient with a received datagram of any type; FileTCPServer uses the
 * byte[] form.
 */
using System;
using System.Net.Sockets;

namespace WelriRia.NetHelper {
    public class TcpDatagramReceivedEventArgs<T> : EventArgs {
        public TcpClient TcpClient { get; set; }

        public T Datagram { get; set; }

        public TcpDatagramReceivedEventArgs(TcpClient tcpClient, T datagram) {
            this.TcpClient = tcpClient;
            this.Datagram = datagram;
        }
    }
}
