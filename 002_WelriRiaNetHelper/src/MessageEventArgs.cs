namespace WelriRia.NetHelper
{
    /// <summary>
    /// A message for the user: its text, kind and buttons, and the button chosen.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public string Message { get; set; }

        public EnumMessageType MessageType { get; set; }

        public EnumButtonStyle ButtonStyle { get; set; }

        public EnumDialogResult Result { get; set; }
    }
}
