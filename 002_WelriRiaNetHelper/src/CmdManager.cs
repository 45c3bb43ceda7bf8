namespace WelriRia.NetHelper
{
    public class CmdManager
    {
        public static void SearchNetDevices()
        {
            // Empties the list of usable device addresses before asking again, so the list only
            // holds what answers this round of discovery.
            UDPCollection.CanUsedIPList.Clear();
            MsgData msgData = new MsgData();
            msgData.port = UDPCollection.DefaultPortDes;
            msgData.messageType = MsgType.MSG_GET_DEVINFO;
            msgData.subtype = 0;
            // The same message goes out twice, once by broadcast with subtype 0 and once by
            // multicast with subtype 1. ToBytes is called again after the subtype changes, so each
            // packet is serialized with its own subtype.
            UDPCollection.CommonUDP.BroadcastSend(msgData.ToBytes(), msgData.port);
            msgData.subtype = 1;
            UDPCollection.CommonUDP.MulticastGroupSend(msgData.ToBytes());
        }

        /// <summary>
        /// Asks one device for its info with subtype 2, routed through the per-address helper when
        /// one exists, else the shared socket.
        /// </summary>
        public static void GetDeviceInfo(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_GET_DEVINFO, 2, ip, null, string.Empty);
        }

        public static void GetParam(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.MSG_GETPARAM, 0, ip, null, tag);
        }

        public static void SetDeviceInfo(System.Net.IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(MsgType.MSG_SETDEVINFO, 0, ip, data, tag);
        }

        /// <summary>
        /// Sends MSG_QUICK_SET_IP_REQ by broadcast and multicast on the default port, as discovery
        /// does, rather than to the given address; the payload is passed through unchanged.
        /// </summary>
        public static void SetIP(System.Net.IPAddress ip, byte[] data, string tag)
        {
            MsgData msgData = new MsgData();
            msgData.port = UDPCollection.DefaultPortDes;
            msgData.messageType = MsgType.MSG_QUICK_SET_IP_REQ;
            msgData.data = data;
            UDPCollection.CommonUDP.BroadcastSend(msgData.ToBytes(), msgData.port);
            UDPCollection.CommonUDP.MulticastGroupSend(msgData.ToBytes());
        }

        public static void Login(System.Net.IPAddress ip, DataStructs.tag_users user)
        {
            byte[] data = WelriRia.Common.DataPack.ToBytes(user);
            sendDataToDevice(MsgType.MSG_LOGIN, 0, ip, data, string.Empty);
        }

        /// <summary>
        /// Logs in with a user record built by tag_users(0), serialized by DataPack.ToBytes inside
        /// Login.
        /// </summary>
        public static void LoginDev(System.Net.IPAddress ipaddr)
        {
            DataStructs.tag_users user = new DataStructs.tag_users(0);
            Login(ipaddr, user);
        }

        public static void SetHostMic(System.Net.IPAddress ip, byte[] data)
        {
            sendDataToDevice(MsgType.MSG_SETPARAM, 0, ip, data, string.Empty);
        }

        /// <summary>
        /// Asks for device info with subtype 0; GetAllInfoV2 uses subtype 1 and also requests
        /// player state and the playlist.
        /// </summary>
        public static void GetAllInfoV1(System.Net.IPAddress ip)
        {
            //获取设备信息
            sendDataToDevice(MsgType.MSG_GET_DEVINFO, 0, ip, null, string.Empty);
        }

        /// <summary>
        /// Sends three separate datagrams in a row; nothing here waits for a reply between them, so
        /// any pairing of answers happens where replies are received.
        /// </summary>
        public static void GetAllInfoV2(System.Net.IPAddress ip)
        {
            //获取设备信息
            sendDataToDevice(MsgType.MSG_GET_DEVINFO, 1, ip, null, string.Empty);
            //获取ncp播放控制状态
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 0, ip, null, string.Empty);
            //获取文件列表
            sendDataToDevice(MsgType.MSG_NETPLAYER_GET_PLAYLIST_REQ, 0, ip, null, string.Empty);
        }

        public static void GetAtsCmd(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.MSG_GET_ATS_CMD, 0, ip, null, tag);
        }

        /// <summary>
        /// The call carries a subtype, so it goes through the overload that sends only when the
        /// address has its own helper in DicUDPHelper; with none, nothing goes out.
        /// </summary>
        public static void SetAtsCmd(System.Net.IPAddress ip, byte[] data, int totalNum, int indexNum, string tag)
        {
            sendDataToDevice(MsgType.MSG_SET_ATS_CMD, 0, ip, data, totalNum, indexNum, 0, tag);
        }

        public static void DisConnect(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.DISCONNECT, 0, ip, null, tag);
        }

        public static void Puls(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.MSG_NPC_HEART_BEAT, 0, ip, null, tag);
        }

        public static void SetDspParam(System.Net.IPAddress ip, byte[] data)
        {
            sendDataToDevice(MsgType.MSG_SET_DSP_PARAM, 0, ip, data, string.Empty);
        }

        /// <summary>
        /// Start and close send the same MSG_NCP_LEVEL_NOTIFY message and differ only in the
        /// payload, IntToBytes(1) versus IntToBytes(0).
        /// </summary>
        public static void StartLevelNotify(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.MSG_NCP_LEVEL_NOTIFY, 0, ip, WelriRia.Common.DataConvert.IntToBytes(1), tag);
        }

        public static void CloseLevelNotify(System.Net.IPAddress ip, string tag)
        {
            sendDataToDevice(MsgType.MSG_NCP_LEVEL_NOTIFY, 0, ip, WelriRia.Common.DataConvert.IntToBytes(0), tag);
        }

        /// <summary>
        /// The scene index travels as the payload, converted by IntToBytes; LoadSence sends no tag.
        /// </summary>
        public static void LoadSence(System.Net.IPAddress ip, int index)
        {
            sendDataToDevice(MsgType.MSG_LOAD_PRE, 0, ip, WelriRia.Common.DataConvert.IntToBytes(index), string.Empty);
        }

        public static void SaveSence(System.Net.IPAddress ip, int index, string tag)
        {
            sendDataToDevice(MsgType.MSG_SAVE_PRE, 0, ip, WelriRia.Common.DataConvert.IntToBytes(index), tag);
        }

        /// <summary>
        /// The scene number is written into the header's reverse field, not the payload. The call
        /// has no subtype, so the port is chosen by message type, which puts MSG_SET_PRE_PARAM on
        /// PortCCDes.
        /// </summary>
        public static void UploadSence(System.Net.IPAddress ip, byte[] datas, int totalNum, int packIndex, byte senceIndex, string tag)
        {
            sendDataToDevice(MsgType.MSG_SET_PRE_PARAM, ip, datas, totalNum, packIndex, senceIndex, tag);
        }

        /// <summary>
        /// Same paged path as UploadSence, with reverse fixed at 0; the caller steps packIndex
        /// through totalNum chunks.
        /// </summary>
        public static void UploadDevUpgradeFile(System.Net.IPAddress ip, byte[] datas, int totalNum, int packIndex, string tag)
        {
            sendDataToDevice(MsgType.MSG_NCP_UPGRADE, ip, datas, totalNum, packIndex, 0, tag);
        }

        public static void GetNextPack(System.Net.IPAddress ip, int totalNum, int packIndex, string tag, MsgType msgType)
        {
            // Both counters go out whole in the header's 16-bit fields, so a pack index of 300
            // stays 300.
            sendDataToDevice(msgType, ip, null, totalNum, packIndex, 0, tag);
        }

        /// <summary>
        /// Passing a subtype routes this through the overload that sends only to addresses with a
        /// registered helper, unlike the overload above, which falls back to the shared socket.
        /// </summary>
        public static void GetNextPack(System.Net.IPAddress ip, int totalNum, int packIndex, string tag, MsgType msgType, byte subType)
        {
            sendDataToDevice(msgType, subType, ip, null, totalNum, packIndex, 0, tag);
        }

        public static void MuteAll(System.Net.IPAddress ip, bool flag, string tag)
        {
            if (flag)
            {
                byte[] mute = WelriRia.Common.DataConvert.StrToHexByte("55");
            }
            else
            {
                byte[] unmute = WelriRia.Common.DataConvert.StrToHexByte("AA");
            }

        }

        public static void SetSystemGain(System.Net.IPAddress ip, ushort gain, string tag)
        {
            byte[] gainBytes = WelriRia.Common.DataConvert.IntToBytes(gain);
        }

        /// <summary>
        /// Playlist paging uses MSG_NETPLAYER_BASE subtype 14. The subtype overload sends only if
        /// the address has its own helper.
        /// </summary>
        public static void GetPlayList(System.Net.IPAddress ip, int totalNum, int packIndex)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 14, ip, null, totalNum, packIndex, 0, string.Empty);
        }

        /// <summary>
        /// The player commands share MSG_NETPLAYER_BASE and differ by subtype. Subtype 0 is sent
        /// here, 1 pause, 4 previous, 5 next, 6 play by index, 7 play at time, 9 to 12 recording,
        /// and 13 volume.
        /// </summary>
        public static void Play(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 0, ip, null, string.Empty);
        }

        public static void Play(System.Net.IPAddress ip, int index)
        {
            // A negative index is clamped, so -3 plays item 0.
            if (index < 0)
                index = 0;
            byte[] data = WelriRia.Common.DataConvert.IntToBytes(index);
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 6, ip, data, string.Empty);
        }

        public static void SetVolume(System.Net.IPAddress ip, int volume)
        {
            // The cast keeps only the low 8 bits, so a volume of 300 goes out as 44 and -1 as 255.
            byte[] data = new byte[] { (byte)volume };
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 13, ip, data, string.Empty);
        }

        public static void Pre(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 4, ip, null, string.Empty);
        }

        public static void Next(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 5, ip, null, string.Empty);
        }

        public static void Pause(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 1, ip, null, string.Empty);
        }

        public static void PlayAtTime(System.Net.IPAddress ip, byte[] data)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 7, ip, data, string.Empty);
        }

        public static void StartRecord(System.Net.IPAddress ip, string fileName, int pan)
        {
            DataStructs.tag_record_ctr record = new DataStructs.tag_record_ctr();
            // The name is encoded as GB2312, then Array.Resize truncates it or pads it with zero
            // bytes to exactly MAX_SONG_NAME_LENGTH. This gives the struct a fixed-size field
            // before DataPack.ToBytes serializes it.
            record.song_name = System.Text.Encoding.GetEncoding("GB2312").GetBytes(fileName);
            Array.Resize(ref record.song_name, DataStructs.MAX_SONG_NAME_LENGTH);
            record.pan = pan;
            byte[] datas = WelriRia.Common.DataPack.ToBytes(record);
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 9, ip, datas, string.Empty);
        }

        public static void StopRecord(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 12, ip, null, string.Empty);
        }

        public static void PauseRecord(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 10, ip, null, string.Empty);
        }

        public static void ContinueRecord(System.Net.IPAddress ip)
        {
            sendDataToDevice(MsgType.MSG_NETPLAYER_BASE, 11, ip, null, string.Empty);
        }

        /// <summary>
        /// Central send path. A port of -1 means DefaultPortDes. A null payload leaves msgData.data
        /// as MsgData initializes it. The packet goes through the address's own helper in
        /// DicUDPHelper if present, otherwise through CommonUDP.
        /// </summary>
        private static void sendDataToDevice(MsgType msgType, byte subMsgType, System.Net.IPAddress ip, byte[]? data, string tag, int port = -1)
        {
            MsgData msgData = new MsgData();
            msgData.messageType = msgType;
            msgData.subtype = subMsgType;
            msgData.port = port == -1 ? UDPCollection.DefaultPortDes : port;
            if (data != null)
            {
                msgData.data = data;
            }
            byte[] sendData = msgData.ToBytes();
            if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref sendData, sendData.Length, msgData.port);
            else
                UDPCollection.CommonUDP.UdpSend(ip, ref sendData, sendData.Length, msgData.port);
        }

        /// <summary>
        /// Unlike the overload above, the port is used exactly as given, with no -1 fallback to the
        /// default port.
        /// </summary>
        private static void sendDataToDevice(MsgType msgType, byte subMsgType, System.Net.IPAddress ip, byte[]? data, int port)
        {
            MsgData msgData = new MsgData();
            msgData.messageType = msgType;
            msgData.subtype = subMsgType;
            msgData.port = port;
            if (data != null)
            {
                msgData.data = data;
            }
            byte[] sendData = msgData.ToBytes();
            if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref sendData, sendData.Length, msgData.port);
            else
                UDPCollection.CommonUDP.UdpSend(ip, ref sendData, sendData.Length, msgData.port);
        }

        /// <summary>
        /// Paged overload. Subtype and msgData.port are left unset, and totalNum, packIndex and
        /// reverse go into the header.
        /// </summary>
        private static void sendDataToDevice(MsgType msgType, System.Net.IPAddress ip, byte[]? data, int totalNum, int packIndex, byte reverse, string tag)
        {
            MsgData msgData = new MsgData();
            msgData.messageType = msgType;
            msgData.packIndex = packIndex;
            msgData.totalNum = totalNum;
            msgData.reverse = reverse;
            if (data != null)
            {
                msgData.data = data;
            }
            byte[] sendData = msgData.ToBytes();
            // Only MSG_GET_NCP_STATUS_REQ and MSG_LOGIN stay on DefaultPortDes; every other type,
            // such as MSG_NCP_UPGRADE, is sent to PortCCDes.
            int port = UDPCollection.DefaultPortDes;
            switch (msgType)
            {
                case MsgType.MSG_GET_NCP_STATUS_REQ:
                case MsgType.MSG_LOGIN:
                    break;
                default:
                    port = UDPCollection.PortCCDes;
                    break;
            }
            if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref sendData, sendData.Length, port);
            else
                UDPCollection.CommonUDP.UdpSend(ip, ref sendData, sendData.Length, port);
        }

        /// <summary>
        /// Paged overload with a subtype. Unlike the other overloads it has no CommonUDP fallback,
        /// so when DicUDPHelper has no entry for the address the message is silently not sent.
        /// </summary>
        private static void sendDataToDevice(MsgType msgType, byte subType, System.Net.IPAddress ip, byte[]? data, int totalNum, int packIndex, byte reverse, string tag)
        {
            if (UDPCollection.DicUDPHelper.ContainsKey(ip))
            {
                MsgData msgData = new MsgData();
                msgData.messageType = msgType;
                msgData.packIndex = packIndex;
                msgData.totalNum = totalNum;
                msgData.reverse = reverse;
                msgData.subtype = subType;
                if (data != null)
                {
                    msgData.data = data;
                }
                byte[] sendData = msgData.ToBytes();
                // The port is whatever msgData.port holds after construction, since this path
                // never assigns it.
                UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref sendData, sendData.Length, msgData.port);
            }
        }

        /// <summary>
        /// With isCustom the bytes are sent raw to the control port with no message header;
        /// otherwise they are wrapped as an MSG_INFINITECMD message and sent to the default port.
        /// </summary>
        public static void SendDataToDevice(System.Net.IPAddress ip, byte[] data, bool isCustom = true, byte subType = 0)
        {
            // Raw bytes bypass MsgData entirely and always go to PortCCDes, with the usual
            // per-address helper or CommonUDP routing.
            if (isCustom)
            {
                if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                    UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref data, data.Length, UDPCollection.PortCCDes);
                else
                    UDPCollection.CommonUDP.UdpSend(ip, ref data, data.Length, UDPCollection.PortCCDes);
            }
            else
                sendDataToDevice(MsgType.MSG_INFINITECMD, subType, ip, data, string.Empty, UDPCollection.DefaultPortDes);
        }

        /// <summary>
        /// Like SendDataToDevice, but the caller chooses the port for both raw and wrapped sends.
        /// On the wrapped path a port of -1 falls back to DefaultPortDes through the central
        /// overload.
        /// </summary>
        public static void SendCmdToDevice(System.Net.IPAddress ip, byte[] cmdData, int port, bool isCustom = true, byte subType = 0)
        {
            if (isCustom)
            {
                if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                    UDPCollection.DicUDPHelper[ip].UdpSend(ip, ref cmdData, cmdData.Length, port);
                else
                    UDPCollection.CommonUDP.UdpSend(ip, ref cmdData, cmdData.Length, port);

            }
            else
                sendDataToDevice(MsgType.MSG_INFINITECMD, subType, ip, cmdData, string.Empty, port);
        }

        /// <summary>
        /// TCP variant: the raw bytes, or an MSG_INFINITECMD message built from them, are sent over
        /// a connection kept per IP and port.
        /// </summary>
        public static void SendCmdToDeviceByTcp(System.Net.IPAddress ip, byte[] cmdData, int port, bool isCustom = true, byte subType = 0)
        {
            byte[] data;
            if (isCustom)
            {
                data = cmdData;
            }
            else
            {
                MsgData msgData = new MsgData();
                msgData.messageType = MsgType.MSG_INFINITECMD;
                msgData.subtype = subType;
                msgData.port = msgData.port == -1 ? UDPCollection.DefaultPortDes : port;
                if (cmdData != null)
                {
                    msgData.data = cmdData;
                }
                data = msgData.ToBytes();
            }
            // IPEndPoint compares by address and port, so a new endpoint object for the same
            // device and port finds the existing entry.
            var endpoint = new System.Net.IPEndPoint(ip, port);
            if (TCPCollection.DicTCPHelper.ContainsKey(endpoint))
                TCPCollection.DicTCPHelper[endpoint].SendData(ref data);
            else
            {
                // The first send to an endpoint creates a TCPSingle and stores it in DicTCPHelper,
                // so later sends to the same address and port reuse that object instead of making
                // a new one.
                TCPCollection.DicTCPHelper[endpoint] = new TCPSingle(ip, port);
                TCPCollection.DicTCPHelper[endpoint].SendData(ref data);
            }
        }
    }
}
