/*
 * Groups a TcpClient, a caller-supplied byte buffer and the client's NetworkStream. The
 * constructor calls GetStream at once, so the client must already be connected.
 */
using System.Net.Sockets;

namespace WelriRia.NetHelper {
    /// <summary>
    /// 客户端状态信息包装类
    /// TcpClient
    /// 数据缓冲区
    /// 网络数据流
    /// </summary>
    public class TcpClientState {
        public byte[] Buffer { get; set; }

        public TcpClient TcpClient { get; set; }

        public NetworkStream NetworkStream { get; set; }

        public TcpClientState(TcpClient tcpClient, byte[] buffer) {
            this.TcpClient = tcpClient;
            this.Buffer = buffer;
            this.NetworkStream = tcpClient.GetStream();
        }
    }
}
