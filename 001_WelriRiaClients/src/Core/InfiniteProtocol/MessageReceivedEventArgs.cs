using System;

namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// One text message, its chunks already joined.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
