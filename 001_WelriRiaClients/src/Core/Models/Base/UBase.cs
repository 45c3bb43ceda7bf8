using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models.Base
{
    /// <summary>
    /// Size, background and device address shared by the view-models of the user controls. As in
    /// UBorder, each setter raises a change notification even when the value is unchanged.
    /// </summary>
    public class UBase : BindableObject
    {
        private double mwidth;
        private double mheight;
        private Color ubackground;
        private IPAddress ipaddr;

        public double MWidth
        {
            get => mwidth;
            set {
                mwidth = value;
                OnPropertyChanged(nameof(MWidth));
            }
        }
        public double MHeight
        {
            get => mheight;
            set {
                mheight = value;
                OnPropertyChanged(nameof(MHeight));
            }
        }
        public Color UBackground
        {
            get => ubackground;
            set {
                ubackground = value;
                OnPropertyChanged(nameof(UBackground));
            }
        }
        /// <summary>
        /// The device the control sends to; null for a control bound to no device.
        /// </summary>
        public IPAddress IPAddr
        {
            get => ipaddr;
            set {
                ipaddr = value;
                OnPropertyChanged(nameof(IPAddr));
            }
        }
    }
}
