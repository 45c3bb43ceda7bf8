/*
 * A UBase subclass that exposes border thickness, corner radius and border color as properties.
 * Each setter stores the value in its backing field and then calls the inherited OnPropertyChanged
 * with the property's own name.
 */
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models.Base
{
    public class UBorder : UBase
    {

        private Thickness uborderThickness;
        private float ucornerRadius;
        private Color uborderColor;


        public Thickness UBorderThickness
        {
            get => uborderThickness;
            // The notification is raised on every assignment, even when the new value equals the
            // old one.
            set {
                uborderThickness = value;

                OnPropertyChanged(nameof(UBorderThickness));
            }
        }
        public float UCornerRadius
        {
            get => ucornerRadius;
            set {
                ucornerRadius = value;
                OnPropertyChanged(nameof(UCornerRadius));
            }
        }
        public Color UBorderColor
        {
            get => uborderColor;
            set {
                uborderColor = value;
                OnPropertyChanged(nameof(UBorderColor));
            }
        }
    }
}
