using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// NLP controls driving the NlpDevice stand-in (Layouts/nlp-controls.json on 127.0.0.2: channel strip [2] with
    /// Mute [3], faders on inputs 1 [9] and 2 [10], device tile, crosspoint buttons for input 2 to output 3 of the
    /// mixing [12] and video [13] matrix, system mute [14], scene picker [15], crosspoint gain [16] with its fader
    /// [17], mic 5 tile [19] with its button [20]) and the redundancy switch on UDP 6414.
    /// </summary>
    [Collection("Serial")]
    public class NlpControlTests
    {
        private const string Tile = "us_userDeviceStatus @320,76", Mix = "\"Mix 2>3\"", Video = "\"Video 2>3\"", Mic = "us_userMicPhone @520,156";

        /// <summary>The device (its lines typed before the app connects) and the phone, once the app is logged in.</summary>
        private static (Run device, Run phone) Start(string layout = null, params string[] lines)
        {
            var home = Run.NewHome();
            var device = Run.NlpDevice(home, "127.0.0.2", lines);
            var phone = Run.Phone(home, layout ?? Run.Layout("nlp-controls.json"));
            try
            {
                // Level reports are asked for again once the status is applied, and controls send from then on.
                device.WaitFor(o => Regex.Matches(o, "LEVEL_NOTIFY on").Count >= 2);
                phone.Screen(s => Run.Line(s, Tile).Contains("DeviceStatus=HostRunning"));
            }
            catch
            {
                device.Dispose();
                phone.Dispose();
                throw;
            }
            return (device, phone);
        }

        [Fact]
        public void FaderDragAndMuteTap_EachSendOneSet_TheDeviceTakesIt_AndItsEchoSendsNothingBack()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                phone.Input("drag 9 -20");
                device.WaitFor("in0 gain -20 dB");
                phone.Input("tap 3");
                device.WaitFor("in0 mute 1");
                Thread.Sleep(1500);
                var sets = device.Output.Split('\n').Where(l => l.Contains("<- ") && l.Contains("MSG_SET_DSP_PARAM")).ToList();
                Assert.Single(sets, l => l.EndsWith("in0 gain -20 dB"));
                Assert.EndsWith("in0 mute 1", sets.Last());
                Assert.Contains("\"Mute\" IsToggled=True", phone.Input("screen"));
            }
        }

        [Fact]
        public void GainNotification_MovesTheBoundFadersAndGainBox()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                device.Send("in 0 gain -12.5");
                phone.Screen(s => Run.Line(s, "[6] us_sliderWithMark").Contains("Value=-12.5") && Run.Line(s, "[8] us_gainTextbox").Contains("Value=-12.5")
                    && Run.Line(s, "[9] us_sliderWithMark").Contains("Value=-12.5"));
            }
        }

        /// <summary>In 1 to out 2 (0-based), off on the stand-in's diagonal: status, taps, gain and reports all reach that one cell.</summary>
        [Fact]
        public void Crosspoint_StatusTapGainAndReport_AllUseTheSameCell()
        {
            var (device, phone) = Start(null, "mix 1 2 on");
            using (device)
            using (phone)
            {
                phone.Screen(s => Run.Line(s, Mix).Contains("IsToggled=True"));
                phone.Input("tap 12");
                device.WaitFor("mix in1->out2 off");
                phone.Input("drag 17 -6");
                var gain = Regex.Matches(device.WaitFor("mix in1->out2 gain"), @"mix in1->out2 gain (\S+) dB").Last().Groups[1].Value;
                Assert.Equal(-6, double.Parse(gain, CultureInfo.InvariantCulture), 1);
                device.Send("mix 1 2 on");
                phone.Screen(s => Run.Line(s, Mix).Contains("IsToggled=True"));
            }
        }

        [Fact]
        public void ScenePicker_RecallsTheSceneOnTheDevice_AndTheDevicesSceneSetsItsText()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                Assert.Contains("choose: [Scene 1] [Scene 2] [Scene 3] [Cancel]", phone.Input("tap 15"));
                phone.Input("tap Scene 2");
                device.WaitFor("MSG_LOADSENCE_RES 1 'Scene 2'");
                phone.Screen(s => Run.Line(s, "us_combobox").Contains("\"Scene 2\""));
                device.Send("scene 2");
                phone.Screen(s => Run.Line(s, "us_combobox").Contains("\"Scene 3\""));
            }
        }

        /// <summary>
        /// The knob images are one blank picture, so a group shows in what it does on screen: the grouped fader follows.
        /// </summary>
        [Fact]
        public void GroupsMicsAndTile_GroupedFaderFollows_MicReportAndTapSwitch_TileShowsSystemMute()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                device.Send("group in 0 0,1");
                device.WaitFor("MSG_DEV_SET_GROUP_RES");
                phone.Input("drag 9 -10");
                phone.Screen(s => Run.Line(s, "us_sliderWithMark @240,76").Contains("Value=-10"));
                Assert.DoesNotContain("in1 gain", device.Output);
                device.Send("mic 5 on");
                phone.Screen(s => Run.Line(s, Mic).Contains("IsOn=True"));
                phone.Input("tap 20");
                device.WaitFor("mic 5 off");
                phone.Screen(s => Run.Line(s, Mic).Contains("IsOn=False"));
                phone.Input("tap System mute");
                device.WaitFor("system mute 1");
                phone.Screen(s => Run.Line(s, Tile).Contains("IsMuteOn=True"));
            }
        }

        [Fact]
        public void VideoReport_FillsTheVideoMatrix()
        {
            var (device, phone) = Start(null, "video 1 2 on");
            using (device)
            using (phone)
            {
                Assert.Contains("IsToggled=False", Run.Line(phone.Input("screen"), Video));
                device.Send("videoreport");
                phone.Screen(s => Run.Line(s, Video).Contains("IsToggled=True"));
            }
        }

        /// <summary>Infinite devices 127.0.0.2 and 127.0.0.3, each with its StatusLED; the NLP stand-in on 127.0.0.4 sends the switch.</summary>
        [Fact]
        public void RedundancySwitch_MovesParametersAndMetersToTheBackup()
        {
            var home = Run.NewHome();
            using var master = InfiniteDeviceTests.Device(home, "127.0.0.2");
            using var backup = InfiniteDeviceTests.Device(home, "127.0.0.3");
            using var switcher = new Run("NlpDevice", "127.0.0.4", home);
            using var phone = Run.Phone(home, InfiniteDeviceTests.Layout("Partner"));
            master.WaitFor("\"meter1\",\"subs\":true");
            switcher.Send("redundant 127.0.0.1 127.0.0.2 127.0.0.3");
            backup.WaitFor("\"meter1\",\"subs\":true");
            phone.Input("drag 3 -6");
            backup.WaitFor("\"p_value\":\"[0,-6]\"");
            Assert.DoesNotContain("\"msg_type\":8", master.Output);
            Assert.DoesNotContain("\n! ", phone.Output);
        }

        /// <summary>Toggles bound from a layout's BindingProperties pass a tap on to the model too.</summary>
        [Fact]
        public void InfiniteMatrixCellTap_ReachesTheDevice()
        {
            var home = Run.NewHome();
            using var device = InfiniteDeviceTests.Device(home, "127.0.0.2");
            using var phone = Run.Phone(home, InfiniteDeviceTests.Layout());
            device.WaitFor("\"meter1\",\"subs\":true");
            Assert.Contains("IsToggled=True", Run.Line(phone.Input("tap 10"), "us_checkButton @440,156"));
            device.WaitFor("\"p_id\":6,\"p_type\":3,\"p_value\":\"[0,1,1]\"");
        }

        /// <summary>A tile names its device alone; a picker whose address does not parse is left without one.</summary>
        [Fact]
        public void TileAloneAndPickerWithoutAddress_TheLayoutLoadsAndTheTilesDeviceIsLoggedIn()
        {
            var layout = JObject.Parse(Run.Layout("nlp-controls.json"));
            var controls = (JArray)layout["ListDocs"][0]["ListControls"];
            foreach (var c in controls.Where(c => !((string)c["TypeName"]).EndsWith("UserDeviceStatus") && !((string)c["TypeName"]).EndsWith("UserComboBox")).ToList())
                c.Remove();
            controls.Single(c => ((string)c["TypeName"]).EndsWith("UserComboBox"))["IPAddr"] = "";
            var (device, phone) = Start(layout.ToString());
            using (device)
            using (phone)
            {
                Assert.Contains("us_combobox @320,276", phone.Input("screen"));
                Assert.Contains("MSG_LOGIN user", device.Output);
            }
        }
    }
}
