/*
 * Singleton that sends a translucent-status-bar request through MessagingCenter. Subscribers
 * listen for StatusBarHelper senders with the TranslucentStatusChange message and a bool argument.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Helpers
{
    public class StatusBarHelper
    {
        public const string TranslucentStatusChangeMessage = "TranslucentStatusChange";

        static readonly StatusBarHelper instance = new StatusBarHelper();

        public static StatusBarHelper Instance => instance;

        protected StatusBarHelper()
        {
        }

        public void MakeTranslucentStatusBar(bool translucent) => MessagingCenter.Send(this, TranslucentStatusChangeMessage, translucent);
    }
}
