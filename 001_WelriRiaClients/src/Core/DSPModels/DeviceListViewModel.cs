/*
 * Keeps a bindable list of scanned devices in step with DevManager. Each device report from the
 * network layer adds a new DSPDevice to both SearchedDevices and the list, then refreshes the
 * online flags. An offline notice from DevManager clears the flag on the matching list entry. The
 * list and SearchedDevices share the same instances, while DevManager's online map holds clones.
 */
using WelriRia.NetHelper;
using MvvmHelpers;
using System.Collections.ObjectModel;
using System.Linq;

using NetHelper = WelriRia.NetHelper;


namespace WelriRia.Clients.Core.DSPModels
{
    public class DeviceListViewModel
    {
        private ObservableCollection<DSPDevice> deviceList = new ObservableCollection<DSPDevice>();
        public ObservableCollection<DSPDevice> DeviceList {
            get
            {
                return deviceList;
            }
            set
            {
                deviceList = value;
            }
        }

        public DeviceListViewModel()
        {
            registEvent();
        }

        /// <summary>
        /// Reorders the collection in place, so views bound to it follow. Addresses compare byte by
        /// byte in network order, IPv6 too.
        /// </summary>
        public void SortDevices()
        {
            var sorted = deviceList.OrderBy(d => string.Concat(d.IPAddr.GetAddressBytes().Select(b => b.ToString("X2"))), System.StringComparer.Ordinal).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                // Items before i are already in place, so each Move pulls the next sorted device
                // forward into slot i.
                deviceList.Move(deviceList.IndexOf(sorted[i]), i);
            }
        }

        private void registEvent()
        {
            NetHelper.CommonMsgManager.DevicesGetted += MsgManager_DevicesGetted;
            DevManager.CurrentDeviceOfflined += DevManager_CurrentDeviceOfflined;
        }

        private void DevManager_CurrentDeviceOfflined(object sender, NetHelper.NetEventArgs e)
        {
            // OfflineDevice raises this event before removing the address, so this check passes
            // for every offline notice it sends.
            if (DevManager.OnlinedDevices.ContainsKey(e.IP))
            {
                foreach (var d in DeviceList)
                {
                    if (d.IPAddr.Equals(e.IP))
                    {
                        d.IsOnline = false;
                        break;
                    }
                }
            }
        }

        private void MsgManager_DevicesGetted(object sender, NetHelper.NetEventArgs e)
        {
            NetHelper.DataStructs.devInfo info = (NetHelper.DataStructs.devInfo)e.obj;
            // A repeated report for a known address adds nothing.
            if (DevManager.SearchedDevices.ContainsKey(new System.Net.IPAddress(info.ipaddr)))
            {
                //如果已经存在，则略过
            }
            else
            {
                
                DSPDevice dev = new DSPDevice(info);
                DevManager.SearchedDevices.Add(dev.IPAddr,dev);
                DeviceList.Add(dev);
            }

            //更新设备的在线状态
            foreach(var d in DeviceList)
            {
                // This only ever sets the flag to true; clearing it is left to the offline
                // handler.
                if (DevManager.OnlinedDevices.ContainsKey(d.IPAddr))
                {
                    d.IsOnline = true;
                    
                }
            }

        }

    }
}
