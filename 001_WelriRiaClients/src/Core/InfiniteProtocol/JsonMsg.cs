namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// Envelope of every WebSocket message, e.g. {"msg_type":11,"contents":{"name":"P1"}}.
    /// </summary>
    public class JsonMsg
    {
        public JsonMsgType msg_type { get; set; }

        public object contents { get; set; }
    }

    /// <summary>
    /// Contents of PRESET_CALL and PRESET_SAVE.
    /// </summary>
    public class PresetItem
    {
        public string name { get; set; }
    }
}
