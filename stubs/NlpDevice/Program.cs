// Stands in for an NLP DSP device the phone controls or, with --listen, for the plain UDP/TCP
// receiver of a user button's custom commands. Lines typed on standard input change the device
// and tell the app, as the device's own panel would; `help` lists them.
using System.Net;
using System.Net.Sockets;
using System.Text;
using WelriRia.Common;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.NlpDevice
{
    public class Program
    {
        private const string Usage = "usage: NlpDevice <address> [--name N] [--type T] [--no N] [--backup] [--in N] [--out N]"
            + " [--video INxOUT] [--chair M,M..] [--level-ms MS] [--silent]\n       NlpDevice --listen udp|tcp <address> <port>";
        private const string Help = "lines (channels, scenes, groups count from 0): silent | resume | in|out <ch> gain <dB>"
            + " | in|out <ch> mute|pol|link on|off | in <ch> phantom on|off | in|out <ch> name <text> | sys mute on|off"
            + " | mix|video <in> <out> on|off|<dB> | videoreport | scene <n> | save <n> | scenename <n> <text>"
            + " | group in|out <g> <ch,ch..> (g -1: none) | groups normal|bd | mic <no> on|off | host <status>"
            + " | usb [play [<song>] | pause | next | prev | volume <0-100> | disk in|out]"
            + " | redundant <app-address> <standby> <active> | reply hex <hex..> | reply text <text> | levels show|hide | quit";
        private const string ListenHelp = "lines: reply hex <hex..> | reply text <text> | quit";
        private static readonly object printLock = new object();
        private static Action<byte[]> listenReply;

        public static void Print(string line)
        {
            lock (printLock)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
            }
        }

        public static int Main(string[] args)
        {
            try
            {
                if (args.Length == 4 && args[0] == "--listen" && (args[1] == "udp" || args[1] == "tcp"))
                {
                    listen(args[1] == "tcp", new IPEndPoint(address(args[2]), int.Parse(args[3])));
                    return loop(null);
                }
                var opts = new Dictionary<string, string>();
                string addr = null;
                for (int i = 0; i < args.Length; i++)
                {
                    if (!args[i].StartsWith("--"))
                        addr = args[i];
                    else
                        opts[args[i]] = args[i] == "--backup" || args[i] == "--silent" ? "" : args[++i];
                }
                Func<string, string, string> get = (k, d) => opts.TryGetValue(k, out string v) ? v : d;
                string[] video = get("--video", "4x4").Split('x');
                var state = new DspState(int.Parse(get("--in", "8")), int.Parse(get("--out", "8")), int.Parse(video[0]), int.Parse(video[1]))
                {
                    Name = get("--name", "NLP-DSP"), DeviceType = byte.Parse(get("--type", "1")), DevNo = byte.Parse(get("--no", "0")),
                    Master = !opts.ContainsKey("--backup")
                };
                state.ChairMics.UnionWith(get("--chair", "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(short.Parse));
                var dev = new Device(address(addr), state) { Silent = opts.ContainsKey("--silent") };
                dev.Start(int.Parse(get("--level-ms", "500")));
                return loop(dev);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException || ex is SocketException || ex is OverflowException)
            {
                Console.Error.WriteLine(ex.Message + "\n" + Usage);
                return 2;
            }
        }

        /// <summary>
        /// A loopback address other than 127.0.0.1, which the app takes for "no device".
        /// </summary>
        private static IPAddress address(string text)
        {
            if (!IPAddress.TryParse(text ?? "", out IPAddress ip) || !IPAddress.IsLoopback(ip) || ip.Equals(IPAddress.Loopback))
            {
                throw new ArgumentException("give a loopback address other than 127.0.0.1, e.g. 127.0.0.2");
            }
            return ip;
        }

        private static int loop(Device dev)
        {
            Console.WriteLine(dev == null ? ListenHelp : Help);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (w.Length > 2 && w[0] == "reply")
                    {
                        string rest = line.TrimStart()[5..].TrimStart()[w[1].Length..].TrimStart();
                        byte[] data = w[1] == "hex" ? DataConvert.StrToHexByte(rest.Replace(" ", "")) : Encoding.ASCII.GetBytes(rest);
                        if (dev == null) listenReply(data); else lock (dev.Lock) dev.Reply(data);
                    }
                    else if (w.Length > 0)
                    {
                        if (dev == null) throw new FormatException(w[0] + "?");
                        lock (dev.Lock)
                        {
                            command(dev, w);
                        }
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is OverflowException
                    || ex is IOException || ex is SocketException || ex is InvalidOperationException)
                {
                    Console.WriteLine("? " + ex.Message + "\n" + (dev == null ? ListenHelp : Help));
                }
            }
            return 0;
        }

        private static void command(Device dev, string[] w)
        {
            DspState s = dev.State;
            Func<string, int> on = v => v == "on" ? 1 : v == "off" ? 0 : throw new FormatException("on or off, not " + v);
            Func<string, int> db = v => (int)Math.Round(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture) * 100);
            byte[] p;
            switch (w[0])
            {
                case "help":
                    Console.WriteLine(Help);
                    return;
                case "silent":
                case "resume":
                    dev.Silent = w[0] == "silent";
                    Print(dev.Silent ? "silent: answering nothing" : "answering again");
                    return;
                case "levels":
                    dev.LogLevels = w[1] == "show";
                    return;
                case "in":
                case "out":
                    Funcs f = w[0] == "in" ? DspState.InF : DspState.OutF;
                    int ch = int.Parse(w[1]);
                    p = w[2] switch
                    {
                        "gain" => DspState.Param(f.Module, Funcs.Gain, ch, db(w[3])),
                        "mute" => DspState.Param(f.Module, Funcs.Mute, ch, on(w[3])),
                        "pol" => DspState.Param(f.Module, f.Pol, ch, on(w[3])),
                        "link" => DspState.Param(f.Module, f.Link, ch, on(w[3])),
                        "phantom" when f == DspState.InF => DspState.Param(f.Module, f.Phantom, ch, on(w[3])),
                        "name" => DspState.NameParam(f, ch, string.Join(" ", w[3..])),
                        _ => throw new FormatException(w[2] + "?"),
                    };
                    break;
                case "sys":
                    p = DspState.Param(DspState.ModSystem, 2, on(w[2]));
                    break;
                case "mix":
                case "video":
                    int cell = int.Parse(w[2]) | int.Parse(w[1]) << 8;
                    int module = w[0] == "mix" ? DspState.ModMatrix : DspState.ModVideo;
                    p = w[3] == "on" || w[3] == "off" ? DspState.Param(module, 1, cell, on(w[3])) : DspState.Param(module, 2, cell, db(w[3]));
                    break;
                case "videoreport":
                    dev.Notify(MsgType.MSG_USB_CONTROL_RES, s.VideoReport(), "tag_videoMixer " + s.Video.GetLength(1) + "x" + s.Video.GetLength(0));
                    return;
                case "usb":
                    dev.Usb(w[1..]);
                    return;
                case "scene":
                    s.LoadScene(int.Parse(w[1]) % MAX_SUPPORT_SENECE);
                    dev.NotifyScene();
                    return;
                case "save":
                    s.SaveScene(int.Parse(w[1]) % MAX_SUPPORT_SENECE);
                    Print("scene " + s.Scene + " saved");
                    return;
                case "scenename":
                    s.SceneNames[int.Parse(w[1])] = string.Join(" ", w[2..]);
                    return;
                case "group":
                    DspState.SetGroup(w[1] == "in" ? s.InGroup : s.OutGroup, int.Parse(w[2]), w[3].Split(',').Select(int.Parse));
                    dev.NotifyGroups();
                    return;
                case "groups":
                    s.GroupBd = w[1] == "bd";
                    dev.NotifyGroups();
                    return;
                case "mic":
                    s.SwitchMic(short.Parse(w[1]), on(w[2]) == 1);
                    dev.NotifyMics();
                    return;
                case "host":
                    s.HostStatus = byte.Parse(w[1]);
                    dev.NotifyMics();
                    return;
                case "redundant":
                    IPAddress app = IPAddress.Parse(w[1]);
                    dev.Redundant(IPAddress.IsLoopback(app) ? app : throw new ArgumentException("the app's address must be loopback"),
                        IPAddress.Parse(w[2]), IPAddress.Parse(w[3]));
                    return;
                default:
                    throw new FormatException(w[0] + "?");
            }
            dev.Set(p, "set ");
        }

        /// <summary>
        /// Prints what arrives on a plain UDP or TCP port; `reply` answers the last sender.
        /// </summary>
        private static void listen(bool tcp, IPEndPoint ep)
        {
            object last = null;
            if (tcp)
            {
                var server = new TcpListener(ep);
                server.Start();
                listenReply = d => (last as TcpClient)?.GetStream().Write(d, 0, d.Length);
                background(() =>
                {
                    TcpClient client = server.AcceptTcpClient();
                    EndPoint from = client.Client.RemoteEndPoint;
                    Print("connected " + from);
                    background(() =>
                    {
                        byte[] buf = new byte[4096];
                        int n = client.GetStream().Read(buf, 0, buf.Length);
                        last = client;
                        Print(n > 0 ? "<- " + from + " " + Dump.Bytes(buf[..n]) : "closed " + from);
                        return n > 0;
                    });
                    return true;
                });
            }
            else
            {
                var udp = new UdpClient(ep);
                listenReply = d => udp.Send(d, d.Length, last as IPEndPoint);
                background(() =>
                {
                    IPEndPoint from = null;
                    byte[] d;
                    try
                    {
                        d = udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        return true;
                    }
                    last = from;
                    Print("<- " + from + " " + Dump.Bytes(d));
                    return true;
                });
            }
            listenReply += d => Print("-> " + (last is TcpClient t ? t.Client.RemoteEndPoint : last) + " " + Dump.Bytes(d));
            Print("listening on " + (tcp ? "tcp " : "udp ") + ep);
        }

        /// <summary>
        /// Runs step on a background thread for as long as it returns true and throws nothing.
        /// </summary>
        private static void background(Func<bool> step)
        {
            new Thread(() =>
            {
                try
                {
                    while (step())
                    {
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException)
                {
                }
            }) { IsBackground = true }.Start();
        }
    }

    public static class Dump
    {
        public static string Bytes(byte[] d)
        {
            return "[" + DataConvert.BytesToHex(d) + "] \"" + new string(d.Select(b => b >= 32 && b < 127 ? (char)b : '.').ToArray()) + "\"";
        }

        /// <summary>
        /// A custom command as the app frames it: [board type, length, 0, 0] and the payload,
        /// which may be a SerialCmdData (B4, baudrate, databit, stopbit, checkbit, serialNo,
        /// length u16, command); anything else is shown as it is.
        /// </summary>
        public static string Frame(byte[] d)
        {
            string s = string.Empty;
            if (d.Length >= 4 && d[0] <= 3 && d[1] == (byte)(d.Length - 4) && d[2] == 0 && d[3] == 0)
            {
                s = (BoardOptType)d[0] + " ";
                d = d[4..];
            }
            if (d.Length >= 8 && d[0] == 0xB4 && BitConverter.ToInt16(d, 6) == d.Length - 8)
            {
                s += "serial " + d[5] + " baudrate " + d[1] + " databit " + d[2] + " stopbit " + d[3] + " checkbit " + d[4] + " ";
                d = d[8..];
            }
            return s + Bytes(d);
        }
    }
}
