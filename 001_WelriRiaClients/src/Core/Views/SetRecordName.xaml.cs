/*
 * Popup that asks for a recording file name and a channel choice, then asks the device at the
 * given IP address to start recording. The constructor stores the address, puts a timestamp in the
 * placeholder and subscribes to RecordStartted on that address's message manager. OK validates the
 * name, falls back to the placeholder when the field is empty, and sends the start command with
 * the current pan value. The reply handler then closes the popup or shows an alert.
 */
using WelriRia.Clients.Core.Resx;
using WelriRia.Common;
using WelriRia.NetHelper;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetRecordName
    {
        private IPAddress _ipaddr;
        public SetRecordName(IPAddress ip)
        {
            InitializeComponent();
            _ipaddr = ip;
            initUI();
            // Removing first keeps a single subscription, since removing a handler that was never
            // added does nothing. If DicMsgManager has no entry for the address, nothing is
            // subscribed, and only Cancel closes the popup.
            unregistEvent();
            registEvent();
        }
        /// <summary>
        /// 初始化UI
        /// </summary>
        private void initUI()
        {
            // Format is year_month_day_hour_minute_second with underscores and no colons, so it
            // can serve as a file name.
            this.entry_fileName.Placeholder = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");
        }
        /// <summary>
        /// 注册消息
        /// </summary>
        private void registEvent()
        {
            if (HelperCollection.DicMsgManager.ContainsKey(_ipaddr))
            {
                HelperCollection.DicMsgManager[_ipaddr].RecordStartted += SetRecordName_RecordStartted;
            }
        }
        /// <summary>
        /// 反注册消息
        /// </summary>
        private void unregistEvent()
        {
            if (HelperCollection.DicMsgManager.ContainsKey(_ipaddr))
            {
                HelperCollection.DicMsgManager[_ipaddr].RecordStartted -= SetRecordName_RecordStartted;
            }
        }

        /// <summary>
        /// Starts at 2, the value radio_steoro sets, so a send without any radio change uses that
        /// channel setting. The left radio sets 0 and the right sets 1.
        /// </summary>
        private int _pan = 2;
        /// <summary>
        /// 开始录音返回消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetRecordName_RecordStartted(object sender, NetEventArgs e)
        {
            // The reply comes on the message thread; the popup answers it on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
            switch (e.result)
            {
                // Only Success closes the popup, so the user can change a rejected name and press
                // OK again.
                case strCode.Success:
                    PopupNavigation.Instance.PopAsync(true);
                    break;
                // UnExists shows the same general error text as the default case. Only FileExists
                // gets its own message.
                case strCode.UnExists:
                    DisplayAlert(AppResources.alert, AppResources.tip_record_error, AppResources.ok);
                    break;
                case strCode.FileExists:
                    DisplayAlert(AppResources.alert, AppResources.tip_record_filename_exists, AppResources.ok);
                    break;
                default:
                    DisplayAlert(AppResources.alert, AppResources.tip_record_error, AppResources.ok);
                    break;
            }
            });
        }

        protected override void OnDisappearing()
        {
            // A closed popup leaves the device's replies.
            unregistEvent();
            base.OnDisappearing();
        }

        private void btn_ok_Clicked(object sender, EventArgs e)
        {
            if (validData())
            {
                string file_name = this.entry_fileName.Text;
                // Empty text already passed validData unchecked, so the timestamp placeholder
                // becomes the name.
                if (string.IsNullOrEmpty(file_name))
                {
                    file_name = this.entry_fileName.Placeholder;
                }
                // The ".wav" extension is added here, so the 48-byte limit applies only to the
                // base name.
                // The popup closes on the device's answer; an error leaves it open with an alert.
                CmdManager.StartRecord(_ipaddr, file_name + ".wav", _pan);
            }
        }

        private void btn_cancel_Clicked(object sender, EventArgs e)
        {
            // Sends nothing. The handler is still removed when the page disappears.
            PopupNavigation.Instance.PopAsync(true);
        }

        string _fileName_tip = AppResources.tip_record_filename_length;
        private bool validData()
        {
            bool ret = true;
            // Blank text skips the check so the placeholder can be used. Text of spaces only trims
            // to 0 bytes and is rejected.
            if (!string.IsNullOrEmpty(this.entry_fileName.Text))
            {
                // Length counts GB2312 bytes, not characters. A Chinese character takes 2 bytes
                // and an ASCII letter takes 1, so "ab" plus one Chinese character counts as 4.
                int textLength = Encoding.GetEncoding("GB2312").GetBytes(this.entry_fileName.Text.Trim()).Length;
                if (textLength > DataStructs.MAX_SONG_NAME_LENGTH || textLength == 0)
                {
                    DisplayAlert(AppResources.alert, _fileName_tip, AppResources.ok);
                    ret = false;
                }
            }
            return ret;
        }

        private void radio_left_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
                _pan = 0;
        }

        private void radio_right_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
                _pan = 1;
        }

        private void radio_steoro_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
                _pan = 2;
        }
    }
}
