/*
 * Reports the device's IPv4 address from the first network interface that is up and not loopback,
 * or returns a fixed message string when no address is found or the enumeration throws.
 */
using WelriRia.NetHelper;
using System.Net.NetworkInformation;

namespace WelriRia.Clients.Platforms.Android;

/// <summary>
/// 安卓网络服务实现
/// </summary>
public class NetworkService : INetworkService
{
    /// <summary>
    /// 获取设备IP地址
    /// </summary>
    /// <returns>本机IPv4地址</returns>
    public string GetIPAddress()
    {
        try
        {
            // 获取网络接口
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface netInterface in interfaces)
            {
                // 过滤回环接口，只取已启用的接口
                if (netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback && 
                    netInterface.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties properties = netInterface.GetIPProperties();

                    // 获取IPv4地址
                    UnicastIPAddressInformation? ipInfo = properties.UnicastAddresses
                        .FirstOrDefault(ip => ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

                    if (ipInfo != null)
                    {
                        return ipInfo.Address.ToString();
                    }
                }
            }
            return "无法获取IP地址";
        }
        catch
        {
            // Any exception from the interface queries ends in this message instead of propagating
            // to the caller.
            return "获取IP地址出错";
        }
    }
}
