using System.Text.RegularExpressions;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// An NLP layout (Layouts/nlp-device.json: channel strip and fader on input 1, meter on output 2,
    /// device tile, all on 127.0.0.2) on the phone, with the NlpDevice stand-in: login and status,
    /// heartbeat and offline, re-login on resume and Wi-Fi back, levels, device info.
    /// </summary>
    [Collection("Serial")]
    public class NlpDeviceTests
    {
        /// <summary>
        /// Screen-line keys: an element's type and position as printed in the screen dump, so
        /// Run.Line picks out the tile's or the meter's line.
        /// </summary>
        private const string Tile = "us_userDeviceStatus @300,76", Meter = "us_level_vertical @240,76";

        /// <summary>
        /// args go on the NlpDevice command line (the address, plus options such as --type 9
        /// --backup), and lines are typed on the device before the phone starts, so the first
        /// status reply already carries them; no login is awaited here, so each test waits for what
        /// it needs.
        /// </summary>
        private static (Run device, Run phone) Start(string args = "127.0.0.2", params string[] lines)
        {
            var home = Run.NewHome();
            return (Run.NlpDevice(home, args, lines), Run.Phone(home, Run.Layout("nlp-device.json")));
        }


        /// <summary>
        /// Counts only "MSG_LOGIN user" lines, not the "MSG_LOGIN (silent" attempts, so tests
        /// compare a count taken before an event with one taken after.
        /// </summary>
        private static int Logins(Run device) => Regex.Matches(device.Output, "MSG_LOGIN user").Count;

        [Fact]
        public void Login_TheStatusFillsTheChannelControls_AndTheTileGoesOnlineWithTheSystemMute()
        {
            // Input 1's gain, mute and name and the system mute are set before login, and each
            // must then show on its control: the "Lectern | 1" label, the Mute toggle, the slider
            // at -6.5 and the tile's IsMuteOn.
            var (device, phone) = Start("127.0.0.2", "in 0 gain -6.5", "in 0 mute on", "in 0 name Lectern", "sys mute on");
            using (device)
            using (phone)
            {
                var screen = phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostRunning") && s.Contains("\"Lectern | 1\""));
                Assert.Contains("\"Mute\" IsToggled=True", screen);
                Assert.Contains("IsMuteOn=True", Run.Line(screen, Tile));
                Assert.Contains("us_sliderWithMark @160,76 60x300 Value=-6.5", screen);
                // The status reply arrives in five packs, and the fourth carries sInfo_status.
                Assert.Contains("MSG_GET_NCP_STATUS_RES pack 4/5 sInfo_status", device.Output);
            }
        }

        [Fact]
        public void SilentDevice_GoesOfflineWithin10s_AndIsBackOnlineAfterALoginWhenItAnswersAgain()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostRunning"));
                device.Send("silent");
                // 16 seconds leaves room beyond the 10 s offline limit for the screen polling.
                phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostError"), 16);
                // Then one login every 3 s while the device is away.
                var tries = Regex.Matches(device.WaitFor(o => Regex.Matches(o, @"MSG_LOGIN \(silent").Count >= 2, 10), @"(\S+) <- \S+ MSG_LOGIN \(silent");
                // Group 1 is the time stamp in front of "<-" on each login line, so 10:00:01.2
                // followed by 10:00:04.3 gives 3.1 s, which lies inside 2.5 to 3.5.
                Assert.InRange((TimeSpan.Parse(tries[1].Groups[1].Value) - TimeSpan.Parse(tries[0].Groups[1].Value)).TotalSeconds, 2.5, 3.5);
                int logins = Logins(device);
                device.Send("resume");
                phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostRunning"), 10);
                // Silent attempts are not counted by Logins, so a higher count shows a full login
                // after the device resumed.
                Assert.True(Logins(device) > logins);
            }
        }

        [Fact]
        public void ResumeAndWiFiBack_LogInToTheDeviceAgain()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                device.WaitFor("MSG_LOGIN user");
                int logins = Logins(device);
                phone.Input("sleep");
                phone.Input("resume");
                // The lambda ignores its argument and recounts through Logins, which reads the
                // output again.
                device.WaitFor(o => Logins(device) == logins + 1);
                phone.Input("wifi off");
                phone.Input("wifi on");
                device.WaitFor(o => Logins(device) == logins + 2);
                phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostRunning"));
                // Equality, not greater-than: sleep and resume each add exactly one login, and
                // none comes while HostRunning is awaited.
                Assert.Equal(logins + 2, Logins(device));
            }
        }

        [Fact]
        public void Levels_MoveTheBoundMeters()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                var meters = new HashSet<string>();
                // HashSet.Add returns false for a meter and label pair already seen, so the wait
                // ends only after four distinct pairs have shown up across the polls.
                phone.Screen(s => meters.Add(Run.Line(s, Meter) + Run.Line(s, "us_label @49,355")) && meters.Count > 3);
            }
        }

        [Fact]
        public void DeviceInfo_IsAskedOncePerAddress_AndTheReplyGivesTheTileItsRole()
        {
            var (device, phone) = Start("127.0.0.2 --type 9 --backup");
            using (device)
            using (phone)
            {
                phone.Screen(s => Run.Line(s, Tile).Contains("\"Stage DSP --- Backup\""));
                // Exactly one device-info request, although several controls in the layout share
                // the address.
                Assert.Single(Regex.Matches(device.Output, @"\(device info\)"));
            }
        }
    }
}
