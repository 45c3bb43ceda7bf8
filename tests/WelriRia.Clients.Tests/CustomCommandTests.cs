using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// User-written commands of buttons and check buttons (Layouts/nlp-custom.json): a button's HEX UDP and ASCII TCP
    /// commands to plain listeners, a check button's RS232 commands framed for the NLP device with the skip page's serial
    /// settings, and the state read back after the device login.
    /// </summary>
    [Collection("Serial")]
    public class CustomCommandTests
    {
        // The peers print each line after an "HH:mm:ss.fff " time stamp.
        private static TimeSpan Time(string output, string text) => TimeSpan.Parse(output.Split('\n').First(l => l.Contains(text))[..12]);

        // The NLP device on 127.0.0.2 and the phone, once both check buttons have asked their state after the login.
        private static (Run device, Run phone) Start()
        {
            var home = Run.NewHome();
            var device = Run.NlpDevice(home);
            var phone = Run.Phone(home, Run.Layout("nlp-custom.json"));
            device.WaitFor(o => o.Contains("[53 43 52 45 45 4E 3F] \"SCREEN?\"") && o.Contains("Board_485 [AA 3F]"));
            return (device, phone);
        }

        [Fact]
        public void Button_SendsItsHexUdpThenItsAsciiTcpCommand_EachAfterItsDelay()
        {
            var home = Run.NewHome();
            using var udp = new Run("NlpDevice", "--listen udp 127.0.0.2 5000", home);
            using var tcp = new Run("NlpDevice", "--listen tcp 127.0.0.3 5001", home);
            udp.WaitFor("listening on");
            tcp.WaitFor("listening on");
            // A button and a check button whose layout gives no command list are on the page too.
            using var phone = Run.Phone(home, Run.Layout("nlp-custom.json").Replace("\"ListControls\": [", "\"ListControls\": [\n"
                + "{ \"TypeName\": \"Controls.UserButton\", \"ControlType\": \"UserButton\", \"Pt_X\": 320, \"Pt_Y\": 20, \"MWidth\": 120, \"MHeight\": 40, \"Title\": \"Spare\", \"ListCmd\": null },\n"
                + "{ \"TypeName\": \"Controls.UserCheckButton\", \"ControlType\": \"UserCheckButton\", \"Pt_X\": 460, \"Pt_Y\": 20, \"MWidth\": 120, \"MHeight\": 40, \"Title\": \"Spare check\", \"ListCmd\": null },"));
            phone.Screen(s => s.Contains("\"Projector\"") && s.Contains("\"Spare\"") && s.Contains("\"Spare check\""));
            var tapped = DateTime.Now.TimeOfDay;
            phone.Send("tap Projector");
            var hex = Time(udp.WaitFor("[01 02 0A]"), "[01 02 0A]");
            var text = Time(tcp.WaitFor("[50 57 52 20 4F 4E] \"PWR ON\""), "\"PWR ON\"");
            Assert.True((hex - tapped).TotalSeconds >= 0.3, "the UDP command came before its 300 ms delay");
            Assert.InRange((text - hex).TotalSeconds, 0.65, 3);
        }

        [Fact]
        public void CheckButton_ItsCheckedAndUncheckedRS232Commands_ReachTheDeviceWithThePagesSerialSettings()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                const string Framed = "[cc] MT_Void sub 0: Board_232 serial 1 baudrate 5 databit 0 stopbit 1 checkbit 1 ";
                Assert.Contains("\"Screen\" IsToggled=True", phone.Input("tap Screen"));
                device.WaitFor(Framed + "[53 43 52 45 45 4E 20 44 4F 57 4E] \"SCREEN DOWN\"");
                Assert.Contains("\"Screen\" IsToggled=False", phone.Input("tap Screen"));
                device.WaitFor(Framed + "[53 43 52 45 45 4E 20 55 50] \"SCREEN UP\"");
            }
        }

        [Fact]
        public void Feedback_AfterLoginEachButtonAsksItsState_AMatchingReplyTurnsItOn_OthersLeaveIt()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                Assert.True(device.Output.IndexOf("MSG_LOGIN_RES") < device.Output.IndexOf("\"SCREEN?\""));
                device.Send("reply text SCREEN DOWN");
                Assert.Contains("\"Lamp\" IsToggled=False", phone.Screen("\"Screen\" IsToggled=True"));
                device.Send("reply hex AA 01");
                Assert.Contains("\"Screen\" IsToggled=True", phone.Screen("\"Lamp\" IsToggled=True"));
            }
        }
    }
}
