/*
 * Keeps one WebSocket client per device IP in a static registry and passes its traffic on as
 * static events. Connect opens a WSocketClient, registers it with a heartbeat counter and raises
 * WebSocketConnected. The SendMessage overloads queue frames that each client's timer drains,
 * while SendFileData writes at once. Received text is parsed as JSON and raised as
 * WebSocketDataRecived. When a client reports a close, the helper unhooks and disposes it and
 * drops it from both maps, then raises WebSocketClosed.
 */
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace WelriRia.Clients.Core.InfiniteProtocol
{
    public class WebSocketHelper
    {
        public static event EventHandler<NetEventArgs> WebSocketOpened;
        public static event EventHandler<NetEventArgs> WebSocketClosed;
        public static event EventHandler<NetEventArgs> WebSocketError;
        public static event EventHandler<NetEventArgs> WebSocketDataRecived;
        public static event EventHandler<NetEventArgs> WebSocketConnected;
        /// <summary>
        /// Holds at most one client per IP; an entry is added only after its connection reaches
        /// Open, and RemoveClient takes it out.
        /// </summary>
        public static ConcurrentDictionary<IPAddress, WSocketClient> WebSocketClients = new ConcurrentDictionary<IPAddress, WSocketClient>();

        /// <summary>
        /// Counter per IP, set to 0 on connect and dropped in RemoveClient.
        /// </summary>
        public static ConcurrentDictionary<IPAddress, int> WSclientsHeartBeat = new ConcurrentDictionary<IPAddress, int>();

        //连接编码器
        public static async Task<bool> Connect(IPAddress ipaddr, int port = 8000)
        {
            // For an IP that is already registered, no new socket is opened; the result only
            // reports whether the existing socket is Open.
            if (!WebSocketClients.ContainsKey(ipaddr))
            {
                WSocketClient client = new WSocketClient(ipaddr, port);
                // Hooked before Start because Start raises its opened event during the connect,
                // before it returns.
                client.WebSocketOpened += Client_WebSocketOpened;
                // Start catches connect failures itself, so the socket state checked below decides
                // the result.
                await client.Start();
                if (client.State == WebSocketState.Open)
                {
                    // If another caller registered this IP first, the new client is not tracked
                    // and gets no close or message handlers, yet true is still returned.
                    if (WebSocketClients.TryAdd(ipaddr, client))
                    {
                        // The close handler removes the registry entry, so it is hooked only on a
                        // client that was actually registered.
                        client.WebSocketClosed += Client_WebSocketClosed;
                        client.MessageReceived += Client_MessageReceived;
                    }
                    WSclientsHeartBeat.TryAdd(ipaddr, 0);
                    NetEventArgs args = new NetEventArgs();
                    args.IP = ipaddr;
                    WebSocketConnected?.Invoke(client, args);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return WebSocketClients[ipaddr].State == WebSocketState.Open ? true : false;
            }
        }

        /// <summary>
        /// Handlers are unhooked before Dispose, so close events fired while the socket shuts down
        /// no longer reach this helper. An unknown IP does nothing.
        /// </summary>
        public static void RemoveClient(IPAddress ipaddr)
        {
            if (WebSocketClients.ContainsKey(ipaddr))
            {
                if (WebSocketClients.TryRemove(ipaddr, out WSocketClient c))
                {
                    c.WebSocketClosed -= Client_WebSocketClosed;
                    c.MessageReceived -= Client_MessageReceived;
                    c.WebSocketOpened -= Client_WebSocketOpened;
                    c.Dispose();
                }
            }

            if (WSclientsHeartBeat.ContainsKey(ipaddr))
            {
                WSclientsHeartBeat.TryRemove(ipaddr, out _);
            }
        }

        static void Client_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            WSocketClient client = (WSocketClient)sender;
            NetEventArgs args = new NetEventArgs();
            // A message that is not a JSON object makes JObject.Parse throw inside the client's
            // receive loop, which then reports the connection as closed.
            args.obj = JObject.Parse(e.Message);
            args.IP = client.ServerIP;
            WebSocketDataRecived?.Invoke(client, args);
        }

        static void Client_WebSocketError(object sender, EventArgs e)
        {
            NetEventArgs args = new NetEventArgs();
            args.IP = (sender as WSocketClient).ServerIP;
            WebSocketError?.Invoke(sender, args);
        }

        static void Client_WebSocketClosed(object sender, EventArgs e)
        {
            NetEventArgs args = new NetEventArgs();
            args.IP = (sender as WSocketClient).ServerIP;
            // Removal comes first, so WebSocketClosed subscribers already see the IP gone and can
            // Connect again to get a fresh client.
            RemoveClient(args.IP);
            WebSocketClosed?.Invoke(sender, args);
        }

        static void Client_WebSocketOpened(object sender, EventArgs e)
        {
            NetEventArgs args = new NetEventArgs();
            args.IP = (sender as WSocketClient).ServerIP;
            WebSocketOpened?.Invoke(sender, args);
        }

        /// <summary>
        /// Does nothing if the IP has no registered client; otherwise the text is UTF-8 encoded and
        /// queued as a text frame.
        /// </summary>
        public static void SendMessage(IPAddress ip, string message)
        {
            if (WebSocketClients.TryGetValue(ip, out WSocketClient client))
            {
                client.QData(message);
            }
        }

        /// <summary>
        /// Binary and text frames use separate queues, so order is kept within each kind but not
        /// across them.
        /// </summary>
        public static void SendMessage(IPAddress ip, byte[] data)
        {
            if (WebSocketClients.TryGetValue(ip, out WSocketClient client))
            {
                client.QData(data);
            }
        }

        public static void SendMessage(IPAddress ip, JsonMsg jsonMsg)
        {
            if (WebSocketClients.TryGetValue(ip, out WSocketClient client))
            {
                client.QData(JsonConvert.SerializeObject(jsonMsg));
            }
        }

        /// <summary>
        /// Skips the queues and writes on the caller's thread, so it can overtake frames queued
        /// earlier.
        /// </summary>
        public static void SendFileData(IPAddress ip, byte[] data)
        {
            if (WebSocketClients.TryGetValue(ip, out WSocketClient client))
            {
                client.SendFileData(data);
            }
        }

        /// <summary>
        /// Raises WebSocketClosed with a null sender and leaves the registry and the socket
        /// untouched.
        /// </summary>
        public static void NotifyWebSocketCloseBySelf(IPAddress ip)
        {
            NetEventArgs args = new NetEventArgs();
            args.IP = ip;
            WebSocketClosed?.Invoke(null, args);
        }

    }

    /// <summary>
    /// Owns one ClientWebSocket with two send queues, a drain timer and a receive loop; Dispose
    /// tears all of these down.
    /// </summary>
    public class WSocketClient
    {
        /// <summary>
        /// Each client has one receive buffer of this size, so a longer message arrives over
        /// several receives; for example, 25 MB takes at least three.
        /// </summary>
        private const int BUFFER_SIZE = 10 * 1024 * 1024;  //10MB

        private ClientWebSocket mWebSocket;

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public event EventHandler<EventArgs> WebSocketClosed;
        public event EventHandler<EventArgs> WebSocketOpened;

        private IPAddress serverIP;

        public IPAddress ServerIP
        {
            get
            {
                return serverIP;
            }
        }
        private int serverPort;

        public int ServerPort
        {
            get
            {
                return serverPort;
            }
        }
        public WebSocketState State { get {
                if (mWebSocket != null)
                {
                    return mWebSocket.State;
                }
                else
                {
                    return WebSocketState.None;
                }
            } }

        private System.Timers.Timer mTimerSend = new System.Timers.Timer();

        private ArraySegment<byte> mBuffer;

        private Queue<ArraySegment<byte>> mQueueMsgSend = new Queue<ArraySegment<byte>>();

        private Queue<ArraySegment<byte>> mQueueBinaryMsgSend = new Queue<ArraySegment<byte>>();

        /// <summary>
        /// Holds the chunks of the message being received until its last fragment arrives.
        /// </summary>
        private List<byte[]> mListMessage;
        private bool _isRunning = false;

        public WSocketClient(IPAddress serverIP, int serverPort = 8000)
        {
            this.serverIP = serverIP;
            this.serverPort = serverPort;
            mWebSocket = new ClientWebSocket();
            mWebSocket.Options.KeepAliveInterval = TimeSpan.FromSeconds(5);
            mBuffer = new ArraySegment<byte>(new byte[BUFFER_SIZE]);
            mListMessage = new List<byte[]>();
            // Each 10 ms tick sends at most one text frame and one binary frame, so each queue
            // drains at up to about 100 frames per second.
            mTimerSend.Interval = 10;
            mTimerSend.Elapsed += MTimerSend_Elapsed;
        }

        public async Task<bool> Start()
        {
            // Becomes false only if an exception is thrown; a connect that ends in some state
            // other than Open still returns true.
            bool result = true;
            try
            {
                string url = $"ws://{serverIP}:{serverPort}";
                mWebSocket.Options.Proxy = null;
                await mWebSocket.ConnectAsync(new Uri(url), CancellationToken.None);
                if (State == WebSocketState.Open)
                {
                    // Raised before the drain timer and the receive loop start.
                    WebSocketOpened?.Invoke(this, null);
                    _isRunning = true;
                    mTimerSend.Start();
                    // Not awaited, so the loop keeps running after Start returns.
                    recieveData();
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        private void sendMessage(ArraySegment<byte> data)
        {
            // When the socket is not Open the frame is dropped without error, and the caller still
            // removes it from its queue.
            if (mWebSocket != null && mWebSocket.State == WebSocketState.Open)
            {
                // Blocks the timer thread until the frame is written, so frames leave in queue
                // order. A socket takes one send at a time, so every send holds its lock.
                lock (mWebSocket)
                {
                    mWebSocket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                }
            }
        }

        private void sendBinaryMessage(ArraySegment<byte> data)
        {
            if (mWebSocket != null && mWebSocket.State == WebSocketState.Open)
            {
                // Uses the same lock as text sends and SendFileData, so no two frames are written
                // at once.
                lock (mWebSocket)
                {
                    mWebSocket.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
                }
            }
        }

        public void SendFileData(byte[] data)
        {
            // Not queued; when the socket is not Open nothing is sent, and send errors are only
            // logged.
            if (mWebSocket != null && mWebSocket.State == WebSocketState.Open)
            {
                try
                {
                    lock (mWebSocket)
                    {
                        mWebSocket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 将string压入队列，待发送
        /// </summary>
        /// <param name="message"></param>
        public void QData(string message)
        {
            // The timer drains the queue under this same lock, so an enqueue and a dequeue never
            // overlap.
            lock (mQueueMsgSend)
            {
                mQueueMsgSend.Enqueue(new ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(message)));
            }
        }

        /// <summary>
        /// 将字节数组压入队列，待发送
        /// </summary>
        /// <param name="data"></param>
        public void QData(byte[] data)
        {
            lock (mQueueBinaryMsgSend)
            {
                mQueueBinaryMsgSend.Enqueue(new ArraySegment<byte>(data));
            }
        }

        /// <summary>
        /// Ticks can overlap when a send takes longer than 10 ms; the queue locks make the later
        /// tick wait, which keeps the order. A frame is dequeued only after its send returns, so a
        /// frame whose send throws stays at the head.
        /// </summary>
        private void MTimerSend_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (mQueueMsgSend)
            {
                if (mQueueMsgSend.Count > 0)
                {
                    ArraySegment<byte> data = mQueueMsgSend.Peek();
                    if (data != null)
                    {
                        sendMessage(data);
                        mQueueMsgSend.Dequeue();
                    }
                }
            }

            lock (mQueueBinaryMsgSend)
            {
                if (mQueueBinaryMsgSend.Count > 0)
                {
                    ArraySegment<byte> data = mQueueBinaryMsgSend.Peek();
                    if (data != null)
                    {
                        sendBinaryMessage(data);
                        mQueueBinaryMsgSend.Dequeue();
                    }
                }
            }
        }

        private async void recieveData()
        {
            try
            {
                while (_isRunning)
                {
                    var result = await mWebSocket.ReceiveAsync(mBuffer, CancellationToken.None);
                    // A close frame notifies subscribers. Through WebSocketHelper this ends in
                    // Dispose, which clears _isRunning before its first await, so the loop stops
                    // after this pass.
                    if (result.CloseStatus != null)
                    {
                        WebSocketClosed?.Invoke(this, null);
                    }
                    else
                    {
                        lock (mListMessage)
                        {
                            // Copies only the filled part of the shared buffer, because the next
                            // receive overwrites it.
                            mListMessage.Add(mBuffer.Take(result.Count).ToArray());
                            if (result.EndOfMessage)
                            {
                                byte[] temp = new byte[0];
                                // Joins the chunks in arrival order; for example, chunks of 10 MB
                                // and 4 MB give one 14 MB array.
                                mListMessage.ForEach(u => { temp = temp.Concat(u).ToArray(); });
                                mListMessage.Clear();
                                // Decoding only the joined bytes keeps a UTF-8 character split
                                // across chunks intact. The message type is not checked, so binary
                                // messages are decoded as text too.
                                MessageReceivedEventArgs args = new MessageReceivedEventArgs(System.Text.Encoding.UTF8.GetString(temp, 0, temp.Length));
                                // Handlers run inside the lock on this loop, and an exception from
                                // a handler lands in the catch below and ends the loop.
                                MessageReceived?.Invoke(this, args);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a handler exception or a receive on a closed socket,
                // stops the loop and is reported as a close.
                _isRunning = false;
                WebSocketClosed?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Dispose returns at its first await, so true means shutdown has begun, not that the
        /// socket has closed.
        /// </summary>
        public bool Stop()
        {
            bool result = true;
            try
            {
                Dispose();
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        public async void Dispose()
        {
            // Clearing _isRunning and stopping the timer first means no new tick starts while the
            // queues are cleared; unsent frames are discarded.
            _isRunning = false;
            mTimerSend.Stop();
            mTimerSend.Dispose();
            lock (mQueueMsgSend)
            {
                mQueueMsgSend.Clear();
            }

            lock (mQueueBinaryMsgSend)
            {
                mQueueBinaryMsgSend.Clear();
            }

            try
            {
                // Errors from closing are swallowed, so Dispose never reports them.
                await mWebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                mWebSocket.Dispose();
            }
            catch (Exception ex)
            {

            }
        }
    }


}
