/*
 * Runs the phone app against InfiniteDevice instances started through Run on loopback addresses,
 * using the infinite.json layout as edited by Layout for backup, mirror or partner addresses. Each
 * test starts its devices first and waits until they listen, then starts the phone and waits for
 * screen dumps, mostly matched through Has, while the device log, matched through Received, shows
 * what the phone sent. One test instead hosts the phone inside the test process through PhoneHost
 * so that it can read button colours, and it restores the shared app state afterwards.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using WelriRia.Clients.Core;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.NetHelper;
using WelriRia.Phone;
using Xamarin.Forms;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// An Infinite layout (Layouts/infinite.json) on the phone, bound to InfiniteDevice stand-ins over
    /// WebSocket: connect, default preset, meters, parameters both ways, presets, heartbeat, reconnect,
    /// redundancy, mirror, route pages.
    /// </summary>
    [Collection("Serial")]
    public class InfiniteDeviceTests
    {
        // The app binds every Mixer as 128 outputs wide, so the stand-in's mixer has 128 outputs too.
        private const string Modules = " --module gain1:Gain:8 --module meter1:Meter:8 --module mixer1:Mixer:16x128";
        /// <summary>
        /// Screen-dump prefixes made of the element type and its position, used to pick out the
        /// gain slider, the meter and the device's status LED lines.
        /// </summary>
        private const string Slider = "us_sliderWithMark @60,136", Meter = "us_level_vertical @140,136", Led = "us_led @200,76";

        internal static Run Device(string home, string args)
        {
            // The device's own address and options come first, followed by the same three modules
            // for every device.
            var device = new Run("InfiniteDevice", args + Modules, home);
            // Returning only once the device listens means a phone started next can connect at
            // once.
            device.WaitFor("listening on ws://");
            return device;
        }

        /// <summary>
        /// The layout; with each device control's backup ("Redundant") or mirror ("Mirror") address 127.0.0.3. With a pair
        /// (or "Partner": 127.0.0.3 as a device of its own) 127.0.0.3 has a StatusLED at 240,20.
        /// </summary>
        internal static string Layout(string pair = null)
        {
            var json = Run.Layout("infinite.json");
            // The first StatusLED line is kept before the edits below, as the template for the
            // partner's LED.
            var led = json.Split('\n').First(l => l.Contains("StatusLED"));
            // The replacements match the layout's exact text, flag and empty address together;
            // "Partner" changes neither, so it only gets the added LED.
            json = pair == "Redundant"
                ? json.Replace("\"IsRedundant\":false,\"BackupIPAddr\":\"\"", "\"IsRedundant\":true,\"BackupIPAddr\":\"127.0.0.3\"")
                : pair == "Mirror" ? json.Replace("\"IsMirrorImage\":false,\"MirrorImageIPAddr\":\"\"", "\"IsMirrorImage\":true,\"MirrorImageIPAddr\":\"127.0.0.3\"") : json;
            // The copied LED goes first in ListControls, moved from x 200 to 240 and pointed at
            // 127.0.0.3.
            return pair == null ? json : json.Replace("\"ListControls\": [", "\"ListControls\": [\n" + led.Replace("\"Pt_X\":200", "\"Pt_X\":240").Replace("127.0.0.2", "127.0.0.3"));
        }

        /// <summary>The element line of the screen that contains element, with value among its words.</summary>
        private static bool Has(string screen, string element, string value) =>
            screen.Split('\n').Any(l => l.Contains(element) && (l.TrimEnd() + " ").Contains(" " + value + " "));

        /// <summary>
        /// Device log line for a message from its first connection, "#1"; single quotes stand in
        /// the argument for JSON's double quotes.
        /// </summary>
        private static string Received(string json) => "<- #1 " + json.Replace('\'', '"');

        [Fact]
        public void Connect_LightsTheStatusLed_AndTheDefaultPresetSetsTheSlider()
        {
            var home = Run.NewHome();
            using var device = Device(home, "127.0.0.2");
            device.Send("set gain1 1 [0,-6.5]");
            // The value is in place before any phone connects, and the device reports sending it
            // to no client.
            device.WaitFor("DSPPARAM_SET to 0 client(s)");
            using var phone = Run.Phone(home, Layout());
            phone.Screen(s => Has(s, Led, "IsActive=True") && Has(s, Slider, "Value=-6.5"));
            // msg_type 9 with IsDefault 1 is the app's request for the default preset, which is
            // what put -6.5 on the slider.
            Assert.Contains(Received("{'msg_type':9,'contents':{'IsDefault':1}}"), device.Output);
        }

        [Fact]
        public void Meters_TheDevicesLevelsMoveTheMeter()
        {
            var home = Run.NewHome();
            using var device = Device(home, "127.0.0.2");
            using var phone = Run.Phone(home, Layout());
            device.WaitFor(Received("{'msg_type':17,'contents':{'m_id':'meter1','subs':true}}"));
            var levels = new HashSet<string>();
            // HashSet.Add returns false for a line already seen, so this waits until the meter
            // line has shown at least four different values.
            phone.Screen(s => levels.Add(Run.Line(s, Meter)) && levels.Count > 3);
        }

        [Fact]
        public void SliderDrag_SendsItsValueOnce_AndAValueTheDevicePushesMovesTheSlider()
        {
            var home = Run.NewHome();
            using var device = Device(home, "127.0.0.2");
            device.Send("set gain1 1 [0,-6]");
            using var phone = Run.Phone(home, Layout());
            // Has pads the line with a space, so Value=-6 does not match a line showing
            // Value=-6.5.
            phone.Screen(s => Has(s, Slider, "Value=-6"));
            phone.Input("drag 3 -30");
            var sent = Received("{'msg_type':8,'contents':{'m_id':'gain1','datas':[{'p_id':1,'p_type':1,'p_value':'[0,-30]'}]}}");
            // The output returned by WaitFor must hold exactly one copy of the set, so the drag
            // sent its value once.
            Assert.Single(Regex.Matches(device.WaitFor(sent), Regex.Escape(sent)));
            device.Send("list");
            // The device's list shows channel 0 at -30 and channel 1 still at 0, so the drag
            // touched only its own channel.
            device.WaitFor("p1 type 1: [[0,-30],[1,0]");
            device.Send("set gain1 1 [0,-20]");
            phone.Screen(s => Has(s, Slider, "Value=-20"));
        }

        // In the test process: the phone's screen shows no colours, the button's background tells green.
        [Fact]
        public void PresetButtons_SaveStoresAndCallRecalls_AndTheCalledButtonTurnsGreen()
        {
            var home = Run.NewHome();
            Run.SaveLayout(home, Run.Pack(Layout().Replace("127.0.0.2", "127.0.0.4")));
            using var device = Device(home, "127.0.0.4");
            device.Send("set gain1 1 [0,-6]");
            // The in-process phone looks for its data under XDG_DATA_HOME, which here is this
            // test's home.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            try
            {
                PhoneHost.Out = TextWriter.Null;
                PhoneHost.Start();
                PhoneHost.WaitForScreen(s => Has(s, Slider, "Value=-6"), TimeSpan.FromSeconds(20));
                PhoneHost.Input("tap Save P1");
                device.WaitFor("saved preset P1");
                device.Send("set gain1 1 [0,-20]");
                PhoneHost.WaitForScreen(s => Has(s, Slider, "Value=-20"), TimeSpan.FromSeconds(20));
                PhoneHost.Input("tap Call P1");
                device.WaitFor(Received("{'msg_type':11,'contents':{'name':'P1'}}"));
                PhoneHost.WaitForScreen(s => Has(s, Slider, "Value=-6"), TimeSpan.FromSeconds(20));
                // Call P1 turns fully green while Save P1 keeps its background; both colours are
                // read through PhoneHost.Run.
                Assert.Equal(Color.FromRgba(0, 255, 0, 255), PhoneHost.Run(() => Background("Call P1")));
                Assert.Equal(Color.FromHex("#FF303030"), PhoneHost.Run(() => Background("Save P1")));
            }
            finally
            {
                // Loading an empty Infinite layout, stopping the UDP file server and clearing
                // XDG_DATA_HOME leave no layout, socket or data path from this test to later ones
                // in the same process.
                PhoneHost.Run(() => CommonData.AnalizeUserData(Encoding.UTF8.GetBytes(Run.Pack("{\"Platform\":\"Infinite\",\"ListDocs\":[]}"))));
                FileUDPServer.Instance.Stop();
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        private static Color Background(string title)
        {
            // Depth-first walk over the logical tree, visiting each element before its children.
            IEnumerable<Element> all(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(all));
            // Single throws unless exactly one button is bound to a UButton with this title.
            return all(Application.Current.MainPage).OfType<us_button>().Single(b => (b.BindingContext as UButton)?.UTitle == title)
                .FindByName<BoxView>("boxview_background").BackgroundColor;
        }

        [Fact]
        public void Heartbeat_GoesEveryTwoSeconds_AndAStoppedDeviceIsReconnectedAndItsPresetPulledAgain()
        {
            var home = Run.NewHome();
            using var device = Device(home, "127.0.0.2");
            using var phone = Run.Phone(home, Layout());
            var beats = device.WaitFor("heartbeat 3 ");
            // Each logged beat carries its gap to the previous beat, for example "(+2.0 s)", and
            // every gap must lie within 2 s ± 0.5.
            foreach (Match m in Regex.Matches(beats, @"heartbeat \d \(\+([\d.]+) s\)"))
                Assert.InRange(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 1.5, 2.5);
            device.Send("stop");
            phone.Screen(s => Has(s, Led, "IsActive=False"));
            // A retry fails while the device is off (every 5 s); a later one finds it again.
            Thread.Sleep(6000);
            // The new value is set while the device is stopped, so -3 on the slider shows the
            // preset was pulled again after the reconnect.
            device.Send("set gain1 1 [0,-3]");
            device.Send("start");
            phone.Screen(s => Has(s, Led, "IsActive=True") && Has(s, Slider, "Value=-3"), 30);
            // "#2" marks the device's second connection, which asked for the default preset anew.
            Assert.Contains("<- #2 {\"msg_type\":9,\"contents\":{\"IsDefault\":1}}", device.Output);
        }

        [Fact]
        public void Redundancy_AStatusWithTheBackupActive_MovesControlsAndPresetsToTheBackup()
        {
            var home = Run.NewHome();
            using var master = Device(home, "127.0.0.2 --pair 127.0.0.3 --master");
            using var backup = Device(home, "127.0.0.3 --pair 127.0.0.2");
            backup.Send("set gain1 1 [0,-30]");
            using var phone = Run.Phone(home, string.Join("\n", Layout("Redundant").Split('\n')
                .Select(l => l.Contains("Save P1") ? l.Replace("127.0.0.3", "127.0.0.4") : l)));
            // The app subscribes to the master's status, msg_type 66, before the switch is sent.
            master.WaitFor(Received("{'msg_type':66,'contents':{'subs':true}}"));
            // The master with another backup is a pair of its own, active on the master.
            phone.Input("tap Save P1");
            master.WaitFor("saved preset P1");
            master.Send("switch");
            // After the switch the slider shows the backup's -30, which was set before the phone
            // started.
            phone.Screen(s => Has(s, Slider, "Value=-30"));
            phone.Input("drag 3 -6");
            backup.WaitFor("'p_value':'[0,-6]'".Replace('\'', '"'));
            phone.Input("tap Call P1");
            backup.WaitFor(Received("{'msg_type':11,'contents':{'name':'P1'}}"));
            // Neither the drag's set (type 8) nor the recall (type 11) reached the master after
            // the switch.
            Assert.DoesNotContain(Received("{'msg_type':8"), master.Output);
            Assert.DoesNotContain(Received("{'msg_type':11"), master.Output);
        }

        // Re-keying on a switch-over takes the standby's address with its separator: 127.0.0.20 is not 127.0.0.2.
        [Fact]
        public void Redundancy_SwitchOverLeavesADeviceWhoseAddressBeginsWithTheStandbys()
        {
            var home = Run.NewHome();
            using var master = Device(home, "127.0.0.2 --pair 127.0.0.3 --master");
            using var backup = Device(home, "127.0.0.3 --pair 127.0.0.2");
            using var other = Device(home, "127.0.0.20");
            using var phone = Run.Phone(home, string.Join("\n", Layout("Redundant").Split('\n')
                .Select(l => l.Contains("\"meter1\"") ? l.Replace("\"127.0.0.2\",\"IsRedundant\":true", "\"127.0.0.20\",\"IsRedundant\":false") : l)));
            other.WaitFor(Received("{'msg_type':17,'contents':{'m_id':'meter1','subs':true}}"));
            master.WaitFor(Received("{'msg_type':66,'contents':{'subs':true}}"));
            master.Send("switch");
            // The backup receiving gain1's subscription shows that the controls moved over to it.
            backup.WaitFor(Received("{'msg_type':17,'contents':{'m_id':'gain1','subs':true}}"));
            var levels = new HashSet<string>();
            phone.Screen(s => levels.Add(Run.Line(s, Meter)) && levels.Count > 3);
        }

        [Fact]
        public void Mirror_WithThePartnerOnlineAndThePrimaryDown_ParametersGoToThePartner()
        {
            var home = Run.NewHome();
            using var primary = Device(home, "127.0.0.2");
            using var partner = Device(home, "127.0.0.3");
            partner.Send("set gain1 1 [0,-9]");
            using var phone = Run.Phone(home, Layout("Mirror"));
            // The partner receives its own default preset request, so both devices are connected
            // before the primary stops.
            partner.WaitFor(Received("{'msg_type':9,'contents':{'IsDefault':1}}"));
            phone.Screen(s => Has(s, Led, "IsActive=True"));
            primary.Send("stop");
            phone.Screen(s => Has(s, Led, "IsActive=False") && Has(s, Slider, "Value=-9"));
            phone.Input("drag 3 -30");
            partner.WaitFor("'p_value':'[0,-30]'".Replace('\'', '"'));
        }

        [Fact]
        public void RoutePageButton_RelabelsAndRebindsTheMixerGridToItsChannels()
        {
            var home = Run.NewHome();
            using var device = Device(home, "127.0.0.2");
            // Mixer parameter 6 holds the cross-points as [input, output, on]; this switches on
            // input 9 to output 0, counted from zero, which is In10.
            device.Send("set mixer1 6 [9,0,1]");
            using var phone = Run.Phone(home, Layout());
            // In1..In2 shown; [0,0] on (the stand-in's diagonal), [1,0] off.
            phone.Screen(s => s.Contains("\"In2\"") && Has(s, "@390,156", "IsToggled=True") && Has(s, "@390,196", "IsToggled=False"));
            phone.Input("tap In 9-10");
            var screen = phone.Screen(s => s.Contains("\"In 1-2\" IsToggled=False"));
            Assert.Contains("us_label @320,156 62x30 \"In9\"", screen);
            Assert.Contains("us_label @320,196 62x30 \"In10\"", screen);
            // Rebound to In9 and In10, the rows now show input index 8 off and index 9, the one
            // set above, on.
            Assert.True(Has(screen, "@390,156", "IsToggled=False") && Has(screen, "@390,196", "IsToggled=True"), screen);
        }
    }
}
