using WelriRia.Clients.InfiniteModels.DSPModels;
using Newtonsoft.Json.Linq;
using System;

namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// Turns the JObjects WebSocketHelper receives into the parsed contracts and raises one event
    /// per message kind, with the device IP. Handlers run on the receive thread.
    /// </summary>
    public class IFMsgManager
    {
        public static event EventHandler<NetEventArgs> MeterGetted;
        public static event EventHandler<NetEventArgs> PresetDataPulled;
        public static event EventHandler<NetEventArgs> ParamItemsSetted;
        public static event EventHandler<NetEventArgs> PresetCallEvent;
        public static event EventHandler<NetEventArgs> RedundantStatusGetted;

        /// <summary>
        /// May be called again; the handler stays attached once.
        /// </summary>
        public static void StartRecieve()
        {
            WebSocketHelper.WebSocketDataRecived -= WebSocketHelper_WebSocketDataRecived;
            WebSocketHelper.WebSocketDataRecived += WebSocketHelper_WebSocketDataRecived;
        }

        /// <summary>
        /// Catches everything: an exception here would end the client's receive loop and drop the
        /// link. Unknown message types are ignored.
        /// </summary>
        private static void WebSocketHelper_WebSocketDataRecived(object sender, NetEventArgs e)
        {
            try
            {
                JObject jObject = (JObject)e.obj;
                JToken contents = jObject["contents"];
                switch (jObject["msg_type"].ToObject<JsonMsgType>())
                {
                    case JsonMsgType.METER_SUBS:
                    case JsonMsgType.METER_GET:
                        raise(MeterGetted, sender, e.IP, contents.ToObject<ModuleParamList>());
                        break;
                    case JsonMsgType.PRESET_GET:
                        raise(PresetDataPulled, sender, e.IP, contents.ToObject<DSPPreset>());
                        break;
                    case JsonMsgType.DSPPARAM_SET:
                    case JsonMsgType.DSPPARAM_GET:
                        raise(ParamItemsSetted, sender, e.IP, contents.ToObject<ModuleParam>());
                        break;
                    case JsonMsgType.PRESET_CALL:
                        raise(PresetCallEvent, sender, e.IP, contents.ToObject<DSPPreset>());
                        break;
                    case JsonMsgType.DUALSYSTEM_STATUS_SUBS:
                    case JsonMsgType.DUALSYSTEM_GET_STATUS:
                        raise(RedundantStatusGetted, sender, e.IP, contents.ToObject<RedundantStatusEx>());
                        break;
                    case JsonMsgType.WS_HeartBeat:
                        // The device answered the heartbeat, so the link is alive.
                        if (WebSocketHelper.WSclientsHeartBeat.ContainsKey(e.IP))
                        {
                            WebSocketHelper.WSclientsHeartBeat[e.IP] = 0;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private static void raise(EventHandler<NetEventArgs> handler, object sender, System.Net.IPAddress ip, object obj)
        {
            NetEventArgs args = new NetEventArgs();
            args.IP = ip;
            args.obj = obj;
            handler?.Invoke(sender, args);
        }
    }
}
