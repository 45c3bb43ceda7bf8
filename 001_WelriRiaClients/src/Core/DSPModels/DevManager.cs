/*
 * Tracks device state in three shared static collections: devices found by scanning, devices
 * currently online, and addresses that dropped off. A device can be marked online only if a scan
 * found it first. Going offline moves its address from the online map to the offline list, and
 * coming back online reverses that.
 */
using WelriRia.NetHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;

namespace WelriRia.Clients.Core.DSPModels
{
    public class DevManager
    {
        public static Dictionary<IPAddress, DSPDevice> SearchedDevices = new Dictionary<IPAddress, DSPDevice>();//扫描得到的设备
        public static Dictionary<IPAddress, DSPDevice> OnlinedDevices = new Dictionary<IPAddress, DSPDevice>();//在线设备
        public static List<IPAddress> OfflinedDevices = new List<IPAddress>();//掉线设备

        public static event EventHandler<NetEventArgs> CurrentDeviceOfflined;

        public static void OfflineDevice(IPAddress ip)
        {
            if (OnlinedDevices.ContainsKey(ip))
            {
                NetEventArgs args = new NetEventArgs();
                args.IP = ip;
                // The event is raised before removal, so handlers still find the address in
                // OnlinedDevices.
                EventHelper.RaiseNetEvent(CurrentDeviceOfflined, null, args);
                OnlinedDevices.Remove(ip);
                if (!OfflinedDevices.Contains(ip))
                {
                    OfflinedDevices.Add(ip);
                }
            }
        }

        public static void AddOnlineDevice(IPAddress ip)
        {
            if (SearchedDevices.ContainsKey(ip))
            {
                // A repeated online call for the same address changes nothing.
                if (!OnlinedDevices.ContainsKey(ip))
                {
                    // The online entry is the result of Clone(), not the instance held in
                    // SearchedDevices.
                    DSPDevice d = SearchedDevices[ip].Clone();
                    d.IsOnline = true;
                    OnlinedDevices.Add(ip, d);
                    if (OfflinedDevices.Contains(ip))
                        OfflinedDevices.Remove(ip);
                }
            }
        }
    }
}
