using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.Core.Views;
using WelriRia.Common;
using WelriRia.NetHelper;
using Xamarin.Forms;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.Clients.Core.ViewModels
{
    /// <summary>
    /// The play list of the USB player of one device (the navigation parameter, its IPAddress):
    /// its songs with the one at the player marked, the time and progress of that song, the play
    /// buttons, a seek slider and the volume popup. The list comes in pages of MAX_SONG_NUMS songs
    /// (PlayListGetted, tag = pages, tag2 = page), each asked for after the one before; the device
    /// reports its progress (ProgressReportted, Paused).
    /// </summary>
    public class PlayerItemsViewModel : ViewModelBase, IDisposable
    {
        private IPAddress _ipaddr;
        private ObservableCollection<PlayerItem> items = new ObservableCollection<PlayerItem>();
        private string currentTime = UPlayer.TimeText(0);
        private string totalTime = UPlayer.TimeText(0);
        private double playProgress;
        private bool isPlaying;
        private bool isPausing = true;
        private bool _dragging;
        private int _nextPack;
        private int _totalSeconds;
        private tag_playtime_inf? _playtime;

        public ObservableCollection<PlayerItem> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public string CurrentTime
        {
            get => currentTime;
            set => SetProperty(ref currentTime, value);
        }

        public string TotalTime
        {
            get => totalTime;
            set => SetProperty(ref totalTime, value);
        }

        /// <summary>
        /// 0 to 100; while the slider is dragged the device's reports leave it alone.
        /// </summary>
        public double PlayProgress
        {
            get => playProgress;
            set => SetProperty(ref playProgress, value);
        }

        public bool IsPlaying
        {
            get => isPlaying;
            set => SetProperty(ref isPlaying, value);
        }

        /// <summary>
        /// Not playing: the play button shows instead of the pause button.
        /// </summary>
        public bool IsPausing
        {
            get => isPausing;
            set => SetProperty(ref isPausing, value);
        }

        public ICommand GetPlayListCommand => new Command(getPlayList);

        public ICommand MenuItemSelectedCommand => new Command<PlayerItem>(item => CmdManager.Play(_ipaddr, item.Index - 1));

        public ICommand ProgressDragStartCMD => new Command(() => _dragging = true);

        public ICommand ProgressDragCompleteCMD => new Command(() =>
        {
            _dragging = false;
            CmdManager.PlayAtTime(_ipaddr, DataConvert.IntToBytes((int)(PlayProgress * _totalSeconds / 100)));
        });

        public ICommand PreCommand => new Command(() => CmdManager.Pre(_ipaddr));

        public ICommand PlayCommand => new Command(() => CmdManager.Play(_ipaddr));

        public ICommand PauseCommand => new Command(() => CmdManager.Pause(_ipaddr));

        public ICommand NextCommand => new Command(() => CmdManager.Next(_ipaddr));

        /// <summary>
        /// The volume popup, its fader at the volume the device last reported.
        /// </summary>
        public ICommand VolumeCommand => new Command(async () =>
        {
            if (_playtime != null && DSPParamCommon.DicDSPParam.ContainsKey(_ipaddr))
            {
                DSPParamCommon.DicDSPParam[_ipaddr].PlayerGain = _playtime.Value.volume;
            }
            await PopupNavigation.Instance.PushAsync(new SetSound(_ipaddr));
        });

        public override Task InitializeAsync(object navigationData)
        {
            _ipaddr = navigationData as IPAddress;
            Title = _ipaddr?.ToString();
            Restore();
            // The page starts from the last report of the device; a paused one sends no other.
            if (_ipaddr != null && HelperCollection.DicMsgManager.TryGetValue(_ipaddr, out MsgManager manager) && manager.Playtime != null)
            {
                showPlaytime(manager.Playtime.Value, true);
            }
            getPlayList();
            return base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Follows the device's reports again (the page shows).
        /// </summary>
        public void Restore()
        {
            Dispose();
            if (_ipaddr != null && HelperCollection.DicMsgManager.ContainsKey(_ipaddr))
            {
                HelperCollection.DicMsgManager[_ipaddr].PlayListGetted += MsgManager_PlayListGetted;
                HelperCollection.DicMsgManager[_ipaddr].ProgressReportted += MsgManager_ProgressReportted;
                HelperCollection.DicMsgManager[_ipaddr].Paused += MsgManager_ProgressReportted;
            }
        }

        /// <summary>
        /// Stops following the device's reports (the page is hidden).
        /// </summary>
        public void Dispose()
        {
            if (_ipaddr != null && HelperCollection.DicMsgManager.ContainsKey(_ipaddr))
            {
                HelperCollection.DicMsgManager[_ipaddr].PlayListGetted -= MsgManager_PlayListGetted;
                HelperCollection.DicMsgManager[_ipaddr].ProgressReportted -= MsgManager_ProgressReportted;
                HelperCollection.DicMsgManager[_ipaddr].Paused -= MsgManager_ProgressReportted;
            }
        }

        private void getPlayList()
        {
            if (_ipaddr == null)
                return;
            IsBusy = true;
            _nextPack = 0;
            CmdManager.GetPlayList(_ipaddr, 0, 0);
        }

        /// <summary>
        /// Takes the page it waits for (others, asked for elsewhere, pass) and asks for the next.
        /// </summary>
        private void MsgManager_PlayListGetted(object sender, NetEventArgs e)
        {
            if (!(e.obj is tag_playerlist list))
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                int pages = (int)e.tag, page = (int)e.tag2;
                if (page != _nextPack)
                    return;
                if (page == 0)
                {
                    Items.Clear();
                }
                for (int i = 0; i < list.songNum && i < MAX_SONG_NUMS; i++)
                {
                    int seconds = UPlayer.Seconds(list.playlist[i].total_time);
                    Items.Add(new PlayerItem
                    {
                        Index = page * MAX_SONG_NUMS + i + 1,
                        Text = UPlayer.Name(list.playlist[i].song_name),
                        TotalSeconds = seconds,
                        Description = UPlayer.TimeText(seconds)
                    });
                }
                _nextPack = page + 1;
                if (_nextPack < pages)
                {
                    CmdManager.GetPlayList(_ipaddr, pages, _nextPack);
                }
                else
                {
                    IsBusy = false;
                    if (_playtime != null)
                    {
                        showPlaytime(_playtime.Value, true);
                    }
                }
            });
        }

        private void MsgManager_ProgressReportted(object sender, NetEventArgs e)
        {
            if (e.obj is tag_playtime_inf playtime)
            {
                Device.BeginInvokeOnMainThread(() => showPlaytime(playtime, _playtime == null || _playtime.Value.index != playtime.index));
            }
        }

        /// <summary>
        /// Shows a report; the song at the player is marked, and scrolled to when it changed.
        /// </summary>
        private void showPlaytime(tag_playtime_inf playtime, bool scroll)
        {
            _playtime = playtime;
            _totalSeconds = UPlayer.Seconds(playtime.totaltime);
            int seconds = UPlayer.Seconds(playtime.playtime);
            CurrentTime = UPlayer.TimeText(seconds);
            TotalTime = UPlayer.TimeText(_totalSeconds);
            if (!_dragging)
            {
                PlayProgress = _totalSeconds > 0 ? seconds * 100.0 / _totalSeconds : 0;
            }
            IsPlaying = playtime.status == UPlayer.StatusPlaying;
            IsPausing = !IsPlaying;
            foreach (PlayerItem item in Items)
            {
                item.IsPlaying = item.Index == playtime.index + 1
                    && (playtime.status == UPlayer.StatusPlaying || playtime.status == UPlayer.StatusPaused);
            }
            PlayerItem current = Items.FirstOrDefault(a => a.Index == playtime.index + 1);
            if (scroll && current != null)
            {
                CommonMsgManager.NotifyScollToPlayItem(current);
            }
        }
    }
}
