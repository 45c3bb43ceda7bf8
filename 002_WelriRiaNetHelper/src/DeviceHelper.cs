/*
 * Maps the Xamarin.Essentials platform and idiom of the running device onto this library's own
 * enums. Both static methods read the current device, compare the value with each known constant
 * in turn, and return Unknown when nothing matches. They hold no state, so they can be called in
 * any order.
 */
using WelriRia.Common;
using Xamarin.Essentials;

namespace WelriRia.NetHelper
{
    public class DeviceHelper
    {
        /// <summary>
        /// Returns only Android, iOS, Tizen, Windows or Unknown, so a macOS device, for example,
        /// yields Unknown.
        /// </summary>
        public static Enum_DevicePlatform GetPlatform()
        {
            var platform = Xamarin.Essentials.DeviceInfo.Platform;

            if (platform == Xamarin.Essentials.DevicePlatform.Android)
            {
                return Enum_DevicePlatform.Android;
            }
            else if (platform == DevicePlatform.iOS)
            {
                return Enum_DevicePlatform.iOS;
            }
            else if (platform == DevicePlatform.Tizen)
            {
                return Enum_DevicePlatform.Tizen;
            }
            else if (platform == DevicePlatform.UWP)
            {
                // UWP maps to Windows (value 3), not to the other Windows-family members.
                return Enum_DevicePlatform.Windows;
            }
            else
            {
                return Enum_DevicePlatform.Unknown;
            }
        }

        /// <summary>
        /// Can return any of the six Enum_Idom members.
        /// </summary>
        public static Enum_Idom GetIdom() 
        {
            var idom = DeviceInfo.Idiom;

            if (idom == DeviceIdiom.Phone)
            {
                return Enum_Idom.Phone;
            }
            else if (idom == DeviceIdiom.Tablet)
            {
                return Enum_Idom.Tablet;
            }
            else if (idom == DeviceIdiom.TV)
            {
                return Enum_Idom.TV;
            }
            else if (idom == DeviceIdiom.Desktop)
            {
                return Enum_Idom.Desktop;
            }
            else if (idom == DeviceIdiom.Watch)
            {
                return Enum_Idom.Watch;
            }
            else
            {
                return Enum_Idom.Unknown;
            }
        }
    }

    
}
