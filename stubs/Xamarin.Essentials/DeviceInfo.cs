// Stands in for Xamarin.Essentials' DeviceInfo, DevicePlatform and DeviceIdiom. The served
// Xamarin.Essentials package is a reference assembly that throws on these members off a phone;
// this one answers as the phone the app runs on: an Android phone named after this machine.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public enum DevicePlatform
    {
        Unknown,
        Android,
        iOS,
        Tizen,
        UWP,
    }

    public enum DeviceIdiom
    {
        Unknown,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch,
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        /// <summary>
        /// The maker this machine reports (firmware vendor on Linux), else "Unknown".
        /// </summary>
        public static string Manufacturer
        {
            get
            {
                try
                {
                    var vendor = File.ReadAllText("/sys/class/dmi/id/sys_vendor").Trim();
                    if (vendor.Length > 0)
                        return vendor;
                }
                catch (Exception)
                {
                }
                return "Unknown";
            }
        }
    }
}
