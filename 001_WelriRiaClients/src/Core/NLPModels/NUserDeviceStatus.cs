/*
 * Device status indicator description: device name, device type, the UserDeviceHB setting, and the
 * status mark's corner radius, width and height.
 */
namespace WelriRia.Clients.Core.NLPModels
{
    public class NUserDeviceStatus : NControlBase
    {
        public string DeviceName { get; set; }

        public Enum_UserDeviceType UserDeviceType { set; get; }

        public Enum_UserDeviceHB UserDeviceHB { set; get; }

        public double StatusCornerRadiusAdapt { set; get; }
        public double StatusWidth { set; get; }
        public double StatusHeight { set; get; }
    }
}
