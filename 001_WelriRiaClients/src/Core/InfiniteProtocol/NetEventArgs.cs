namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// Event data of the WebSocket side: the device IP, and in obj the received JObject or the
    /// contract parsed from it.
    /// </summary>
    public class NetEventArgs : WelriRia.NetHelper.NetEventArgs
    {
    }
}
