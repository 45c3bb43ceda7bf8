using System.Globalization;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json.Linq;
using WelriRia.Clients.Core;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// The parameter layer of the Infinite devices against a WebSocket device on loopback: the
    /// modules CommonData.InitData names, changes sent as DSPPARAM_SET, device values applied.
    /// </summary>
    [Collection("Serial")]
    public class InfiniteModelTests : IDisposable
    {
        private static readonly IPAddress DevIP = IPAddress.Parse("127.0.0.7");
        private readonly HttpListener device = new HttpListener();
        /// <summary>
        /// Accepting starts before WebSocketHelper.Connect, because the listener has to answer
        /// Connect's handshake.
        /// </summary>
        private readonly Task<WebSocket> deviceSocket;
        private readonly DSPModuleParam dsp = new DSPModuleParam { DevIP = DevIP };
        private readonly Compressor compressor;
        private readonly InputSource input;
        private readonly MainMixer mixer;
        /// <summary>
        /// Saved so that Dispose can undo the culture a test switches to.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public InfiniteModelTests()
        {
            device.Prefixes.Add("http://127.0.0.7:8000/");
            device.Start();
            deviceSocket = Task.Run(async () => (await (await device.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket);
            // Connect must succeed before the models are created, since their changes go out on
            // this link.
            Assert.True(WebSocketHelper.Connect(DevIP, 8000).Result);
            CommonData.InitData();
            compressor = (Compressor)dsp.InitParam(Enum_DSPModuleType.Compress, "comp1", 0, "128");
            input = (InputSource)dsp.InitParam(Enum_DSPModuleType.AnaInput, "in1", 0, "128");
            // The mixer is 128 by 128, and that size sets the flat index its input gains use.
            mixer = (MainMixer)dsp.InitParam(Enum_DSPModuleType.Mixer, "mix1", 0, "128|128");
            dsp.InitNotifyValue();
        }

        public void Dispose()
        {
            WebSocketHelper.RemoveClient(DevIP);
            device.Close();
            CultureInfo.CurrentCulture = culture;
        }

        /// <summary>The next message the device receives, as (m_id, p_id, p_value) of its one item.</summary>
        private string NextParam()
        {
            var buffer = new byte[4096];
            // A single receive with a 5 s cancellation; the whole message must fit in one 4 KiB
            // read.
            var result = deviceSocket.Result.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token).Result;
            var msg = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count));
            Assert.Equal((int)JsonMsgType.DSPPARAM_SET, (int)msg["msg_type"]);
            var item = Assert.Single((JArray)msg["contents"]["datas"]);
            return $"{msg["contents"]["m_id"]} {item["p_id"]} {item["p_value"]}";
        }

        [Fact]
        public void ChangedValuesAreSentAsDspParamSet()
        {
            // Numbers go out in the invariant format whatever the phone's language.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            compressor.Ratio.Value = 2.5f;
            Assert.Equal("comp1 3 2.5", NextParam());
            input.ChanInputList[3].Gain = -12.5f;
            Assert.Equal("in1 1 [3,-12.5]", NextParam());
            input.ChanInputList[0].Name = "Lead";
            Assert.Equal("in1 8 [0,'Lead']", NextParam());
            mixer.MixMatrix[2, 5].Value = true;
            // Cross-points go out as [input, output, 1] when switched on.
            Assert.Equal("mix1 6 [2,5,1]", NextParam());
            mixer.InputGain[2, 5].Value = -3f;
            // InputGain[2,5] is sent under the flat index 2 × 128 + 5 = 261.
            Assert.Equal("mix1 2 [261,-3]", NextParam());
        }

        [Fact]
        public void SetParamAppliesEveryFormWithoutSendingBack()
        {
            ModuleParam Param(string id, int pid, object value) => new ModuleParam { m_id = id, datas = { new ParamItem { p_id = pid, p_value = value } } };
            dsp.SetParam(Param("comp1", 1, "1"));
            dsp.SetParam(Param("comp1", 3, "4.5"));
            // Parameter values may be a list of [channel, value] pairs, a single pair, a list of
            // triples, or a JArray instead of a string.
            dsp.SetParam(Param("in1", 1, "[[0,-6.5],[1,3]]"));
            dsp.SetParam(Param("in1", 8, "[5,'Vocal']"));
            dsp.SetParam(Param("mix1", 6, "[[7,8,1],[2,5,1]]"));
            // 130 splits back into 130 / 128 = 1 and 130 % 128 = 2, so it sets InputGain[1,2].
            dsp.SetParam(Param("mix1", 2, new JArray(130, -4.5)));
            // An unknown module id changes nothing and throws nothing, since the test carries on
            // past it.
            dsp.SetParam(Param("other", 1, "1"));

            Assert.True(compressor.Bypass.Value);
            Assert.Equal(4.5f, compressor.Ratio.Value);
            Assert.Equal(new[] { -6.5f, 3f }, new[] { input.ChanInputList[0].Gain, input.ChanInputList[1].Gain });
            Assert.Equal("Vocal", input.ChanInputList[5].Name);
            Assert.True(mixer.MixMatrix[7, 8].Value && mixer.MixMatrix[2, 5].Value);
            Assert.Equal(-4.5f, mixer.InputGain[1, 2].Value);
            // Nothing was sent back: the next message is the next change made here.
            input.ChanInputList[2].Mute = true;
            Assert.Equal("in1 2 [2,1]", NextParam());
        }
    }
}
