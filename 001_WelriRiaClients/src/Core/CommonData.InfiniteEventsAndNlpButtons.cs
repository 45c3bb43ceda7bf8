/*
 * Turns device connection events and device messages into shared state, and builds one layout
 * page's controls from its JSON. Socket error and close events mark an address offline, switch its
 * mirror group to the partner, and add it to mListOffLineIPs before starting Timer. Meter, preset
 * and parameter replies are routed by device address to meter controls and parameter objects, and
 * a redundant switch moves every address-keyed table from the standby to the active address.
 * InitNlpUI passes each layout entry to a Create method by type name; these fill mNlpControlList,
 * mListMutexCheckBtns, mAllSerialControls and mListIp, which NlpConnect and NlpClear later read
 * and release.
 */
using WelriRia.Clients.Core.InfiniteModules;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.NLPModels;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{

    public partial class CommonData
    {

        /// <summary>
        /// Marks a known address offline and turns its LED off. The mirror swap and the offline
        /// queue only run when mirror groups exist, whether or not the address is in mListIPAddrs.
        /// </summary>
        private static void WebSocketHelper_WebSocketError(object sender, InfiniteProtocol.NetEventArgs e)
        {
            if (mListIPAddrs.ContainsKey(e.IP))
            {
                mListIPAddrs[e.IP] = false;
                TriggerDeviceOnlineLed(e.IP, false);
            }
            if (mirrorGroups.Count > 0)
            {
                // Addresses are compared as strings, and only the first group listing the address
                // as either current or partner is switched.
                var g = mirrorGroups.FirstOrDefault(c => c.CurrentIpAddr == e.IP.ToString() || c.PartnerIpAddr == e.IP.ToString());
                if (g != null)
                {
                    MirrorReplaceParamOffLine(g, e.IP);
                }
                // The offline list is locked whenever it is changed here, and the Contains check
                // keeps each address in it at most once, even when error and close events both
                // arrive.
                lock (mListOffLineIPs)
                {
                    if (!mListOffLineIPs.Contains(e.IP))
                    {
                        mListOffLineIPs.Add(e.IP);
                    }
                }
                // Timer is started only after the address is already in the list.
                Timer.Start();
            }
        }

        /// <summary>
        /// Handles the same state as the error handler in a different order. A known address is
        /// always queued and Timer started, and the mirror swap runs whenever a group matches, even
        /// for an address not in mListIPAddrs.
        /// </summary>
        private static void WebSocketHelper_WebSocketClosed(object sender, InfiniteProtocol.NetEventArgs e)
        {
            if (mListIPAddrs.ContainsKey(e.IP))
            {
                mListIPAddrs[e.IP] = false;
                TriggerDeviceOnlineLed(e.IP, false);
                lock (mListOffLineIPs)
                {
                    if (!mListOffLineIPs.Contains(e.IP))
                    {
                        mListOffLineIPs.Add(e.IP);
                    }
                }
                Timer.Start();
            }

            if (mirrorGroups.Count > 0)
            {
                var m = mirrorGroups.FirstOrDefault(c => c.CurrentIpAddr == e.IP.ToString() || c.PartnerIpAddr == e.IP.ToString());
                if (m != null)
                {
                    MirrorReplaceParamOffLine(m, e.IP);
                }
            }
        }

        /// <summary>
        /// Only sets the flag to true for an address already listed. It does not turn the LED on or
        /// remove the address from mListOffLineIPs.
        /// </summary>
        private static void WebSocketHelper_WebSocketOpened(object sender, InfiniteProtocol.NetEventArgs e)
        {
            if (mListIPAddrs.ContainsKey(e.IP))
            {
                mListIPAddrs[e.IP] = true;
            }
        }

        private static void MsgManager_MeterGetted(object sender, InfiniteProtocol.NetEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                var msg = e.obj as WelriRia.Clients.InfiniteModels.DSPModels.ModuleParamList;
                if (msg != null && msg.level != null && msg.level.Count > 0)
                {
                    foreach (var item in msg.level)
                    {
                        if (item.datas != null && item.datas.Count > 0)
                        {
                            var pstr = item.datas[0].p_value.ToString();
                            var paramValue = JsonConvert.DeserializeObject<float[]>(pstr);
                            // A null or empty array is skipped so ReceiveMeter never gets an empty
                            // reading, and only the first datum of each entry is read.
                            if (paramValue == null || paramValue.Length <= 0) { continue; }
                            // The key must use the same "address|module id" form used when meter
                            // controls were registered, or no control is found.
                            var meterKey = e.IP.ToString() + "|" + item.m_id;
                            if (mListMeterControl.ContainsKey(meterKey))
                            {

                                mListMeterControl[meterKey].ReceiveMeter(paramValue);
                            }
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Does its work on the thread pool. The matched parameter objects are copied into a list
        /// inside the lock, so the queued tuple holds a fixed snapshot of the device's parameters
        /// at that moment.
        /// </summary>
        private static void MsgManager_PresetDataPulled(object sender, InfiniteProtocol.NetEventArgs e)
        {
            Task.Run(() =>
            {
                var msg = e.obj as DSPPreset;
                if (msg != null)
                {
                    var tempParams = DicDSPModuleParam.Values.Where(c => c.DevIP.Equals(e.IP));
                    // Where never returns null, so this test always passes. A device with no
                    // parameter objects still enqueues a tuple with an empty list.
                    if (tempParams != null)
                    {
                        lock (mQueueModuleParam)
                        {
                            mQueueModuleParam.Enqueue(Tuple.Create(msg, tempParams.ToList(), e.IP.ToString()));
                        }
                    }
                    // Meter subscription is only requested for a preset flagged as default, with
                    // the value 1. Any other value leaves meters unsubscribed.
                    if (msg.IsDefault == 1)
                    {
                        subMeter(e.IP);
                    }
                }
            });
        }

        /// <summary>
        /// Applies one changed module parameter to every parameter object of the sending device.
        /// Each SetParam gets the same ModuleParam instance and decides for itself whether it
        /// applies. This runs on the main thread because the objects may be bound to views.
        /// </summary>
        private static void MsgManager_ParamItemsSetted(object sender, InfiniteProtocol.NetEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                var obj = e.obj as WelriRia.Clients.InfiniteModels.DSPModels.ModuleParam;
                if (obj != null)
                {
                    var tempParams = DicDSPModuleParam.Values.Where(c => c.DevIP.Equals(e.IP));
                    if (tempParams != null)
                    {
                        foreach (var item in tempParams)
                        {
                            item.SetParam(obj);
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Moves all client state from the standby address to the newly active one. The order
        /// matters: keys are rewritten, then DevIP on each parameter object, then meter keys and
        /// online flags. Only after that does the socket open and meters get subscribed on the new
        /// address. This is async void, so an exception from Connect is not returned to the event
        /// raiser.
        /// </summary>
        private static async void CommonMsgManager_RedundantSwitched(object sender, WelriRia.NetHelper.NetEventArgs e)
        {
            var redundant = (redundant_switch)e.obj;
            var standbyIp = new IPAddress(redundant.standby_ipaddr);
            var activedIp = new IPAddress(redundant.actived_ipaddr);

            // ToDictionary builds a new dictionary, so readers holding the old instance keep the
            // old keys. A key already held for the active address keeps its entry.
            DicDSPModuleParam = rekey(DicDSPModuleParam, standbyIp.ToString(), activedIp.ToString(), '_');
            // This runs after the rekey, so parameter objects keep their keys and only their DevIP
            // changes. The preset and parameter handlers match on DevIP, so they then find these
            // objects under the active address.
            foreach (var param in DicDSPModuleParam.Values.Where(c => c.DevIP.Equals(standbyIp)))
            {
                param.DevIP = activedIp;
            }
            mListMeterControl = rekey(mListMeterControl, standbyIp.ToString(), activedIp.ToString(), '|');

            // The online flag is carried across to the active address with its value unchanged; it
            // becomes true only once the socket-opened handler sees the new connection. A pair the
            // layout names already holds both addresses and keeps them.
            mListIPAddrs = mListIPAddrs.ToDictionary(c => c.Key.Equals(standbyIp) && !mListIPAddrs.ContainsKey(activedIp) ? activedIp : c.Key, c => c.Value);
            // The socket opens on port 8000 first, and meters are subscribed only once the await
            // completes.
            await WebSocketHelper.Connect(activedIp, 8000);
            subMeter(activedIp);
        }

        /// <summary>
        /// Tears down the connection state of the current page. Handlers are detached while
        /// DicMsgManager still holds each manager. Clearing the dictionaries first would leave the
        /// managers subscribed to these static handlers with no way to reach them.
        /// </summary>
        static void NlpClear()
        {
            mAllSerialControls.Clear();
            mMicrophoneList.Clear();
            mUserDeviceStatusList.Clear();
            // Only managers for addresses in mListIp are detached. A manager for another address
            // loses its dictionary entry below without being unsubscribed.
            foreach (var item in mListIp)
            {
                if (HelperCollection.DicMsgManager.ContainsKey(item))
                {
                    var msgManager = HelperCollection.DicMsgManager[item];
                    msgManager.DevLoginRes -= MsgManager_DevLoginRes;
                    msgManager.AllInfoGetted -= MsgManager_AllInfoGetted;
                    msgManager.GroupSetRes -= MsgManager_GroupSetRes;
                    msgManager.NotifyGetSence -= MsgManager_NotifyGetSence;
                    msgManager.LevelReported -= MsgManager_LevelReported;
                    msgManager.ProcParamSetted -= MsgManager_ProcParamSetted;
                    msgManager.VideoMixerGetted -= MsgManager_VideoMixerGetted;
                    msgManager.HostMicInfoGetted -= MsgManager_HostMicInfoGetted;
                }
            }
            mListIp.Clear();
            HelperCollection.DicMsgManager.Clear();
            UDPCollection.DicUDPHelper.Clear();
        }

        /// <summary>
        /// Builds one page. The raw JSON array and page.ListControls are indexed by the same j, so
        /// they must list controls in the same order. Each Create method deserializes its own
        /// concrete type from the raw token, so it can read fields the parsed ListDocsItem entries
        /// do not hold. mAllSerialControls is not cleared here, only in NlpClear.
        /// </summary>
        static void InitNlpUI(int pageIndex, ListDocsItem page, Views.DetailPageView detailPageView)
        {


            mListMutexCheckBtns.Clear();
            mNlpControlList.Clear();
            mSkipPageBtns.Clear();

            var ElementsJtoken = UserJObject["ListDocs"][pageIndex]["ListControls"];
            for (int j = 0; j < page.ListControls.Count; j++)
            {
                var item = page.ListControls[j];
                // Only the last dot-separated part of the type name is used. For example,
                // "A.B.UserGain" selects CreateUserGain, and unknown names fall to the default
                // case, which skips the entry.
                var typeStr = item.TypeName.Split('.').LastOrDefault();
                switch (typeStr)
                {
                    case "UserCheckButton":
                        CreateUserCheckButton(ElementsJtoken, j);
                        break;

                    case "UserSkipPage":
                        CreateUserSkipPage(ElementsJtoken, j);
                        break;

                    case "UserSkipButton":
                        CreateUserSkipButton(ElementsJtoken, j);
                        break;

                    case "UserButton":
                        CreateUserButton(ElementsJtoken, j);
                        break;

                    case "UserGain":
                        CreateUserGain(ElementsJtoken, j);
                        break;

                    case "UserLevel":
                        CreateUserLevel(ElementsJtoken, j);
                        break;

                    case "UserTextBox":
                        CreateUserTextBox(ElementsJtoken, j);
                        break;

                    case "UserBorder":
                        CreateUserBorder(ElementsJtoken, j);
                        break;

                    case "UserChan":
                        CreateUserChan(ElementsJtoken, j);
                        break;

                    case "UserComboBox":
                        CreateUserComboBox(ElementsJtoken, j);
                        break;

                    case "UserImage":
                        CreateUserImage(ElementsJtoken, j);
                        break;

                    case "UserMicrophone":
                        CreateUserMicrophone(ElementsJtoken, j);
                        break;

                    case "UserMixerGain":
                        CreateUserMixerGain(ElementsJtoken, j);
                        break;

                    case "UserEditLabel":
                        CreateUserEditLabel(ElementsJtoken, j);
                        break;

                    case "UserDeviceStatus":
                        CreateUserDeviceStatus(ElementsJtoken, j);
                        break;

                    case "UserPlayer":
                    case "UserRecorder":
                        // Players and recorders share one creator, and the flag tells it which one
                        // to build.
                        CreateUserPlayer(ElementsJtoken, j, typeStr == "UserRecorder");
                        break;

                    default:
                        break;
                }
            }
            // The controls are added in ascending ZIndex order, so a higher ZIndex is added later
            // and sits above lower ones. Every control in mNlpControlList must implement
            // ILocation, or the as-cast yields null and this line throws.
            foreach (var item in mNlpControlList.OrderBy(a => (a as ILocation).ZIndex))
            {
                detailPageView.SLayoutMain.Children.Add(item, new Point((item as ILocation).Pt_X, (item as ILocation).Pt_Y));
            }

            // Init gets the mutex and skip lists before the reversal below reorders mSkipPageBtns.
            detailPageView.Init(mListMutexCheckBtns, mSkipPageBtns);

            List<string> pageIds = new List<string>();
            // After the reversal, the first button seen for each SkipPageID is the last one in
            // layout order, and it is the only one toggled. For example, skip buttons with IDs A,
            // B, A toggle the third button for A and the second for B.
            mSkipPageBtns.Reverse();
            foreach (var item in mSkipPageBtns)
            {
                if (pageIds.Any(a => a.Equals(item.SkipPageID)))
                {
                    continue;
                }
                pageIds.Add(item.SkipPageID);
                item.IsToggled = true;
            }
        }

        /// <summary>
        /// Links controls to their data and starts device login. Handlers are removed before they
        /// are added, so repeated calls never attach a handler twice.
        /// </summary>
        static void NlpConnect()
        {
            CommonMsgManager.DevicesGetted -= MsgManager_DevicesGetted;
            DSPModels.DevManager.CurrentDeviceOfflined -= DevManager_CurrentDeviceOfflined;
            CommonMsgManager.DevicesGetted += MsgManager_DevicesGetted;
            DSPModels.DevManager.CurrentDeviceOfflined += DevManager_CurrentDeviceOfflined;

            // Every check button and button in mAllSerialControls with the same SkipPageID as a
            // skip-page control receives that control's data. A button matching several skip-page
            // controls keeps the data of the last one.
            foreach (var item in mAllSerialControls.Where(a => a is us_skipPage).Select(a => a as us_skipPage))
            {
                foreach (var btn in mAllSerialControls.Where(a => a is us_checkButton || a is us_button))
                {
                    if (btn.SkipPageID.Equals(item.SkipPageID))
                    {
                        (btn as Models.ISerialInfo).SetSerialData(item);
                    }
                }
            }

            // Login starts only after the serial data is linked.
            loginDevices();
        }

        /// <summary>
        /// Builds a label view from one layout entry. When BgColor names an ImageBrush, the image
        /// string is used, and an empty image leaves no background at all. Otherwise the hex color
        /// is used, or transparent when BgColor is empty. An empty FgColor makes the text
        /// transparent.
        /// </summary>
        private static void CreateUserEditLabel(JToken jtokenElements, int j)
        {
            var oControl = JsonConvert.DeserializeObject<NControlBase>(jtokenElements[j].ToString());
            if (oControl != null)
            {
                var userControl = new us_label();
                userControl.SetData(oControl);
                mNlpControlList.Add(userControl);
                ULabel userLabel = new ULabel();
                if (string.IsNullOrEmpty(oControl.FgColor))
                {
                    userLabel.UTextColor = Color.Transparent;
                }
                else
                {
                    userLabel.UTextColor = Color.FromHex(oControl.FgColor);
                }
                userLabel.UTitle = oControl.Title;
                userLabel.UFontSize = oControl.FSize;
                if (oControl.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(oControl.BgImage.ImageDataStr))
                    {
                        userControl.BgImageStr = oControl.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(oControl.BgColor))
                    {
                        userLabel.UBackground = Color.FromHex(oControl.BgColor);
                    }
                    else
                    {
                        userLabel.UBackground = Color.Transparent;
                    }
                }
                // BindData runs after all ULabel properties are set, so the view receives a
                // complete model.
                userControl.BindData(userLabel);
                // The width gets 2 units added to the layout width, and the height is used as
                // given.
                userControl.WidthRequest = oControl.MWidth + 2;
                userControl.HeightRequest = oControl.MHeight;
            }
        }

        /// <summary>
        /// An image entry with no image data is dropped and never added to the page.
        /// </summary>
        private static void CreateUserImage(JToken jtokenElements, int j)
        {
            var oControl = JsonConvert.DeserializeObject<NControlBase>(jtokenElements[j].ToString());
            if (oControl != null)
            {
                if (oControl.BgImage != null)
                {
                    if (!string.IsNullOrEmpty(oControl.BgImage.ImageDataStr))
                    {
                        BindView bindView = new BindView();
                        bindView.SetData(oControl);
                        bindView.BgImageStr = oControl.BgImage.ImageDataStr;
                        bindView.HeightRequest = oControl.MHeight;
                        bindView.WidthRequest = oControl.MWidth;
                        mNlpControlList.Add(bindView);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a check button and its UCheckButton model. Each style value is written to both,
        /// with the model value copied to the view. System commands register their device address,
        /// while custom commands are sorted by action type.
        /// </summary>
        private static void CreateUserCheckButton(JToken jtokenElements, int j)
        {
            var oControl = JsonConvert.DeserializeObject<NUserCheckButton>(jtokenElements[j].ToString());
            if (oControl != null)
            {
                // Every command from the layout is marked custom before it is sorted below.
                if (oControl.ListCmd != null)
                {
                    foreach (var item in oControl.ListCmd)
                    {
                        item.IsCustom = true;
                    }
                }
                us_checkButton userControl = new us_checkButton();
                UCheckButton userBtn = new UCheckButton();

                userControl.SetData(oControl);
                // SkipPageID is read here from SetData, so only controls that already have it are
                // offered to NlpConnect for serial data.
                if (!string.IsNullOrEmpty(userControl.SkipPageID))
                {
                    mAllSerialControls.Add(userControl);
                }
                userBtn.UTitle = oControl.Title;
                userControl.Text = oControl.Title;
                userControl.GroupName = oControl.GroupName;
                if (!string.IsNullOrEmpty(oControl.FgColor))
                {
                    userBtn.UTextColor = Color.FromHex(oControl.FgColor);
                    userControl.TextColor = userBtn.UTextColor;
                }
                if (!string.IsNullOrEmpty(oControl.CheckedTextColor))
                {
                    userBtn.CheckedForeground = Color.FromHex(oControl.CheckedTextColor);
                    userControl.CheckedTextColor = userBtn.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(oControl.CheckedBackground))
                {
                    userBtn.CheckedBackground = Color.FromHex(oControl.CheckedBackground);
                    userControl.CheckedBackground = userBtn.CheckedBackground;
                }
                // As for labels, an ImageBrush background uses the image when its string is
                // non-empty. An empty BgColor leaves the view's default background.
                if (oControl.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(oControl.BgImage.ImageDataStr))
                    {
                        userControl.BgImageStr = oControl.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(oControl.BgColor))
                    {
                        userBtn.UBackground = Color.FromHex(oControl.BgColor);
                        userControl.MBackground = userBtn.UBackground;
                    }
                }

                userBtn.UCornerRadius = oControl.Corner;
                userControl.Corner = userBtn.UCornerRadius;
                // An empty border color becomes transparent, so the view always gets a border
                // color.
                if (string.IsNullOrEmpty(oControl.BorderColor))
                {
                    userBtn.UBorderColor = Color.Transparent;
                }
                else
                {
                    userBtn.UBorderColor = Color.FromHex(oControl.BorderColor);
                }
                userControl.BorderColor = userBtn.UBorderColor;

                userBtn.UFontSize = oControl.FSize;
                userControl.FontSize = userBtn.UFontSize;

                userBtn.MWidth = oControl.MWidth;
                userBtn.MHeight = oControl.MHeight;
                if (oControl.IsSystemCmd)
                {
                    userBtn.IsSystemCmd = true;
                    userBtn.SystemCmd = oControl.SystemCmd;
                    // An address that does not parse skips all registration, so the button never
                    // logs in to or queries a device.
                    if (IPAddress.TryParse(userBtn.SystemCmd.IPAddr, out IPAddress ip))
                    {
                        userBtn.IPAddr = ip;
                        initParams(userBtn.IPAddr);
                        // The address is added to mListIp once, so NlpClear detaches its manager
                        // only once.
                        if (!mListIp.Contains(ip))
                        {
                            mListIp.Add(ip);
                        }
                        WelriRia.NetHelper.CmdManager.GetDeviceInfo(ip);
                        // The parameter is registered under the control type and the system
                        // command's input type for this device.
                        registParam(oControl.ControlType, oControl.SystemCmd.InputType, ip, 0, 0);
                    }
                }
                else
                {
                    // A layout without a command list has no commands to split.
                    foreach (var item in oControl.ListCmd ?? new List<CustomCmd>())
                    {
                        // Checked commands run on check and UnChecked commands on uncheck. Clicked
                        // commands become the state query list. Other action types are dropped.
                        switch (item.CmdActionType)
                        {
                            case EnumCommandActionType.Checked:
                                userBtn.ListCmdChecked.Add(item);
                                break;
                            case EnumCommandActionType.UnChecked:
                                userBtn.ListCmdUnChecked.Add(item);
                                break;
                            case EnumCommandActionType.Clicked:
                                userBtn.ListCmdGet.Add(item);
                                break;
                            default:
                                break;
                        }
                    }
                    // The state query's device is logged in like a system command's, so the
                    // query goes after its login and its replies reach the button.
                    if (userBtn.ListCmdGet.Count > 0 && IPAddress.TryParse(userBtn.ListCmdGet[0].IPAddr, out IPAddress cmdIp))
                    {
                        initParams(cmdIp);
                        if (!mListIp.Contains(cmdIp))
                        {
                            mListIp.Add(cmdIp);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(oControl.CheckedBackground))
                {
                    userBtn.CheckedBackground = Color.FromHex(oControl.CheckedBackground);
                    userControl.CheckedBackground = userBtn.CheckedBackground;
                }
                userControl.WidthRequest = oControl.MWidth;
                userControl.HeightRequest = oControl.MHeight;
                userControl.SkipPageID = oControl.SkipPageID;
                // One thickness value gives the same border on all four sides, and the image is
                // inset by the same amount.
                userBtn.UBorderThickness = new Thickness(oControl.MBorderThickness);
                userControl.ImageMargin = new Thickness(oControl.MBorderThickness);
                mNlpControlList.Add(userControl);
                // Only buttons with a group name join the mutex list passed to the page, so
                // ungrouped buttons toggle on their own.
                if (!string.IsNullOrEmpty(userControl.GroupName))
                {

                    mListMutexCheckBtns.Add(userControl);
                }
                // SetUserData is called last, after all view properties and the SkipPageID are
                // set.
                userControl.SetUserData(userBtn);
            }
        }

        /// <summary>
        /// Builds a plain button with a UButton model. Unlike check buttons, it registers no device
        /// address and joins no mutex group. Its commands are copied into a new
        /// ObservableCollection, so the model's list is separate from the layout's list.
        /// </summary>
        private static void CreateUserButton(JToken jtokenElements, int j)
        {
            var oControl = JsonConvert.DeserializeObject<NUserButton>(jtokenElements[j].ToString());
            if (oControl.ListCmd != null)
            {
                foreach (var item in oControl.ListCmd)
                {
                    item.IsCustom = true;
                }
            }
            if (oControl != null)
            {
                var userControl = new us_button();
                userControl.SetData(oControl);
                if (!string.IsNullOrEmpty(userControl.SkipPageID))
                {
                    mAllSerialControls.Add(userControl);
                }

                UButton userBtn = new UButton();
                userBtn.UTitle = oControl.Title;
                if (!string.IsNullOrEmpty(oControl.FgColor))
                {
                    userBtn.UTextColor = Color.FromHex(oControl.FgColor);
                }
                if (oControl.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(oControl.BgImage.ImageDataStr))
                    {
                        userControl.BgImageStr = oControl.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(oControl.BgColor))
                    {
                        userBtn.UBackground = Color.FromHex(oControl.BgColor);
                    }
                }
                userBtn.UCornerRadius = oControl.Corner;
                if (string.IsNullOrEmpty(oControl.BorderColor))
                {
                    userBtn.UBorderColor = Color.Transparent;
                }
                else
                {
                    userBtn.UBorderColor = Color.FromHex(oControl.BorderColor);
                }
                userBtn.UFontSize = oControl.FSize;
                userBtn.UBorderThickness = oControl.MBorderThickness;
                userBtn.MWidth = oControl.MWidth;
                userBtn.MHeight = oControl.MHeight;
                if (oControl.ListCmd != null)
                {
                    userBtn.ListCmd = new ObservableCollection<CustomCmd>(oControl.ListCmd);
                }
                // The model is bound as BindingContext, so the view's bindings read it.
                userControl.BindingContext = userBtn;
                userControl.WidthRequest = oControl.MWidth;
                userControl.HeightRequest = oControl.MHeight;
                // SkipPageID is set from the layout after the serial-control check above, which
                // read the value SetData produced.
                userControl.SkipPageID = oControl.SkipPageID;
                mNlpControlList.Add(userControl);
            }
        }

    }
}
