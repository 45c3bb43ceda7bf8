using System.Net;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json.Linq;
using WelriRia.Clients.Core.InfiniteProtocol;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// The Infinite link as the app joins it: WebSocketHelper connects to a device on
    /// ws://127.0.0.2:8000/, CmdManager sends the requests, IFMsgManager parses the replies.
    /// </summary>
    [Collection("Serial")]
    public class InfiniteProtocolTests
    {
        static readonly IPAddress Dev = IPAddress.Parse("127.0.0.2");

        /// <summary>The device side: accepts one WebSocket while the app connects to it.</summary>
        static async Task<(HttpListener, WebSocket)> connect()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.2:8000/");
            listener.Start();
            var accept = Task.Run(async () => (await (await listener.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket);
            Assert.True(await WebSocketHelper.Connect(Dev, 8000));
            // The accept gets 5 s, so a failed handshake ends the test instead of hanging it.
            return (listener, await accept.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        static Task send(WebSocket ws, string json) =>
            ws.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);

        static async Task<JObject> receive(WebSocket ws)
        {
            var buffer = new byte[4096];
            var result = await ws.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(5));
            return JObject.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count));
        }

        static void close(HttpListener listener)
        {
            WebSocketHelper.RemoveClient(Dev);
            listener.Close();
        }

        [Fact]
        public async Task UnreadableContentsKeepTheLinkAndHeartbeatReplyResetsTheCounter()
        {
            IFMsgManager.StartRecieve();
            var (listener, ws) = await connect();
            try
            {
                // The counter starts non-zero, so its reset shows that the reply was handled.
                WebSocketHelper.WSclientsHeartBeat[Dev] = 3;
                await send(ws, "{\"msg_type\":17,\"contents\":\"not a meter\"}");
                // This heartbeat reply comes after the unreadable message, so its reset proves the
                // receiver got past that message.
                await send(ws, "{\"msg_type\":161,\"result\":1,\"contents\":\"ok\"}");
                // Polls up to 100 × 50 ms, about 5 s in all.
                for (int i = 0; i < 100 && WebSocketHelper.WSclientsHeartBeat[Dev] != 0; i++)
                {
                    await Task.Delay(50);
                }
                Assert.Equal(0, WebSocketHelper.WSclientsHeartBeat[Dev]);
                Assert.Equal(WebSocketState.Open, WebSocketHelper.WebSocketClients[Dev].State);
            }
            finally
            {
                close(listener);
            }
        }
    }
}
