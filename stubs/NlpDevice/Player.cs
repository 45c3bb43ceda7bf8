// Stands in for the USB player and recorder of an NLP device: the songs on its USB disk (the play
// list), the play state, the progress of the song and the volume, and a recorder that writes named
// files to the same disk. The app asks with 0xB0 (MSG_USB_CONTROL_REQ), the subtype a SubMsgType;
// the device answers 0xB1 (MSG_USB_CONTROL_RES) with the subtype of what it reports:
// USB_PLAY_PASTTIME (8) the progress (tag_playtime_inf), also once a second while playing or
// recording; USB_PLAY_PAUSE (1) the progress after a pause; USB_REPORT_PLAYLIST (14) page packIndex
// of totalNum of the play list (tag_playerlist, 16 songs a page); USB_RECORD_START..STOP (9-12) a
// strCode (int32), then the progress. Subtype 0 of 0xB1 is the video mixer's report. Times are
// seconds (int32); names GB2312 in 48 bytes; status 0 stopped, 1 playing, 2 paused, 3 recording,
// 4 recording paused.
using System.Net;
using System.Text;
using WelriRia.Common;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.NlpDevice
{
    public class Player
    {
        public const byte Stopped = 0, Playing = 1, Paused = 2, Recording = 3, RecordPaused = 4;
        private static readonly string[] StatusText = { "stopped", "playing", "paused", "recording", "recording paused" };
        private static readonly string[] PanText = { "left", "right", "stereo" };

        public List<(string Name, int Seconds)> Songs = new List<(string, int)>();
        public int Index, Time, Pan;
        public byte Status = Stopped, Volume = 60;
        public bool Disk = true;
        public string RecordName;
        private Encoding _gb2312;

        public Player()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _gb2312 = Encoding.GetEncoding("GB2312");
            string[] names = { "茉莉花", "晚风", "Morning", "Lobby", "Rain" };
            for (int i = 0; i < 20; i++)
            {
                Songs.Add((names[i % names.Length] + (i < names.Length ? "" : " " + (i / names.Length + 1)) + ".mp3", 150 + i * 37 % 120));
            }
        }

        public int Pages => Math.Max(1, (Songs.Count + MAX_SONG_NUMS - 1) / MAX_SONG_NUMS);

        private bool recording => Status == Recording || Status == RecordPaused;

        /// <summary>
        /// The request as text, for the log.
        /// </summary>
        public string Asked(MsgData msg)
        {
            SubMsgType sub = (SubMsgType)msg.subtype;
            byte[] d = msg.data;
            return sub + (sub == SubMsgType.USB_PLAY_INDEX && d.Length >= 4 ? " " + BitConverter.ToInt32(d, 0)
                : sub == SubMsgType.USB_PLAY_AT_TIME && d.Length >= 4 ? " " + time(BitConverter.ToInt32(d, 0))
                : sub == SubMsgType.USB_SET_VOL && d.Length >= 1 ? " " + d[0]
                : sub == SubMsgType.USB_REPORT_PLAYLIST ? " page " + msg.packIndex
                : sub == SubMsgType.USB_RECORD_START && d.ToStruct(typeof(tag_record_ctr)) is tag_record_ctr r
                    ? " '" + name(r.song_name) + "' pan " + r.pan + " (" + (r.pan >= 0 && r.pan < 3 ? PanText[r.pan] : "?") + ")" : "");
        }

        /// <summary>
        /// Does what a request asks; returns the answers (subtype, data, text, totalNum, packIndex).
        /// </summary>
        public List<(SubMsgType Sub, byte[] Data, string Text, int Total, int Index)> Handle(MsgData msg)
        {
            var answers = new List<(SubMsgType, byte[], string, int, int)>();
            SubMsgType sub = (SubMsgType)msg.subtype;
            byte[] d = msg.data;
            strCode result = strCode.Success;
            switch (sub)
            {
                case SubMsgType.USB_PLAY_PASTTIME:
                    break;
                case SubMsgType.USB_PLAY_START:
                    if (!recording && Disk)
                        Status = Playing;
                    break;
                case SubMsgType.USB_PLAY_PAUSE:
                    if (Status == Playing)
                        Status = Paused;
                    break;
                case SubMsgType.USB_PLAY_PREV:
                case SubMsgType.USB_PLAY_NEXT:
                    play(Index + (sub == SubMsgType.USB_PLAY_NEXT ? 1 : Songs.Count - 1));
                    break;
                case SubMsgType.USB_PLAY_INDEX:
                    if (d.Length >= 4 && BitConverter.ToInt32(d, 0) < Songs.Count)
                        play(BitConverter.ToInt32(d, 0));
                    break;
                case SubMsgType.USB_PLAY_AT_TIME:
                    if (d.Length >= 4 && (Status == Playing || Status == Paused))
                        Time = Math.Clamp(BitConverter.ToInt32(d, 0), 0, Songs[Index].Seconds - 1);
                    break;
                case SubMsgType.USB_SET_VOL:
                    if (d.Length >= 1)
                        Volume = Math.Min(d[0], (byte)100);
                    break;
                case SubMsgType.USB_REPORT_PLAYLIST:
                    int k = Math.Min(msg.packIndex, Pages - 1);
                    answers.Add((sub, page(k), "page " + k + ": " + string.Join(", ", Songs.Skip(k * MAX_SONG_NUMS).Take(MAX_SONG_NUMS).Select(s => s.Name)),
                        Pages, k));
                    return answers;
                case SubMsgType.USB_RECORD_START:
                    var r = d.ToStruct(typeof(tag_record_ctr)) as tag_record_ctr?;
                    string file = r == null ? "" : name(r.Value.song_name);
                    result = !Disk ? strCode.UnExists : recording || file.Trim().Length == 0 ? strCode.Failure
                        : Songs.Any(s => s.Name == file) ? strCode.FileExists : strCode.Success;
                    if (result == strCode.Success)
                        (Status, Time, RecordName, Pan) = (Recording, 0, file, r.Value.pan);
                    break;
                case SubMsgType.USB_RECORD_PAUSE:
                case SubMsgType.USB_RECORD_CONTINUE:
                    byte from = sub == SubMsgType.USB_RECORD_PAUSE ? Recording : RecordPaused;
                    result = Status == from ? strCode.Success : strCode.Failure;
                    if (result == strCode.Success)
                        Status = from == Recording ? RecordPaused : Recording;
                    break;
                case SubMsgType.USB_RECORD_STOP:
                    result = recording ? strCode.Success : strCode.Failure;
                    if (result == strCode.Success)
                    {
                        Songs.Add((RecordName, Math.Max(Time, 1)));
                        (Status, Time, Index) = (Stopped, 0, Songs.Count - 1);
                    }
                    break;
                default:
                    return answers;
            }
            if (sub >= SubMsgType.USB_RECORD_START && sub <= SubMsgType.USB_RECORD_STOP)
            {
                answers.Add((sub, DataConvert.IntToBytes((int)result), result.ToString(), 1, 0));
            }
            answers.Add((sub == SubMsgType.USB_PLAY_PAUSE ? sub : SubMsgType.USB_PLAY_PASTTIME, Progress(), State(), 1, 0));
            return answers;
        }

        /// <summary>
        /// One second on; true when there is progress to report (playing or recording).
        /// </summary>
        public bool Tick()
        {
            if (Status == Playing && ++Time >= Songs[Index].Seconds)
            {
                (Index, Time) = ((Index + 1) % Songs.Count, 0);
            }
            else if (Status == Recording)
            {
                Time++;
            }
            return Status == Playing || Status == Recording;
        }

        public byte[] Progress()
        {
            return DataPack.ToBytes(new tag_playtime_inf
            {
                index = (ushort)Index, status = Status, volume = Volume,
                playtime = DataConvert.IntToBytes(Time), totaltime = DataConvert.IntToBytes(recording ? 0 : Songs[Index].Seconds)
            });
        }

        public string State()
        {
            return (recording ? "'" + RecordName + "' (" + PanText[Math.Clamp(Pan, 0, 2)] + ") " + StatusText[Status] + " " + time(Time)
                : "song " + Index + " '" + Songs[Index].Name + "' " + StatusText[Status] + " " + time(Time) + "/" + time(Songs[Index].Seconds))
                + " volume " + Volume + (Disk ? "" : " (no disk)");
        }

        /// <summary>
        /// What the device's own panel does: play [song], pause, next, prev, volume, disk in|out.
        /// </summary>
        public MsgData Panel(string[] w)
        {
            var msg = new MsgData { messageType = MsgType.MSG_USB_CONTROL_REQ };
            (msg.subtype, msg.data) = w.Length == 0 ? ((byte)SubMsgType.USB_PLAY_PASTTIME, new byte[0]) : w[0] switch
            {
                "play" when w.Length > 1 => ((byte)SubMsgType.USB_PLAY_INDEX, DataConvert.IntToBytes(int.Parse(w[1]))),
                "play" => ((byte)SubMsgType.USB_PLAY_START, new byte[0]),
                "pause" => ((byte)SubMsgType.USB_PLAY_PAUSE, new byte[0]),
                "next" => ((byte)SubMsgType.USB_PLAY_NEXT, new byte[0]),
                "prev" => ((byte)SubMsgType.USB_PLAY_PREV, new byte[0]),
                "volume" => ((byte)SubMsgType.USB_SET_VOL, new[] { byte.Parse(w[1]) }),
                _ => throw new FormatException(w[0] + "?"),
            };
            return msg;
        }

        private void play(int index)
        {
            if (!recording && Disk)
                (Index, Time, Status) = (index % Songs.Count, 0, Playing);
        }

        private byte[] page(int k)
        {
            var list = new tag_playerlist { currentIndex = (short)Index, status = Status, tag = new short[8], playlist = new tag_song_info[MAX_SONG_NUMS] };
            var songs = Disk ? Songs.Skip(k * MAX_SONG_NUMS).Take(MAX_SONG_NUMS).ToList() : new List<(string Name, int Seconds)>();
            list.songNum = (byte)songs.Count;
            for (int i = 0; i < MAX_SONG_NUMS; i++)
            {
                byte[] n = i < songs.Count ? _gb2312.GetBytes(songs[i].Name) : new byte[0];
                Array.Resize(ref n, MAX_SONG_NAME_LENGTH);
                list.playlist[i] = new tag_song_info { total_time = DataConvert.IntToBytes(i < songs.Count ? songs[i].Seconds : 0), song_name = n };
            }
            return DataPack.ToBytes(list);
        }

        private string name(byte[] n)
        {
            int length = Array.IndexOf(n, (byte)0);
            return _gb2312.GetString(n, 0, length < 0 ? n.Length : length);
        }

        private static string time(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }

    public partial class Device
    {
        public Player Player = new Player();
        private Timer _usbTimer;

        /// <summary>
        /// Answers a request of the USB player/recorder: the app's to its sender; the panel's (from
        /// null) to every client.
        /// </summary>
        public void Usb(IPEndPoint from, MsgData msg)
        {
            foreach (var a in Player.Handle(msg))
            {
                foreach (IPEndPoint ep in from != null ? new List<IPEndPoint> { from } : Silent ? new List<IPEndPoint>() : _clients.Keys.ToList())
                {
                    send(ep, MsgType.MSG_USB_CONTROL_RES, (byte)a.Sub, a.Data, a.Sub + " " + a.Text, a.Total, a.Index);
                }
            }
        }

        /// <summary>
        /// The panel's line: usb [play [song] | pause | next | prev | volume v | disk in|out].
        /// </summary>
        public void Usb(string[] w)
        {
            if (w.Length == 2 && w[0] == "disk")
            {
                Player.Disk = w[1] == "in" ? true : w[1] == "out" ? false : throw new FormatException("in or out, not " + w[1]);
                Player.Status = Player.Disk ? Player.Status : Player.Stopped;
                w = new string[0];
            }
            Usb(null, Player.Panel(w));
            Program.Print(Player.State());
        }

        private void startUsb()
        {
            _usbTimer = new Timer(_ =>
            {
                lock (Lock)
                {
                    if (Player.Tick())
                    {
                        Notify(MsgType.MSG_USB_CONTROL_RES, Player.Progress(), "USB_PLAY_PASTTIME " + Player.State(), (byte)SubMsgType.USB_PLAY_PASTTIME);
                    }
                }
            }, null, 1000, 1000);
        }
    }
}
