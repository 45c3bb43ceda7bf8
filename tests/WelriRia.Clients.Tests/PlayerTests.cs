/*
 * Drives a player tile and a recorder tile against the NlpDevice process's USB player: the play
 * list page, the play buttons and seeking, the volume popup, and the record-name popup with its
 * checks. Start returns only after the tile shows the current song, and Open taps the tile and
 * waits for the page. Taps name an element by its text. Drags and typing need the bracketed id
 * that Id reads from the screen. Count counts regex matches over a process's whole output, so a
 * value taken before an action can be compared with one taken after it.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// A player and a recorder tile (Layouts/nlp-player.json, both on 127.0.0.2) with the NlpDevice
    /// stand-in's USB player (20 songs, two pages of play list): the play list page, the play
    /// buttons and seek, the volume popup, the record-name popup.
    /// </summary>
    [Collection("Serial")]
    public class PlayerTests
    {
        private static (Run device, Run phone) Start()
        {
            var home = Run.NewHome();
            var device = Run.NlpDevice(home);
            var phone = Run.Phone(home, Run.Layout("nlp-player.json"));
            // The tile showing this song means the app already holds the device's player report.
            phone.Screen("\"Lobby music | 茉莉花.mp3\"");
            return (device, phone);
        }

        /// <summary>The play list page, opened by tapping the player tile, once it shows the list and the device's progress.</summary>
        private static void Open(Run phone)
        {
            phone.Input("tap Lobby music");
            // A song title shows that the list has arrived, and pause.png shows the playing state.
            phone.Screen(s => s.Contains("Rain 4.mp3") && s.Contains("\"pause.png\""));
        }


        /// <summary>
        /// Takes the digits and dots in brackets on the element's line, so "[3.12]" gives "3.12";
        /// it gives "" when no such line or bracket exists.
        /// </summary>
        private static string Id(string screen, string text) => Regex.Match(Run.Line(screen, text), @"\[([\d.]+)\]").Groups[1].Value;

        private static int Count(Run run, string pattern) => Regex.Matches(run.Output, pattern).Count;

        [Fact]
        public void PlayList_ShowsTheSongsWithThePlayingOneMarked_AndATappedSongPlays()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                Open(phone);
                var screen = phone.Screen("\"playing_bg.png | 01 | 茉莉花.mp3 | 02:30\"");
                // Every list row has an id of the form 3.n, so 20 matches means all 20 songs are
                // on the page.
                Assert.Equal(20, Regex.Matches(screen, @"\[3\.\d+\]").Count);
                phone.Input("tap Morning.mp3");
                device.WaitFor("USB_PLAY_INDEX 2");
                screen = phone.Screen(s => Run.Line(s, "Morning.mp3").Contains("playing_bg.png"));
                Assert.DoesNotContain("playing_bg.png", Run.Line(screen, "茉莉花.mp3"));
            }
        }

        [Fact]
        public void OpenedOnAPausedPlayer_ItShowsItsSongAndTime_SeekAndThePlayButtonsReachTheDevice_AndItsProgressMovesTheTimeAndSlider()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                phone.Input("tap pause.png");
                device.WaitFor("USB_PLAY_PAUSE");
                phone.Input("tap Lobby music");
                // A paused player reports nothing more: the page shows the report the app holds.
                var screen = phone.Screen(s => s.Contains("Rain 4.mp3") && s.Contains("\"play.png\""));
                Assert.Contains("\"playing_bg.png | 01 | 茉莉花.mp3 | 02:30\"", screen);
                Assert.Matches(@"Label @\d+,\d+ \S+ ""02:30""", screen);
                // Dragging the slider to 50 seeks halfway through the 02:30 song: 150 s / 2 = 75
                // s, which is 01:15.
                phone.Input("drag " + Id(screen, "Slider") + " 50");
                device.WaitFor("USB_PLAY_AT_TIME 01:15");
                // Starts already logged are counted first, so the wait below needs a new
                // USB_PLAY_START.
                int starts = Count(device, "USB_PLAY_START");
                phone.Input("tap play.png");
                device.WaitFor(o => Count(device, "USB_PLAY_START") > starts);
                // Playing on from 01:15 must show a time from 01:16 to 01:29 and a slider value
                // beginning with 5.
                phone.Screen(s => Regex.IsMatch(s, @"Label @\d+,\d+ \S+ ""01:(1[6-9]|2\d)""") && Run.Line(s, "Slider").Contains("Value=5"));
                phone.Input("tap pause.png");
                phone.Input("tap next.png");
                phone.Input("tap pre.png");
                device.WaitFor("USB_PLAY_PREV");
                // [\s\S]* spans lines, so this checks the order in which the device received the
                // commands.
                Assert.Matches(@"USB_PLAY_AT_TIME[\s\S]*USB_PLAY_START[\s\S]*USB_PLAY_PAUSE[\s\S]*USB_PLAY_NEXT[\s\S]*USB_PLAY_PREV", device.Output);
            }
        }

        [Fact]
        public void VolumeButton_OpensSetSound_AndAFaderDragSetsTheDeviceVolume()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                Open(phone);
                var screen = phone.Input("tap sound.png");
                Assert.Contains("popup 1: SetSound", screen);
                Assert.Contains("Value=60", Run.Line(screen, "us_slider_sound"));
                phone.Input("drag " + Id(screen, "us_slider_sound") + " 25");
                device.WaitFor("volume 25");
                // The last volume set must be 25, so the drag's final value, not only an earlier
                // one, reached the device.
                Assert.EndsWith("USB_SET_VOL 25", Regex.Matches(device.Output, @"USB_SET_VOL \d+").Last().Value);
            }
        }

        [Fact]
        public void RecordName_StartsRecordingWithNameAndChannel_RefusesLongOrBlankNames_AndShowsFileExists()
        {
            var (device, phone) = Start();
            using (device)
            using (phone)
            {
                var entry = Id(phone.Input("tap record.png"), "Entry");
                // "Left" picks the channel that the device then logs as pan 0.
                phone.Input("tap Left");
                phone.Input("type " + entry + " 会议记录");
                phone.Input("tap OK");
                device.WaitFor("USB_RECORD_START '会议记录.wav' pan 0 (left)");
                phone.Screen(s => !s.Contains("popup") && s.Contains("stop.png"));
                phone.Input("tap stop.png");
                device.WaitFor("USB_RECORD_STOP Success");
                phone.Screen("\"record.png\"");
                entry = Id(phone.Input("tap record.png"), "Entry");
                // 25 '长' take 75 bytes in UTF-8 at 3 bytes each, which is over 48, and the quoted
                // spaces form a blank name; the app rejects both before sending.
                foreach (var name in new[] { new string('长', 25), "\"   \"" })
                {
                    phone.Input("type " + entry + " " + name);
                    Assert.Contains("alert \"Alert\": The file name must be 1 to 48 bytes long", phone.Input("tap OK"));
                    // This second OK closes the alert and leaves the name popup open for the next
                    // try.
                    phone.Input("tap OK");
                }
                phone.Input("type " + entry + " 会议记录");
                phone.Input("tap OK");
                Assert.Contains("already exists", phone.Screen("alert \"Alert\""));
                // Two starts reach the device, the first recording and the reused name; the
                // rejected names never do.
                Assert.Equal(2, Count(device, "<- .*USB_RECORD_START"));
                Assert.Contains("USB_RECORD_START FileExists", device.Output);
            }
        }
    }
}
