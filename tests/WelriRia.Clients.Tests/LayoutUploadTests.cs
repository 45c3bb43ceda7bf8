/*
 * Starts the phone app and talks to it over UDP port 6414, either through the LayoutEditor program
 * or, in one test, with raw MsgData packets. The tests cover the search reply that describes the
 * phone, an upload acknowledged pack by pack and kept after a restart, an upload that does not
 * parse, and a last pack sent twice. LayoutWithPhoto builds a layout big enough to span many
 * 1008-byte packs.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using WelriRia.Common;
using WelriRia.NetHelper;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>The PC layout editor (its stand-in) finds the phone and uploads layouts to it over UDP 6414.</summary>
    [Collection("Serial")]
    public class LayoutUploadTests
    {
        [Fact]
        public void Search_PrintsThePhonesDescriptionFromItsReply()
        {
            var home = Run.NewHome();
            // The variable is set only around this phone's start and cleared straight after, so it
            // applies to this phone alone.
            Environment.SetEnvironmentVariable("WELRIRIA_DISPLAY", "1080x1920@3");
            using var phone = Run.Phone(home);
            Environment.SetEnvironmentVariable("WELRIRIA_DISPLAY", null);
            phone.WaitFor("home: NavigationPage > HomeView");
            using var editor = new Run("LayoutEditor", "search 127.0.0.1", home);
            var output = editor.WaitFor("address:");
            // The reply holds at most 31 characters of the machine name.
            Assert.Contains("name:         " + string.Concat(Environment.MachineName.Take(31)), output);
            Assert.Contains("system:       " + Environment.OSVersion.Version, output);
            Assert.Contains("platform:     Android", output);
            Assert.Contains("idiom:        Phone", output);
            Assert.Contains("screen:       1080 x 1920, density 3", output);
            // The phone's first up, non-loopback IPv4 address: none inside a bare network namespace.
            var ip = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            Assert.Contains("address:      " + (ip?.Address.ToString() ?? "(not given)"), output);
        }

        [Fact]
        public void Upload_IsAckedPackByPack_ShowsProgressThenThePages_AndIsThereAtTheNextStart()
        {
            var home = Run.NewHome();
            var file = Path.Combine(home, "layout.json");
            File.WriteAllText(file, LayoutWithPhoto());
            using (var phone = Run.Phone(home))
            {
                phone.WaitFor("home: NavigationPage > HomeView");
                using var editor = new Run("LayoutEditor", $"upload 127.0.0.1 \"{file}\"", home);
                // The progress text appears while packs arrive; the next wait needs the pages to
                // be shown and the progress text gone.
                phone.Screen("\"Synchronizing...\"");
                var screen = phone.Screen(s => s.Contains("[1.2] \"Hall\"") && !s.Contains("Synchronizing"));
                Assert.Contains("[1.1] \"Room\"", screen);
                Assert.Contains("HomeView \"Room\"", screen);
                var output = editor.WaitFor("upload done");
                // Packs carry 1008 characters of the saved, packed text; 9000 characters, for
                // example, would give ceil(8.93) = 9 packs.
                int packs = (int)Math.Ceiling(File.ReadAllText(Run.SavedLayoutPath(home)).Length / 1008.0);
                Assert.True(packs > 5, packs + " packs");
                Assert.Contains($"pack {packs}/{packs} acknowledged (100%)", output);
                // The phone stores the packed text, and unpacked it equals the uploaded file
                // exactly.
                Assert.Equal(File.ReadAllText(file), ZipHelper.Decompress(File.ReadAllText(Run.SavedLayoutPath(home))));
            }
            using var again = Run.Phone(home);
            // Outside the using block the first phone is gone, so this second start has to read
            // the saved layout.
            Assert.Contains("[1.2] \"Hall\"", again.Screen("HomeView \"Room\""));
        }

        [Fact]
        public void Upload_ThatDoesNotParse_ShowsTheAlert_AndKeepsTheSavedFileAndPages()
        {
            var home = Run.NewHome();
            var file = Path.Combine(home, "layout.json");
            // Valid JSON, but ListDocs is a string rather than a list of pages.
            File.WriteAllText(file, "{\"ListDocs\": \"Stage\"}");
            using var phone = Run.Phone(home, Run.Layout("nlp.json"));
            // Read before the upload, to show that the failed upload leaves the file unchanged
            // byte for byte.
            var saved = File.ReadAllText(Run.SavedLayoutPath(home));
            phone.Screen("HomeView \"Room\"");
            using var editor = new Run("LayoutEditor", $"upload 127.0.0.1 \"{file}\"", home);
            editor.WaitFor("upload done");
            phone.WaitFor("The layout data could not be read.");
            var screen = phone.Input("tap OK");
            Assert.Contains("HomeView \"Room\"", screen);
            Assert.Contains("[1.2] \"Hall\"", screen);
            Assert.Equal(saved, File.ReadAllText(Run.SavedLayoutPath(home)));
        }

        // The editor sends a pack again when its ack was lost; the last pack, too, must be acked again.
        [Fact]
        public void LastPackSentAgain_IsAckedAgain()
        {
            using var phone = Run.Phone(Run.NewHome());
            phone.WaitFor("home: NavigationPage > HomeView");
            var data = Encoding.ASCII.GetBytes(Run.Pack(LayoutWithPhoto()));
            // Ceiling division: 2017 bytes give (2017 + 1007) / 1008 = 3 packs.
            int total = (data.Length + 1007) / 1008;
            // Port 0 lets the system choose a free local port, and the phone's acks come back to
            // it.
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // A missing ack makes Receive throw after 5 s instead of blocking.
            udp.Client.ReceiveTimeout = 5000;
            // After all the packs, the last index is sent a second time.
            foreach (int i in Enumerable.Range(0, total).Append(total - 1))
            {
                var msg = new MsgData { messageType = MsgType.MSG_UPLOAD_USERFILE, totalNum = total, packIndex = i, direction = 1 };
                msg.data = data.Skip(i * 1008).Take(1008).ToArray();
                var bytes = msg.ToBytes();
                udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, 6414));
                IPEndPoint from = null;
                var ack = new MsgData();
                ack.FromBytes(udp.Receive(ref from));
                // Each ack carries the same pack index as its request, including the repeated last
                // one.
                Assert.Equal((MsgType.MSG_UPLOAD_USERFILE_RES, i), (ack.messageType, ack.packIndex));
            }
            // The repeated pack does not stop the layout from being shown.
            phone.Screen("[1.2] \"Hall\"");
        }

        /// <summary>nlp.json with a photo (noise: it does not compress) as its first page's background, some 80 packs.</summary>
        private static string LayoutWithPhoto()
        {
            // A fixed seed gives the same noise, and so the same pack count, on every run.
            var random = new Random(6414);
            using var photo = new SKBitmap(128, 128);
            for (int x = 0; x < 128; x++)
                for (int y = 0; y < 128; y++)
                    photo.SetPixel(x, y, new SKColor((uint)random.Next() | 0xFF000000));
            var layout = JObject.Parse(Run.Layout("nlp.json"));
            layout["ListDocs"][0]["Background"] = "System.Windows.Media.ImageBrush";
            layout["ListDocs"][0]["BgImage"]["ImageDataStr"] = Convert.ToBase64String(photo.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            return layout.ToString();
        }
    }
}
