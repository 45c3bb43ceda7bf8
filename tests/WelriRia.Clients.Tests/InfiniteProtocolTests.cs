using System.Net;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json.Linq;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.InfiniteModels.DSPModels;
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
        public async Task DefaultPresetAndMetersReachTheirEvents()
        {
            var opened = new TaskCompletionSource<IPAddress>(TaskCreationOptions.RunContinuationsAsynchronously);
            var preset = new TaskCompletionSource<NetEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            var meter = new TaskCompletionSource<NetEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            int presets = 0;
            EventHandler<NetEventArgs> onOpened = (s, e) => opened.TrySetResult(e.IP);
            EventHandler<NetEventArgs> onPreset = (s, e) => { presets++; preset.TrySetResult(e); };
            EventHandler<NetEventArgs> onMeter = (s, e) => meter.TrySetResult(e);
            WebSocketHelper.WebSocketOpened += onOpened;
            IFMsgManager.PresetDataPulled += onPreset;
            IFMsgManager.MeterGetted += onMeter;
            IFMsgManager.StartRecieve();
            IFMsgManager.StartRecieve();
            var (listener, ws) = await connect();
            try
            {
                Assert.Equal(Dev, await opened.Task.WaitAsync(TimeSpan.FromSeconds(5)));

                CmdManager.GetDefaultPreset(Dev);
                var request = await receive(ws);
                Assert.Equal((int)JsonMsgType.PRESET_GET, (int)request["msg_type"]);
                Assert.Equal(1, (int)request["contents"]["IsDefault"]);
                await send(ws, "{\"msg_type\":9,\"contents\":{\"Name\":\"P1\",\"IsDefault\":1,\"Params\":[{\"m_id\":\"gain1\",\"datas\":[{\"p_id\":1,\"p_type\":1,\"p_value\":\"-3.5\"}]}]}}");
                var e = await preset.Task.WaitAsync(TimeSpan.FromSeconds(5));
                var p = Assert.IsType<DSPPreset>(e.obj);
                Assert.Equal(Dev, e.IP);
                Assert.Equal(("P1", 1, "gain1", 1, "-3.5"), (p.Name, p.IsDefault, p.Params[0].m_id, p.Params[0].datas[0].p_id, p.Params[0].datas[0].p_value));

                CmdManager.SubsMeter(Dev, "meter1", true);
                request = await receive(ws);
                Assert.Equal((int)JsonMsgType.METER_SUBS, (int)request["msg_type"]);
                Assert.Equal(("meter1", true), ((string)request["contents"]["m_id"], (bool)request["contents"]["subs"]));
                await send(ws, "{\"msg_type\":17,\"contents\":{\"level\":[{\"m_id\":\"meter1\",\"datas\":[{\"p_value\":\"[-12.5,-60]\"}]}]}}");
                e = await meter.Task.WaitAsync(TimeSpan.FromSeconds(5));
                var m = Assert.IsType<ModuleParamList>(e.obj);
                Assert.Equal(("meter1", "[-12.5,-60]"), (m.level[0].m_id, m.level[0].datas[0].p_value));
                // The meter came after the preset on the same link, so a second subscription of
                // StartRecieve would have raised the preset twice by now.
                Assert.Equal(1, presets);
            }
            finally
            {
                WebSocketHelper.WebSocketOpened -= onOpened;
                IFMsgManager.PresetDataPulled -= onPreset;
                IFMsgManager.MeterGetted -= onMeter;
                close(listener);
            }
        }

        [Fact]
        public async Task UnreadableContentsKeepTheLinkAndHeartbeatReplyResetsTheCounter()
        {
            IFMsgManager.StartRecieve();
            var (listener, ws) = await connect();
            try
            {
                WebSocketHelper.WSclientsHeartBeat[Dev] = 3;
                await send(ws, "{\"msg_type\":17,\"contents\":\"not a meter\"}");
                await send(ws, "{\"msg_type\":161,\"result\":1,\"contents\":\"ok\"}");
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
