// Stands in for Xamarin.Essentials' DeviceDisplay and DisplayInfo. The served package is a
// reference assembly that throws on these members off a phone; here the phone's screen is a
// setting: the environment variable WELRIRIA_DISPLAY = "WIDTHxHEIGHT@DENSITY" (pixels, density),
// by default 1280x800@1.
using System;
using System.Globalization;

namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("WELRIRIA_DISPLAY");
                if (!string.IsNullOrWhiteSpace(setting))
                {
                    var size = setting.Split('@');
                    var wh = size[0].Split('x', 'X');
                    double density = 1;
                    if (wh.Length == 2
                        && double.TryParse(wh[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double width)
                        && double.TryParse(wh[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double height)
                        && (size.Length < 2 || double.TryParse(size[1], NumberStyles.Float, CultureInfo.InvariantCulture, out density)))
                    {
                        return new DisplayInfo(width, height, density);
                    }
                }
                return new DisplayInfo(1280, 800, 1);
            }
        }
    }
}
