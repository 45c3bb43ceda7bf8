/*
 * Owns one UdpClient, reached through the lazily created Instance, that sends queued datagrams and
 * passes received ones to CommonMsgManager. Start closes any previous socket through Stop, binds a
 * new one, tries to join a multicast group and arms asynchronous receive, then starts a 10 ms
 * timer. UdpSend with an IPAddress only queues a message, and each timer tick sends at most the
 * oldest one through the IPEndPoint overload. Every received datagram re-arms the receive and is
 * queued with CommonMsgManager.AddDataToList1.
 */
using WelriRia.Common;
using WelriRia.NetHelper;
using System.Net;
using System.Net.Sockets;
using System.Timers;

namespace WelriRia.NetHelper
{
    public class FileUDPServer
    {
        private static readonly Lazy<FileUDPServer> lazy = new Lazy<FileUDPServer>(() => new FileUDPServer());

        public static FileUDPServer Instance { get { return lazy.Value; } }


        private UdpClient _udpClient;
        /// <summary>
        /// Preferred local port; if binding it fails, _port_bak is used and recorded in _binedPort.
        /// </summary>
        private int _port = 6414;
        private int _port_bak = 64144;
        /// <summary>
        /// Port actually bound; it is also the destination port for queued sends given port 0.
        /// </summary>
        private int _binedPort = 6414;
        /// <summary>
        /// Drains _queueMsgSend one message per tick; Start starts it and Stop stops it.
        /// </summary>
        private System.Timers.Timer _timerSend = new System.Timers.Timer();
        private Queue<SendMsg> _queueMsgSend = new Queue<SendMsg>();



        private FileUDPServer _instance;



        private FileUDPServer()
        {
            initData();
        }


        /// <summary>
        /// Stop runs first, so a repeated Start closes the old socket before binding a new one on
        /// the same port.
        /// </summary>
        public void Start()
        {
            Stop();
            createUnicastUDP();
            _timerSend.Start();
        }


        private void initData()
        {
            _queueMsgSend.Clear();
            // Removing the handler before adding it means this method never attaches it twice.
            if (!_timerSend.Enabled)
            {
                // At one message per 10 ms tick, 50 queued messages take roughly half a second to
                // go out.
                _timerSend.Interval = 10;
                _timerSend.Elapsed -= _timerSend_Elapsed;
                _timerSend.Elapsed += _timerSend_Elapsed;
            }
        }



        private void createUnicastUDP()
        {
            try
            {
                //绑定
                try
                {
                    // If this bind fails for any reason, the backup port is tried; a failure there
                    // reaches the outer catch.
                    _udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, _port));
                }
                catch (System.Exception ex)
                {
                    _udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, _port_bak));
                    _binedPort = _port_bak;
                }


                _udpClient.Client.Blocking = false;//不占用

                //接收组播
                try
                {
                    try
                    {
                        // A failed multicast join is ignored, and the finally still arms receive,
                        // so unicast reception works without it.
                        _udpClient.JoinMulticastGroup(UDPCollection.ReceviceMulticastGroupAddr);
                    }
                    catch (System.Exception)
                    {

                    }
                }
                finally
                {
                    _udpClient.BeginReceive(new AsyncCallback(UdpRecvFunc), _udpClient);
                }
            }
            catch (System.Exception ex)
            {
                // The original exception is replaced by a generic one, so callers of Start see
                // only this message.
                throw new System.Exception("创建UDP失败. ");
            }
        }



        public void Stop()
        {
            // Stopping the timer halts sending; messages still in the queue stay there, because
            // Start does not clear it.
            _timerSend.Stop();

            try
            {
                if (_udpClient != null)
                {
                    _udpClient.Close();
                    _udpClient.Dispose();
                }
            }
            catch (System.Exception ex)
            {

            }

        }



        /// <summary>
        /// Only queues the message and returns true unless IP is null; whether the datagram is
        /// actually sent is not reported to the caller.
        /// </summary>
        public bool UdpSend(IPAddress IP, ref byte[] SendData, int length, int port)
        {
            if (IP == null)
            {
                return false;
            }

            if (port == 0)
            {
                port = _binedPort;
            }

            SendMsg msg = new SendMsg();
            msg.ip = IP;
            // The array reference is queued, not a copy, so changes the caller makes before the
            // tick are what gets sent.
            msg.data = SendData;
            msg.length = length;
            msg.port = port;

            lock (_queueMsgSend)
            {
                _queueMsgSend.Enqueue(msg);
            }

            return true;
        }


        /// <summary>
        /// 发送UDP消息
        /// </summary>
        private void _timerSend_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Holding the queue lock during the send makes concurrent UdpSend callers wait until
            // it finishes.
            lock (_queueMsgSend)
            {
                if (_queueMsgSend.Count > 0)
                {
                    var msg = _queueMsgSend.Peek();
                    if (msg != null)
                    {
                        // The message is dequeued whatever the send returns, so a failed send is
                        // not retried.
                        UdpSend(new IPEndPoint(msg.ip, msg.port), ref msg.data, msg.length, 0);
                        _queueMsgSend.Dequeue();
                    }
                }
            }
        }



        /// <summary>
        /// 发送UDP消息
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="sendData"></param>
        /// <param name="length"></param>
        /// <param name="sourceIndex"></param>
        public bool UdpSend(IPEndPoint addr, ref byte[] sendData, int length, int sourceIndex)
        {
            // Any exception, including the one thrown when Start has not yet created _udpClient,
            // turns into a false result.
            try
            {
                _udpClient.Send(sendData, length, addr);
            }
            catch (System.Exception ex)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// udp数据接收驱动
        /// </summary>
        /// <param name="Result"></param>
        private void UdpRecvFunc(IAsyncResult Result)
        {
            try
            {
                // 得到异步调用的对象
                UdpClient udp = Result.AsyncState as UdpClient;
                // Re-arming BeginReceive right after EndReceive lets the next datagram arrive
                // while this one is queued. If EndReceive throws after Stop closes the socket,
                // no new receive is started and the loop ends.
                if (udp != null)
                {
                    // 创建一个代表异步发送数据报的终结点（IP地址和端口号）
                    IPEndPoint IP = null;
                    // 结束异步调用，得到接受到的数据(重要:关闭异步接收的过程）
                    byte[] data = udp.EndReceive(Result, ref IP);
                    //再次设置异步接收
                    udp.BeginReceive(new AsyncCallback(UdpRecvFunc), udp);

                    // Datagrams go to the static CommonMsgManager queue with source index 0, an
                    // empty tag and the sender's port.
                    CommonMsgManager.AddDataToList1(IP, ref data, 0, string.Empty, IP.Port);
                }
            }
            catch (SocketException)
            {
                // A socket error on an open socket (a reset reported for an earlier send) ends
                // only this receive, so the next one is armed; a closed socket refuses it.
                try
                {
                    (Result.AsyncState as UdpClient)?.BeginReceive(new AsyncCallback(UdpRecvFunc), Result.AsyncState);
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Exception ex)
            {

            }
        }
    }
}
