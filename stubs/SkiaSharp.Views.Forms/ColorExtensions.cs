// Stands in for the ToSKColor extension of SkiaSharp.Views.Forms, which no registry here serves:
// a Xamarin.Forms Color (components 0..1) as an SKColor (components 0..255).
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class ColorExtensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
