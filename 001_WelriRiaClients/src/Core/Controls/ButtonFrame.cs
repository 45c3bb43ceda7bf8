using Xamarin.Forms;

namespace WelriRia.Clients.Core.Controls
{
    /// <summary>
    /// A Frame around a button; the app style gives it no padding.
    /// </summary>
    public class ButtonFrame : Frame
    {
    }
}
