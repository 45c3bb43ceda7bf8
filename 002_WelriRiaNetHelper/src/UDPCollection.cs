using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// Ports, addresses and sockets shared by every UDP exchange with the devices.
    /// </summary>
    public class UDPCollection
    {
        /// <summary>
        /// Device port for protocol messages.
        /// </summary>
        public const int DefaultPortDes = 6411;
        /// <summary>
        /// Device control port: raw commands and preset/upgrade packs.
        /// </summary>
        public const int PortCCDes = 6412;

        /// <summary>
        /// Winsock ioctl flags (SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12).
        /// </summary>
        public const uint IOC_IN = 0x80000000;
        public const uint IOC_VENDOR = 0x18000000;

        /// <summary>
        /// Group the app listens on and devices are searched through.
        /// </summary>
        public static IPAddress ReceviceMulticastGroupAddr = IPAddress.Parse("239.255.64.14");

        /// <summary>
        /// Socket for searches and for devices that have no socket of their own; what comes back
        /// to it goes to CommonMsgManager.
        /// </summary>
        public static UDPCommon CommonUDP = new UDPCommon();

        /// <summary>
        /// One socket per device address.
        /// </summary>
        public static Dictionary<IPAddress, UDPSingle> DicUDPHelper = new Dictionary<IPAddress, UDPSingle>();

        /// <summary>
        /// This phone's own IPv4 addresses, filled by GetMultiNetIp.
        /// </summary>
        public static List<NetIpInfo> MultiNetIpList = new List<NetIpInfo>();

        public static List<IPAddress> CanUsedIPList = new List<IPAddress>();

        /// <summary>
        /// Adds the IPv4 address of every network interface that is up, loopback excepted.
        /// </summary>
        public static void GetMultiNetIp()
        {
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback || netInterface.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation info in netInterface.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        MultiNetIpList.Add(new NetIpInfo { ip = info.Address });
                    }
                }
            }
        }
    }

    public class NetIpInfo
    {
        public IPAddress ip;
    }

    /// <summary>
    /// The shared socket: broadcast and multicast sends besides unicast.
    /// </summary>
    public class UDPCommon : UDPSingle
    {
        public UDPCommon() : base(IPAddress.Any)
        {
        }

        public bool BroadcastSend(byte[] data, int port)
        {
            return UdpSend(IPAddress.Broadcast, ref data, data.Length, port);
        }

        public bool MulticastGroupSend(byte[] data)
        {
            return UdpSend(UDPCollection.ReceviceMulticastGroupAddr, ref data, data.Length, UDPCollection.DefaultPortDes);
        }

        protected override void Receive(IPEndPoint IP, byte[] data)
        {
            CommonMsgManager.AddDataToList1(IP, ref data, 0, string.Empty, IP.Port);
        }
    }
}
