// Stands in for the PC layout editor's link to the phone: it searches for a phone (0x7C, answered
// by 0x7D with mobile_deviceInfo) and uploads a layout file to it in acknowledged packs (0x7E,
// each answered by 0x7F with the same totalNum/packIndex), over the app's UDP port 6414.
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using WelriRia.Common;
using WelriRia.NetHelper;

namespace WelriRia.LayoutEditor
{
    public class Program
    {
        /// <summary>
        /// The app's FileUDPServer port (64144 when 6414 was taken: give it as address:port).
        /// </summary>
        private const int PhonePort = 6414;
        private const int PackLen = 1008;
        private const int TimeoutMs = 1000;
        private const int Tries = 3;

        public static int Main(string[] args)
        {
            var rest = args.Where(a => a != "--packed").ToArray();
            bool packed = rest.Length != args.Length;
            IPEndPoint phone = rest.Length > 1 ? parsePhone(rest[1]) : null;

            if (rest.Length == 2 && rest[0] == "search" && phone != null && !packed)
            {
                return search(phone);
            }
            if (rest.Length == 3 && rest[0] == "upload" && phone != null)
            {
                return upload(phone, rest[2], packed);
            }
            Console.Error.WriteLine("usage: LayoutEditor search <phone-address>[:port]");
            Console.Error.WriteLine("       LayoutEditor upload <phone-address>[:port] <layout.json>");
            Console.Error.WriteLine("       LayoutEditor upload <phone-address>[:port] --packed <layout.data>");
            return 2;
        }

        private static IPEndPoint parsePhone(string text)
        {
            if (!IPEndPoint.TryParse(text, out IPEndPoint ep))
            {
                Console.Error.WriteLine("not an IP address: " + text);
                return null;
            }
            if (ep.Port == 0)
            {
                ep.Port = PhonePort;
            }
            return ep;
        }

        /// <summary>
        /// Asks the phone for its description and prints it.
        /// </summary>
        private static int search(IPEndPoint phone)
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                MsgData req = new MsgData();
                req.messageType = MsgType.MSG_GET_MOBILEDEVICE;
                req.direction = 1;

                MsgData res = request(udp, phone, req, MsgType.MSG_GET_MOBILEDEVICE_RES, out IPEndPoint from);
                var info = res == null ? null : res.data.ToStruct(typeof(DataStructs.mobile_deviceInfo));
                if (info == null)
                {
                    Console.WriteLine("no answer from " + phone + " (is the app running and on this network?)");
                    return 1;
                }
                var dev = (DataStructs.mobile_deviceInfo)info;
                Console.WriteLine("phone at " + from);
                Console.WriteLine("  name:         " + dev.device_name);
                Console.WriteLine("  system:       " + dev.system_version);
                Console.WriteLine("  manufacturer: " + dev.manufactuers);
                Console.WriteLine("  platform:     " + (Enum_DevicePlatform)dev.device_platform);
                Console.WriteLine("  idiom:        " + (Enum_Idom)dev.devcie_idom);
                Console.WriteLine("  screen:       " + dev.width + " x " + dev.height + ", density " + dev.density);
                Console.WriteLine("  address:      " + (dev.ipaddr.All(b => b == 0) ? "(not given)" : new IPAddress(dev.ipaddr).ToString()));
                return 0;
            }
        }

        /// <summary>
        /// Sends the layout in packs of 1008 bytes, each after the previous one was acknowledged.
        /// </summary>
        private static int upload(IPEndPoint phone, string path, bool packed)
        {
            byte[] data;
            try
            {
                data = packed ? File.ReadAllBytes(path) : pack(File.ReadAllText(path));
            }
            catch (JsonException ex)
            {
                Console.Error.WriteLine(path + " is not JSON (" + ex.Message + "); --packed sends a file as it is");
                return 1;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("cannot read " + path + ": " + ex.Message);
                return 1;
            }
            int total = (data.Length + PackLen - 1) / PackLen;
            if (total == 0 || total > ushort.MaxValue)
            {
                Console.Error.WriteLine(path + ": " + data.Length + " bytes cannot be sent (1 to " + ushort.MaxValue * PackLen + ")");
                return 1;
            }

            Console.WriteLine("uploading " + path + " to " + phone + ": " + data.Length + " bytes in " + total + " packs");
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                int shown = -1;
                for (int i = 0; i < total; i++)
                {
                    MsgData msg = new MsgData();
                    msg.messageType = MsgType.MSG_UPLOAD_USERFILE;
                    msg.totalNum = total;
                    msg.packIndex = i;
                    msg.direction = 1;
                    msg.data = data.Skip(i * PackLen).Take(PackLen).ToArray();

                    if (request(udp, phone, msg, MsgType.MSG_UPLOAD_USERFILE_RES, out _) == null)
                    {
                        Console.WriteLine("upload failed: pack " + (i + 1) + "/" + total + " not acknowledged by " + phone);
                        return 1;
                    }
                    // The app's own progress figure.
                    int percent = (i + 1) * 100 / total;
                    if (percent / 10 != shown / 10 || i == total - 1)
                    {
                        Console.WriteLine("  pack " + (i + 1) + "/" + total + " acknowledged (" + percent + "%)");
                        shown = percent;
                    }
                }
            }
            Console.WriteLine("upload done: all " + total + " packs acknowledged; the phone now loads the layout");
            return 0;
        }

        /// <summary>
        /// The layout file's form: Base64 of the GZip of the UTF-8 JSON text (ZipHelper.Decompress
        /// reverses it). The JSON must parse, so a broken layout is not sent by mistake.
        /// </summary>
        private static byte[] pack(string json)
        {
            JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }).Dispose();
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(json);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Encoding.ASCII.GetBytes(Convert.ToBase64String(output.ToArray()));
            }
        }

        /// <summary>
        /// Sends msg and waits for the reply of type resType from the phone with the same
        /// totalNum/packIndex; sends again after each time-out, Tries times in all. Null if none came.
        /// </summary>
        private static MsgData request(UdpClient udp, IPEndPoint phone, MsgData msg, MsgType resType, out IPEndPoint from)
        {
            byte[] bytes = msg.ToBytes();
            for (int t = 1; t <= Tries; t++)
            {
                if (t > 1)
                {
                    Console.WriteLine("  no answer in " + TimeoutMs + " ms, sending again (" + t + "/" + Tries + ")");
                }
                udp.Send(bytes, bytes.Length, phone);
                DateTime end = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
                while (DateTime.UtcNow < end)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.UtcNow).TotalMilliseconds);
                    from = null;
                    byte[] data;
                    try
                    {
                        data = udp.Receive(ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        break;
                    }
                    catch (SocketException)
                    {
                        // An ICMP "port unreachable" from an earlier send: nobody listens yet.
                        continue;
                    }

                    MsgData res = new MsgData();
                    try
                    {
                        res.FromBytes(data);
                    }
                    catch (FormatException)
                    {
                        continue;
                    }
                    if (from.Address.Equals(phone.Address) && res.messageType == resType
                        && res.totalNum == msg.totalNum && res.packIndex == msg.packIndex)
                    {
                        return res;
                    }
                }
            }
            from = null;
            return null;
        }
    }
}
