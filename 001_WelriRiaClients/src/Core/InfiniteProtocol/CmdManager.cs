using System.Net;

namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// Requests to an Infinite device; each is one JsonMsg queued on the device's WebSocket.
    /// </summary>
    public class CmdManager
    {
        /// <summary>
        /// While subscribed, the device pushes METER_SUBS frames with the levels of the module.
        /// </summary>
        public static void SubsMeter(IPAddress ip, string moduleId, bool subscribe)
        {
            JsonMsg msg = new JsonMsg();
            msg.msg_type = JsonMsgType.METER_SUBS;
            msg.contents = new { m_id = moduleId, subs = subscribe };
            WebSocketHelper.SendMessage(ip, msg);
        }

        /// <summary>
        /// The device answers with PRESET_GET and the preset it runs, IsDefault 1.
        /// </summary>
        public static void GetDefaultPreset(IPAddress ip)
        {
            JsonMsg msg = new JsonMsg();
            msg.msg_type = JsonMsgType.PRESET_GET;
            msg.contents = new { IsDefault = 1 };
            WebSocketHelper.SendMessage(ip, msg);
        }

        /// <summary>
        /// While subscribed, the device pushes DUALSYSTEM_STATUS_SUBS with the redundancy status.
        /// </summary>
        public static void SubRedundantStatus(IPAddress ip, bool subscribe)
        {
            JsonMsg msg = new JsonMsg();
            msg.msg_type = JsonMsgType.DUALSYSTEM_STATUS_SUBS;
            msg.contents = new { subs = subscribe };
            WebSocketHelper.SendMessage(ip, msg);
        }
    }
}
