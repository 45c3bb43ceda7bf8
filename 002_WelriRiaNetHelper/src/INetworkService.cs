/*
 * Declares a one-method contract that returns the device's IP address as a string.
 */
namespace WelriRia.NetHelper
{
    public interface INetworkService
    {
        string GetIPAddress(); // 获取设备IP
    }
}
