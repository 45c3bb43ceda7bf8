// Stands in for an NLP DSP device on the network: UDP DefaultPortDes (6411, protocol) and
// PortCCDes (6412, custom commands and their raw replies) on one loopback address. Replies go to
// the sender's address and port, marked as feedback (direction 1).
using System.Net;
using System.Net.Sockets;
using WelriRia.Common;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.NlpDevice
{
    public partial class Device
    {
        private const int PackLen = 1008;

        public DspState State;
        public volatile bool Silent, LogLevels = true;
        public readonly object Lock = new object();
        private IPAddress _ip;
        private UdpClient _udp, _udpCC;
        /// <summary>
        /// Senders on the protocol port, true while they want level reports.
        /// </summary>
        private Dictionary<IPEndPoint, bool> _clients = new Dictionary<IPEndPoint, bool>();
        /// <summary>
        /// The status a transfer began with, per sender and layout, so all its packs agree.
        /// </summary>
        private Dictionary<(IPEndPoint, byte), byte[]> _status = new Dictionary<(IPEndPoint, byte), byte[]>();
        private IPEndPoint _lastCmdSender;
        private DateTime _start = DateTime.Now;
        private Timer _levelTimer;

        public Device(IPAddress ip, DspState state)
        {
            _ip = ip;
            State = state;
        }

        public void Start(int levelMs)
        {
            _udp = new UdpClient(new IPEndPoint(_ip, UDPCollection.DefaultPortDes));
            _udpCC = new UdpClient(new IPEndPoint(_ip, UDPCollection.PortCCDes));
            foreach (UdpClient u in new[] { _udp, _udpCC })
            {
                new Thread(() => receive(u)) { IsBackground = true }.Start();
            }
            _levelTimer = new Timer(_ => sendLevels(), null, levelMs, levelMs);
            startUsb();
            Program.Print("NLP device '" + State.Name + "' on " + _ip + ":" + UDPCollection.DefaultPortDes + "/" + UDPCollection.PortCCDes
                + ", " + State.In.Length + " in, " + State.Out.Length + " out" + (Silent ? ", silent" : ""));
        }

        private void receive(UdpClient udp)
        {
            while (true)
            {
                IPEndPoint from = null;
                try
                {
                    byte[] data = udp.Receive(ref from);
                    lock (Lock)
                    {
                        handle(from, data, udp == _udpCC);
                    }
                }
                catch (Exception ex) when (!(ex is ObjectDisposedException))
                {
                    Program.Print("<- " + from + ": " + ex.Message);
                }
            }
        }

        private void handle(IPEndPoint from, byte[] data, bool cc)
        {
            MsgData msg = new MsgData();
            msg.FromCmdBytes(data);
            bool framed = msg.data != data;
            byte[] d = msg.data;
            string head = "<- " + from + (cc ? " [cc] " : " ") + (framed ? msg.messageType + " " : "raw ");
            if (Silent)
            {
                Program.Print(head + "(silent: no answer)");
                return;
            }
            if (cc || !framed || msg.messageType == MsgType.MSG_INFINITECMD)
            {
                // Custom commands: raw, or framed (0x74 / 0x00 on the control port, 0xB6 with the
                // board type as subtype on the protocol port).
                _lastCmdSender = from;
                Program.Print(head + (framed ? "sub " + msg.subtype + ": " + Dump.Frame(d) : Dump.Bytes(d)));
                return;
            }
            _clients.TryAdd(from, false);
            switch (msg.messageType)
            {
                case MsgType.MSG_LOGIN:
                    var user = (tag_users?)d.ToStruct(typeof(tag_users));
                    Program.Print(head + "user '" + user?.username + "' role " + user?.role_id);
                    send(from, MsgType.MSG_LOGIN_RES, 0, DataConvert.IntToBytes((int)strCode.Success), "ok");
                    // A new client is told the host-mic state at once, as every client is on a change.
                    send(from, MsgType.MSG_HOST_MIC_GET_RES, 0, State.HostMics(), micText());
                    break;
                case MsgType.MSG_GET_DEVINFO when msg.subtype == 2:
                    Program.Print(head + "sub 2 (device info)");
                    send(from, MsgType.MSG_GET_DEVINFO_RES, 0, State.DevInfo(_ip.GetAddressBytes()), "devInfo '" + State.Name + "' type " + State.DeviceType);
                    break;
                case MsgType.MSG_GET_DEVINFO:
                case MsgType.MSG_GET_NCP_STATUS_REQ:
                    bool first = msg.messageType == MsgType.MSG_GET_DEVINFO;
                    Program.Print(head + "sub " + msg.subtype + (first ? " (status)" : " pack " + msg.packIndex));
                    if (first || !_status.ContainsKey((from, msg.subtype)))
                    {
                        _status[(from, msg.subtype)] = State.Status(msg.subtype == 0);
                    }
                    sendPack(from, MsgType.MSG_GET_NCP_STATUS_RES, msg.subtype, _status[(from, msg.subtype)], first ? 0 : msg.packIndex,
                        msg.subtype == 0 ? "sInfo_status_v1" : "sInfo_status");
                    break;
                case MsgType.MSG_PULS:
                    Program.Print(head);
                    send(from, MsgType.MSG_PULS, 0, null, string.Empty);
                    break;
                case MsgType.MSG_START_LEVEL:
                    _clients[from] = d.Length >= 4 && BitConverter.ToInt32(d, 0) == 1;
                    Program.Print(head + (_clients[from] ? "on" : "off"));
                    break;
                case MsgType.MSG_DISCONNECT:
                    _clients.Remove(from);
                    Program.Print(head);
                    send(from, MsgType.MSG_DISCONNECT, 0, null, string.Empty);
                    break;
                case MsgType.MSG_SET_DEVPARAM:
                    Set(d, head + "[" + DataConvert.BytesToHex(d) + "] ");
                    break;
                case MsgType.MSG_LOADSENCE:
                case MsgType.MSG_SAVESENCE:
                    int n = d.Length >= 4 ? BitConverter.ToInt32(d, 0) : -1;
                    Program.Print(head + n);
                    if (n >= 0 && n < MAX_SUPPORT_SENECE && msg.messageType == MsgType.MSG_SAVESENCE)
                    {
                        State.SaveScene(n);
                        send(from, MsgType.MSG_SAVESENCE_RES, 0, DataConvert.IntToBytes(n), n.ToString());
                    }
                    else if (n >= 0 && n < MAX_SUPPORT_SENECE)
                    {
                        State.LoadScene(n);
                        NotifyScene();
                    }
                    break;
                case MsgType.MSG_DEV_SET_GROUP_REQ:
                    bool ok = State.TakeGroups(d);
                    Program.Print(head + d.Length + " bytes" + (ok ? "" : " (too short)"));
                    if (ok)
                    {
                        NotifyGroups();
                    }
                    break;
                case MsgType.MSG_HOST_MIC_CTRL_REQ:
                    var cmd = (tag_micCmd)d.ToStruct(typeof(tag_micCmd));
                    Program.Print(head + "mic " + cmd.mic_no + " " + (cmd.mic_onoff == 1 ? "on" : "off"));
                    State.SwitchMic(cmd.mic_no, cmd.mic_onoff == 1);
                    NotifyMics();
                    break;
                case MsgType.MSG_HOST_MIC_GET_REQ:
                    Program.Print(head);
                    send(from, MsgType.MSG_HOST_MIC_GET_RES, 0, State.HostMics(), micText());
                    break;
                case MsgType.MSG_USB_CONTROL_REQ:
                    Program.Print(head + Player.Asked(msg));
                    Usb(from, msg);
                    break;
                default:
                    Program.Print(head + "sub " + msg.subtype + ", " + d.Length + " bytes (not answered)");
                    break;
            }
        }

        private void send(IPEndPoint to, MsgType type, byte sub, byte[] data, string text, int total = 1, int index = 0)
        {
            MsgData msg = new MsgData { messageType = type, subtype = sub, totalNum = total, packIndex = index, direction = 1, data = data ?? new byte[0] };
            byte[] bytes = msg.ToBytes();
            _udp.Send(bytes, bytes.Length, to);
            if (type != MsgType.MSG_START_LEVEL || LogLevels)
            {
                Program.Print("-> " + to + " " + type + (total > 1 ? " pack " + index + "/" + total : "") + " " + text);
            }
        }

        private void sendPack(IPEndPoint to, MsgType type, byte sub, byte[] all, int k, string text)
        {
            int total = (all.Length + PackLen - 1) / PackLen;
            if (k < total)
            {
                send(to, type, sub, all.Skip(k * PackLen).Take(PackLen).ToArray(), text, total, k);
            }
        }

        /// <summary>
        /// Sends to every client of the protocol port.
        /// </summary>
        public void Notify(MsgType type, byte[] data, string text, byte sub = 0)
        {
            foreach (IPEndPoint ep in Silent ? new List<IPEndPoint>() : _clients.Keys.ToList())
            {
                send(ep, type, sub, data, text);
            }
        }

        /// <summary>
        /// Applies a parameter change (a 0x21 payload), prints what it changed after note and
        /// reports the resulting values to every client.
        /// </summary>
        public void Set(byte[] param, string note)
        {
            var notes = State.Apply(param, out string text);
            Program.Print(note + text);
            notes.ForEach(p => Notify(MsgType.MSG_SET_DEVPARAM, p, "[" + DataConvert.BytesToHex(p) + "]"));
        }

        public void NotifyScene()
        {
            Notify(MsgType.MSG_LOADSENCE_RES, DataConvert.IntToBytes(State.Scene), State.Scene + " '" + State.SceneNames[State.Scene] + "'");
        }

        public void NotifyGroups()
        {
            Func<uint[], string> masks = g => string.Join(" ", g.Select((m, i) => m == 0 ? null : "g" + i + ":" + m.ToString("X")).Where(t => t != null));
            Notify(MsgType.MSG_DEV_SET_GROUP_RES, State.Groups(), (State.GroupBd ? "tag_group_bd" : "tag_normalGroup") + " in [" + masks(State.InGroup)
                + "] out [" + masks(State.OutGroup) + "]");
        }

        public void NotifyMics()
        {
            Notify(MsgType.MSG_HOST_MIC_GET_RES, State.HostMics(), micText());
        }

        private string micText()
        {
            return "host " + State.HostStatus + " open [" + string.Join(",", State.OpenMics) + "] chair [" + string.Join(",", State.OnChairMics) + "]";
        }

        private void sendLevels()
        {
            lock (Lock)
            {
                if (Silent || !_clients.ContainsValue(true))
                {
                    return;
                }
                short[] levels = State.Levels((DateTime.Now - _start).TotalSeconds);
                byte[] all = levels.SelectMany(BitConverter.GetBytes).ToArray();
                string text = string.Join(" ", levels.Select((l, i) => (i == State.In.Length ? "| " : "") + (l / 100.0).ToString("0.0")));
                foreach (IPEndPoint ep in _clients.Where(c => c.Value).Select(c => c.Key).ToList())
                {
                    for (int k = 0; k * PackLen < all.Length; k++)
                    {
                        sendPack(ep, MsgType.MSG_START_LEVEL, 0, all, k, text);
                    }
                }
            }
        }

        /// <summary>
        /// A raw reply from the control port to the sender of the last custom command (else to
        /// every client).
        /// </summary>
        public void Reply(byte[] data)
        {
            foreach (IPEndPoint ep in _lastCmdSender != null ? new List<IPEndPoint> { _lastCmdSender } : _clients.Keys.ToList())
            {
                _udpCC.Send(data, data.Length, ep);
                Program.Print("-> " + ep + " [cc] raw " + Dump.Bytes(data));
            }
        }

        /// <summary>
        /// Tells the app at appIp (UDP 6414) that active has taken over from standby.
        /// </summary>
        public void Redundant(IPAddress appIp, IPAddress standby, IPAddress active)
        {
            var r = new redundant_switch { standby_ipaddr = standby.GetAddressBytes(), actived_ipaddr = active.GetAddressBytes() };
            send(new IPEndPoint(appIp, 6414), MsgType.MSG_REDUNDANT_SWITCH, 0, DataPack.ToBytes(r), "standby " + standby + " active " + active);
        }
    }
}
