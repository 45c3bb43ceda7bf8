/*
 * Text styling on top of the UBorder model: a title, text colour, font size and font attributes
 * that the user controls bind to. Each is a plain field behind a property.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models.Base
{
    public class UText : UBorder
    {
        private string utitle;
        private Color utextColor;
        private double ufontSize;
        private FontAttributes ufontAttr;

        public string UTitle
        {
            get => utitle;
            set {
                // No equality check comes before the notification, so assigning the same value
                // still makes every binding re-read it. The other three setters work the same way.
                utitle = value;
                OnPropertyChanged(nameof(UTitle));
            }
        }
        public Color UTextColor
        {
            get => utextColor;
            set {
                utextColor = value;
                OnPropertyChanged(nameof(UTextColor));
            }
        }
        /// <summary>
        /// 0 keeps the control's own font size.
        /// </summary>
        public double UFontSize
        {
            get => ufontSize;
            set {
                ufontSize = value;
                OnPropertyChanged(nameof(UFontSize));
            }
        }
        public FontAttributes UFontAttr
        {
            get => ufontAttr;
            set {
                ufontAttr = value;
                OnPropertyChanged(nameof(UFontAttr));
            }
        }
    }
}
