using WelriRia.Clients.Core.Models.Base;
using WelriRia.Clients.Core.Views;
using WelriRia.Common;
using WelriRia.NetHelper;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.Clients.Core.Models
{
    /// <summary>
    /// The USB player of the device at IPAddr, on a us_player tile: the song at the player, its
    /// progress, the play state and the play buttons. The device reports its progress
    /// (tag_playtime_inf); the song's name comes from its play list, whose page is asked for when
    /// the name is not known yet.
    /// </summary>
    public class UPlayer : UBorder
    {
        /// <summary>
        /// tag_playtime_inf.status: 0 stopped, 1 playing, 2 paused, 3 recording, 4 recording paused.
        /// </summary>
        public const byte StatusPlaying = 1, StatusPaused = 2, StatusRecording = 3, StatusRecordPaused = 4;

        private string title;
        private string songName;
        private double playProgress;
        private bool isPlaying;
        private bool isPausing = true;
        private int index = -1;
        private int askedIndex = -1;
        private Dictionary<int, string> songNames = new Dictionary<int, string>();

        public string Title
        {
            get => title;
            set {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        public string SongName
        {
            get => songName;
            set {
                songName = value;
                OnPropertyChanged(nameof(SongName));
            }
        }
        /// <summary>
        /// 0 to 100.
        /// </summary>
        public double PlayProgress
        {
            get => playProgress;
            set {
                playProgress = value;
                OnPropertyChanged(nameof(PlayProgress));
            }
        }
        public bool IsPlaying
        {
            get => isPlaying;
            set {
                isPlaying = value;
                OnPropertyChanged(nameof(IsPlaying));
            }
        }
        /// <summary>
        /// Not playing: the play button shows instead of the pause button.
        /// </summary>
        public bool IsPausing
        {
            get => isPausing;
            set {
                isPausing = value;
                OnPropertyChanged(nameof(IsPausing));
            }
        }

        public ICommand PreCommand => new Command(() => CmdManager.Pre(IPAddr));
        public ICommand PlayCommand => new Command(() => CmdManager.Play(IPAddr));
        public ICommand PauseCommand => new Command(() => CmdManager.Pause(IPAddr));
        public ICommand NextCommand => new Command(() => CmdManager.Next(IPAddr));

        /// <summary>
        /// Follows the reports of the device at IPAddr, through its message manager.
        /// </summary>
        public void RegistEvent()
        {
            if (IPAddr != null && HelperCollection.DicMsgManager.ContainsKey(IPAddr))
            {
                HelperCollection.DicMsgManager[IPAddr].ProgressReportted += MsgManager_ProgressReportted;
                HelperCollection.DicMsgManager[IPAddr].Paused += MsgManager_ProgressReportted;
                HelperCollection.DicMsgManager[IPAddr].PlayListGetted += MsgManager_PlayListGetted;
            }
        }

        private void MsgManager_ProgressReportted(object sender, NetEventArgs e)
        {
            if (e.obj is tag_playtime_inf playtime)
            {
                // Reports come on the message thread; the tile shows them on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    int total = Seconds(playtime.totaltime);
                    PlayProgress = total > 0 ? Seconds(playtime.playtime) * 100.0 / total : 0;
                    IsPlaying = playtime.status == StatusPlaying;
                    IsPausing = !IsPlaying;
                    index = playtime.index;
                    showSongName();
                });
            }
        }

        private void MsgManager_PlayListGetted(object sender, NetEventArgs e)
        {
            if (e.obj is tag_playerlist list)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    for (int i = 0; i < list.songNum && i < MAX_SONG_NUMS; i++)
                    {
                        songNames[(int)e.tag2 * MAX_SONG_NUMS + i] = Name(list.playlist[i].song_name);
                    }
                    showSongName();
                });
            }
        }

        private void showSongName()
        {
            if (songNames.TryGetValue(index, out string name))
            {
                SongName = name;
            }
            else if (index >= 0 && askedIndex != index)
            {
                // Each song not known yet asks for its page again: the list grows with recordings.
                askedIndex = index;
                CmdManager.GetPlayList(IPAddr, 0, index / MAX_SONG_NUMS);
            }
        }

        /// <summary>
        /// A song or file name: GB2312, ended by a zero byte or by the end of the field.
        /// </summary>
        public static string Name(byte[] name)
        {
            int length = Array.IndexOf(name, (byte)0);
            return Encoding.GetEncoding("GB2312").GetString(name, 0, length < 0 ? name.Length : length);
        }

        /// <summary>
        /// A time of the player (tag_song_info.total_time, tag_playtime_inf): seconds, 4 bytes.
        /// </summary>
        public static int Seconds(byte[] time)
        {
            return DataConvert.BytesToInt(time, 0, 4);
        }

        public static string TimeText(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }

    /// <summary>
    /// The recorder of the device at IPAddr, on a us_recorder tile: record (which asks for the file
    /// name and channel), pause, continue and stop, and the time recorded, all as the device
    /// reports them (tag_playtime_inf with a recording status).
    /// </summary>
    public class URecorder : UBorder
    {
        private string title;
        private string currentTime = UPlayer.TimeText(0);
        private bool recordVisible = true;
        private bool isRecording;
        private bool isPausing;

        public string Title
        {
            get => title;
            set {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        public string CurrentTime
        {
            get => currentTime;
            set {
                currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }
        /// <summary>
        /// Not recording: the record button shows.
        /// </summary>
        public bool RecordVisible
        {
            get => recordVisible;
            set {
                recordVisible = value;
                OnPropertyChanged(nameof(RecordVisible));
            }
        }
        public bool IsRecording
        {
            get => isRecording;
            set {
                isRecording = value;
                OnPropertyChanged(nameof(IsRecording));
            }
        }
        /// <summary>
        /// The recording is paused: the continue button shows.
        /// </summary>
        public bool IsPausing
        {
            get => isPausing;
            set {
                isPausing = value;
                OnPropertyChanged(nameof(IsPausing));
            }
        }

        public ICommand RecordCommand => new Command(async () => await PopupNavigation.Instance.PushAsync(new SetRecordName(IPAddr)));
        public ICommand StopCommand => new Command(() => CmdManager.StopRecord(IPAddr));
        public ICommand PauseCommand => new Command(() => CmdManager.PauseRecord(IPAddr));
        public ICommand ContinueCommand => new Command(() => CmdManager.ContinueRecord(IPAddr));

        /// <summary>
        /// Follows the reports of the device at IPAddr, through its message manager.
        /// </summary>
        public void RegistEvent()
        {
            if (IPAddr != null && HelperCollection.DicMsgManager.ContainsKey(IPAddr))
            {
                HelperCollection.DicMsgManager[IPAddr].ProgressReportted += MsgManager_ProgressReportted;
            }
        }

        private void MsgManager_ProgressReportted(object sender, NetEventArgs e)
        {
            if (e.obj is tag_playtime_inf playtime)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsRecording = playtime.status == UPlayer.StatusRecording;
                    IsPausing = playtime.status == UPlayer.StatusRecordPaused;
                    RecordVisible = !IsRecording && !IsPausing;
                    CurrentTime = UPlayer.TimeText(RecordVisible ? 0 : UPlayer.Seconds(playtime.playtime));
                });
            }
        }
    }
}
