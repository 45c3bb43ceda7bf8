/*
 * Declares string-returning network and device identity queries for platform implementations to
 * supply.
 */
namespace WelriRia.NetHelper
{
    public interface IIPAddressManager
    {
        string GetIPAddress();

        string GetVersion();

        string firstMacAddress();

        string GetIdentifier();

        string GetWifiIP();

    }
}
