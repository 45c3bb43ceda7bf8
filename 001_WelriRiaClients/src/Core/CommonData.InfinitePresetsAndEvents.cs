/*
 * Builds on-screen user controls from JSON element arrays, sends preset call and save commands to
 * devices, applies queued preset parameters on a timer, sends WebSocket heartbeats, and manages
 * event subscriptions. Each Generate method passes its deserialized model to AddToIpList, which
 * fills mListIPAddrs, groups and mirrorGroups. PresetButtonClicked later reads those same
 * collections, plus mListOffLineIPs, to pick a target device. InitParam walks mAllControlList and
 * rewrites controls that point at a backup device so they point at its master. It then records the
 * redundant device IPs and binds every control. The dequeue timer and the heartbeat timer run
 * apart from the UI, so queue access is locked and parameter changes are marshalled to the main
 * thread.
 */
using Acr.UserDialogs;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Resx;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using WelriRia.Common;
using WelriRia.NetHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SwitchPresetResource = WelriRia.Clients.Core.Resx.SwitchPresetResource;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Reads element j of the array, which must be a valid index, and builds a check button
        /// from it. Styling goes both onto the button and into a UCheckButton that is handed over
        /// through SetUserData at the end.
        /// </summary>
        private static void GenerateUserMixerButton(JToken jtokenElements, int j)
        {
            IFUserMixerButton userMixerContent = JsonConvert.DeserializeObject<IFUserMixerButton>(jtokenElements[j].ToString());
            // Called before the null check; a null model is not an IDSPUserBase, so AddToIpList
            // returns without registering anything.
            AddToIpList(userMixerContent);
            if (userMixerContent != null)
            {
                us_checkButton uMixerButton = new us_checkButton();
                uMixerButton.RelateBtnType = RelateBtnType.UserMixerButton;
                uMixerButton.RelateIFControl = userMixerContent;
                // The button joins controlList before SetData runs, so the list also holds buttons
                // whose data is still being filled in.
                controlList.Add(uMixerButton);
                UCheckButton userData = new UCheckButton();
                // Both indexes are lowered by one before SetData, so a stored InIndex of 1 reaches
                // the control as 0. The object is freshly deserialized on each call, so the
                // decrement never stacks.
                userMixerContent.InIndex--;
                userMixerContent.OutIndex--;
                uMixerButton.SetData(userMixerContent);
                uMixerButton.BindingProperties = userMixerContent.BindingProperties;
                userData.UTitle = userMixerContent.Title;
                uMixerButton.Text = userMixerContent.Title;
                // Each colour is applied only when its hex string is non-empty; otherwise the
                // button keeps its default for that property.
                if (!string.IsNullOrEmpty(userMixerContent.FgColor))
                {
                    userData.UTextColor = Color.FromHex(userMixerContent.FgColor);
                    uMixerButton.TextColor = userData.UTextColor;
                }

                if (!string.IsNullOrEmpty(userMixerContent.CheckedTextColor))
                {
                    userData.CheckedForeground = Color.FromHex(userMixerContent.CheckedTextColor);
                    uMixerButton.CheckedTextColor = userData.CheckedForeground;
                }

                if (!string.IsNullOrEmpty(userMixerContent.CheckedBackground))
                {
                    userData.CheckedBackground = Color.FromHex(userMixerContent.CheckedBackground);
                    uMixerButton.CheckedBackground = userData.CheckedBackground;
                }

                if (!string.IsNullOrEmpty(userMixerContent.BgColor))
                {
                    userData.UBackground = Color.FromHex(userMixerContent.BgColor);
                    uMixerButton.MBackground = userData.UBackground;
                }

                // Corner radius 5 and a black border are fixed for every mixer button, whatever
                // the JSON says.
                userData.UCornerRadius = 5;
                uMixerButton.Corner = userData.UCornerRadius;
                userData.UBorderColor = Color.Black;
                uMixerButton.BorderColor = userData.UBorderColor;
                userData.UFontSize = userMixerContent.FSize;
                uMixerButton.FontSize = userData.UFontSize;
                // A border thickness of 0 is treated as 1, so 0 gives Thickness(1) and 3 gives
                // Thickness(3). The value reaches the button only through SetUserData.
                userData.UBorderThickness = new Thickness(userMixerContent.MBorderThickness == 0 ? 1 : userMixerContent.MBorderThickness);
                userData.MWidth = userMixerContent.MWidth;
                userData.MHeight = userMixerContent.MHeight;

                uMixerButton.WidthRequest = userMixerContent.MWidth;
                uMixerButton.HeightRequest = userMixerContent.MHeight;

                // Buttons with a GroupId are named into that group and tracked in
                // mInfiniteMutexCheckBtns; buttons without one stay independent.
                if (!string.IsNullOrEmpty(userMixerContent.GroupId))
                {
                    uMixerButton.GroupName = userMixerContent.GroupId;
                    mInfiniteMutexCheckBtns.Add(uMixerButton);
                }

                // Runs last, so the control receives userData with every field already filled.
                uMixerButton.SetUserData(userData);
            }
        }

        /// <summary>
        /// Builds a channel slider whose model range is forced to -60..24 before SetData, whatever
        /// range the JSON held. Only InIndex is lowered by one here.
        /// </summary>
        private static void GenerateUserChan(JToken jtokenElements, int j)
        {
            IFSliderExt userChanContent = JsonConvert.DeserializeObject<IFSliderExt>(jtokenElements[j].ToString());
            AddToIpList(userChanContent);
            if (userChanContent != null)
            {
                us_cOpenChan openChan = new us_cOpenChan(new ChanInput());
                openChan.RelateBtnType = RelateBtnType.SliderExt;
                userChanContent.InIndex--;
                userChanContent.MaxValue = 24f;
                userChanContent.MinValue = -60f;
                // SetData sees the forced range, so the JSON's own MinValue and MaxValue never
                // reach the control.
                openChan.SetData(userChanContent);
                controlList.Add(openChan);
                openChan.MBackground = Color.FromHex(userChanContent.BgColor);
                openChan.TextColor = Color.FromHex(userChanContent.FgColor);
                openChan.WidthRequest = userChanContent.MWidth;
                openChan.HeightRequest = userChanContent.MHeight;
                // Thumb size 24 by 38, the same size the mixer gain slider uses.
                openChan.SetThumbSize(24, 38);
            }
        }

        /// <summary>
        /// Builds a gain text box. The model is given the range -60..24 before SetData, and
        /// afterwards the control's own range is set to -72..12. A value of -70 is therefore inside
        /// the box's range but below the model's.
        /// </summary>
        private static void GenerateUserTextBox(JToken jtokenElements, int j)
        {
            IFUserBase userBase = JsonConvert.DeserializeObject<IFUserBase>(jtokenElements[j].ToString());
            AddToIpList(userBase);
            if (userBase != null)
            {
                us_gainTextbox gainTextbox = new us_gainTextbox();
                userBase.InIndex--;
                userBase.MaxValue = 24f;
                userBase.MinValue = -60f;
                gainTextbox.SetData(userBase);
                controlList.Add(gainTextbox);
                if (!string.IsNullOrEmpty(userBase.BgColor))
                {
                    gainTextbox.MBackground = Color.FromHex(userBase.BgColor);
                }
                else
                {
                    // An empty BgColor falls back to transparent rather than a default colour.
                    gainTextbox.MBackground = Color.Transparent;
                }

                gainTextbox.MaxValue = 12f;
                gainTextbox.MinValue = -72f;
                gainTextbox.TextColor = Color.FromHex(userBase.FgColor);
                // The displayed value starts at 0 each time a box is built, not at any value from
                // the JSON.
                gainTextbox.Value = 0f;
                gainTextbox.Corner = 5;
                gainTextbox.BorderWidth = 1;
                gainTextbox.BorderColor = Color.Black;

                gainTextbox.WidthRequest = userBase.MWidth;
                gainTextbox.HeightRequest = userBase.MHeight;
            }
        }

        /// <summary>
        /// Builds a mixer gain control. Both indexes are lowered by one, the range is forced to
        /// -60..24, and the module type is fixed to Mixer before SetData.
        /// </summary>
        private static void GenerateUserMixerGain(JToken jtokenElements, int j)
        {
            IFMixerGain ifMixerGain = JsonConvert.DeserializeObject<IFMixerGain>(jtokenElements[j].ToString());
            AddToIpList(ifMixerGain);
            if (ifMixerGain != null)
            {
                us_mixerGain mixerGain = new us_mixerGain();
                ifMixerGain.InIndex--;
                ifMixerGain.OutIndex--;
                ifMixerGain.MaxValue = 24f;
                ifMixerGain.MinValue = -60f;
                ifMixerGain.DSPModuleType = WelriRia.Clients.InfiniteModels.Enum_DSPModuleType.Mixer;
                mixerGain.SetData(ifMixerGain);
                controlList.Add(mixerGain);
                if (!string.IsNullOrEmpty(ifMixerGain.BgColor))
                {
                    mixerGain.MBackground = Color.FromHex(ifMixerGain.BgColor);
                }
                else
                {
                    mixerGain.MBackground = Color.Transparent;
                }

                mixerGain.Corner = 5;

                mixerGain.WidthRequest = ifMixerGain.MWidth;
                mixerGain.HeightRequest = ifMixerGain.MHeight;
                // Starts with a NotifyValue of 0 as its binding context, so the slider shows 0
                // until a real value arrives.
                mixerGain.BindingContext = new NotifyValue<float>(0f);
                // Same 24 by 38 thumb as the channel slider, with the extra flag passed as false.
                mixerGain.SliderGain.SetThumbSize(24, 38, false);
            }
        }

        /// <summary>
        /// Both branches build the same message and differ only in PRESET_CALL versus PRESET_SAVE.
        /// Action types other than CALL and SAVE send nothing.
        /// </summary>
        private static void PresetButtonClicked(object sender, EventArgs e)
        {
            if ((sender as us_button).ActionType == Enum_PresetActionType.CALL)
            {
                var presetButton = (us_button)sender;
                JsonMsg msg = new JsonMsg();
                msg.msg_type = JsonMsgType.PRESET_CALL;
                PresetItem presets = new PresetItem();
                presets.name = presetButton.PresetName;
                msg.contents = presets;

                // Redundancy is checked before mirroring, so a button flagged as both follows the
                // redundant routing.
                if (presetButton.IsRedundant)
                {
                    // With groups present and a real backup IP, the command goes to whichever unit
                    // of the matching pair is active. Otherwise, including when groups is empty,
                    // it goes straight to BackupIPAddr, per the legacy mode noted below.
                    if (groups != null && groups.Count > 0
                        && !string.IsNullOrEmpty(presetButton.BackupIPAddr)
                        && presetButton.BackupIPAddr != "127.0.0.1")
                    {
                        // Uses the same master plus backup pair that AddToIpList uses when it
                        // creates groups. If no group matches, nothing is sent.
                        var group = groups.FirstOrDefault(c => c.MasterIp == presetButton.IPAddr && c.SlaveIp == presetButton.BackupIPAddr);
                        if (group != null)
                        {
                            //根据当前主备状态，向主/备设备发送命令
                            if (group.ActiveIp == presetButton.IPAddr)
                            {
                                // If ActiveIp equals neither the master nor the backup, neither
                                // branch runs and the command is dropped.
                                WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                            }
                            else if (group.ActiveIp == presetButton.BackupIPAddr)
                            {
                                WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.BackupIPAddr), msg);
                            }
                        }
                    }
                    else//旧主备类型,通过设置本机ip为127.0.0.1设置冗余模式。新冗余类型公用一个发送函数。
                    {
                        //直接向备用设备的ip 发送切换预案的指令
                        WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.BackupIPAddr), msg);
                    }
                }
                else if (presetButton.IsMirrorImage)
                {
                    //切换镜像设备的预案
                    if (mListIPAddrs.ContainsKey(IPAddress.Parse(presetButton.IPAddr)) && !mListOffLineIPs.Contains(IPAddress.Parse(presetButton.IPAddr)))
                    {
                        // The primary IP is used when it is known in mListIPAddrs and is not
                        // listed as offline.
                        WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                    }
                    else
                    {
                        // Falls back to the mirror partner only when the partner is known and
                        // online.
                        if (mListIPAddrs.ContainsKey(IPAddress.Parse(presetButton.MirrorImageIPAddr)) && !mListOffLineIPs.Contains(IPAddress.Parse(presetButton.MirrorImageIPAddr)))
                        {
                            WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.MirrorImageIPAddr), msg);
                        }
                        else
                        {
                            // When both are unknown or offline, the command still goes to the
                            // primary IP.
                            WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                        }
                    }
                }
                else
                {
                    // Buttons that are neither redundant nor mirrored always go to their own IP.
                    WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                }
            }
            else if ((sender as us_button).ActionType == Enum_PresetActionType.SAVE)
            {
                // Same routing as the call branch, only with PRESET_SAVE as the message type.
                var presetButton = (us_button)sender;
                JsonMsg msg = new JsonMsg();
                msg.msg_type = JsonMsgType.PRESET_SAVE;
                PresetItem presets = new PresetItem();
                presets.name = presetButton.PresetName;
                msg.contents = presets;

                if (presetButton.IsRedundant)
                {
                    if (groups != null && groups.Count > 0
                        && !string.IsNullOrEmpty(presetButton.BackupIPAddr)
                        && presetButton.BackupIPAddr != "127.0.0.1")
                    {
                        var group = groups.FirstOrDefault(c => c.MasterIp == presetButton.IPAddr && c.SlaveIp == presetButton.BackupIPAddr);

                        if (group != null)
                        {
                            //根据当前主备状态，向主/备设备发送命令
                            if (group.ActiveIp == presetButton.IPAddr)
                            {
                                WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                            }
                            else if (group.ActiveIp == presetButton.BackupIPAddr)
                            {
                                WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.BackupIPAddr), msg);
                            }
                        }
                    }
                    else//旧主备类型,通过设置本机ip为127.0.0.1设置冗余模式。新冗余类型公用一个发送函数。
                    {
                        //直接向备用设备的ip 发送保存预案的指令
                        WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.BackupIPAddr), msg);
                    }
                }
                else if (presetButton.IsMirrorImage)
                {
                    //保存镜像设备的预案
                    if (mListIPAddrs.ContainsKey(IPAddress.Parse(presetButton.IPAddr)) && !mListOffLineIPs.Contains(IPAddress.Parse(presetButton.IPAddr)))
                    {
                        WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                    }
                    else
                    {
                        if (mListIPAddrs.ContainsKey(IPAddress.Parse(presetButton.MirrorImageIPAddr)) && !mListOffLineIPs.Contains(IPAddress.Parse(presetButton.MirrorImageIPAddr)))
                        {
                            WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.MirrorImageIPAddr), msg);
                        }
                        else
                        {
                            WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                        }
                    }
                }
                else
                {
                    WebSocketHelper.SendMessage(IPAddress.Parse(presetButton.IPAddr), msg);
                }
            }
        }

        /// <summary>
        /// Handles at most one queued preset per tick. The timer is stopped first, so a slow preset
        /// cannot overlap the next tick, and restarted at the end. mIsLoadPreseting is true for the
        /// whole pass.
        /// </summary>
        private static void MDequeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mIsLoadPreseting = true;
            mDequeTimer.Stop();
            Tuple<DSPPreset, List<DSPModuleParam>, string> component = null;
            // The Count check and the Dequeue sit in one lock so they happen together.
            lock (mQueueModuleParam)
            {
                if (mQueueModuleParam.Count > 0)
                {
                    component = mQueueModuleParam.Dequeue();
                }
            }
            // A tuple with a null preset, a null list or an empty list is dropped, and the timer
            // still restarts.
            if (component != null && component.Item1 != null && component.Item2 != null && component.Item2.Count > 0)
            {
                try
                {
                    foreach (var item in component.Item2)
                    {
                        if (item.DicDSPParams != null && item.DicDSPParams.Count > 0)
                        {
                            foreach (var mid in item.DicDSPParams.Keys)
                            {
                                // Each key in DicDSPParams is matched to the first preset param
                                // with that m_id. Keys with no match are skipped, and one item can
                                // receive several SetParam calls, one per matching key.
                                ModuleParam paramSolution = component.Item1.Params.FirstOrDefault(c => c.m_id == mid);
                                if (paramSolution != null)
                                {
                                    // Applied on the UI thread, as the other parameter paths do,
                                    // because the values are bound to on-screen controls.
                                    // A module that fails to apply leaves the rest of the preset going.
                                    try
                                    {
                                        // Wait blocks the timer thread until the UI thread
                                        // finishes, so modules are applied one after another in
                                        // list order.
                                        Device.InvokeOnMainThreadAsync(() => item.SetParam(paramSolution)).Wait();
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
            }

            // The timer restarts before the flag is cleared. Both outer exceptions are swallowed,
            // so this point is always reached.
            mDequeTimer.Start();
            mIsLoadPreseting = false;
        }

        /// <summary> 心跳包定时发送事件  </summary>
        private static void MHeartBeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The try covers only the enumeration of the keys. Exceptions thrown inside the
            // started tasks are not caught here.
            try
            {
                foreach (IPAddress ip in WebSocketHelper.WSclientsHeartBeat.Keys)
                {
                    // Each address is sent on its own task. The foreach variable is a fresh
                    // variable per iteration, so each task sends to its own ip.
                    Task.Run(() =>
                    {
                        JsonMsg msg = new JsonMsg()
                        {
                            msg_type = JsonMsgType.WS_HeartBeat,
                            contents = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff")
                        };
                        // The message carries the local time to the millisecond and is serialized
                        // to a string here, while preset commands pass the JsonMsg object itself.
                        WebSocketHelper.SendMessage(ip, JsonConvert.SerializeObject(msg));
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The handler list must stay identical to UnRegisteInfiniteEvent. Any handler added here and
        /// not removed there stays attached and fires twice after a re-register.
        /// </summary>
        private static void RegisteInfiniteEvent()
        {
            // RedundantStatusGetted is not part of this list; InitParam subscribes to it on its
            // own with a remove-then-add pair.
            WebSocketHelper.WebSocketOpened += WebSocketHelper_WebSocketOpened;
            WebSocketHelper.WebSocketClosed += WebSocketHelper_WebSocketClosed;
            WebSocketHelper.WebSocketError += WebSocketHelper_WebSocketError;
            WebSocketHelper.WebSocketConnected += WebSocketHelper_WebSocketConnected;
            IFMsgManager.MeterGetted += MsgManager_MeterGetted;
            IFMsgManager.PresetDataPulled += MsgManager_PresetDataPulled;
            IFMsgManager.ParamItemsSetted += MsgManager_ParamItemsSetted;
            IFMsgManager.PresetCallEvent += MsgManager_PresetCallEvent;
            CommonMsgManager.RedundantSwitched += CommonMsgManager_RedundantSwitched;
        }

        private static void UnRegisteInfiniteEvent()
        {
            // Removing a handler that is not attached does nothing in C#, so this can run before
            // any register call.
            WebSocketHelper.WebSocketOpened -= WebSocketHelper_WebSocketOpened;
            WebSocketHelper.WebSocketClosed -= WebSocketHelper_WebSocketClosed;
            WebSocketHelper.WebSocketError -= WebSocketHelper_WebSocketError;
            WebSocketHelper.WebSocketConnected -= WebSocketHelper_WebSocketConnected;
            IFMsgManager.MeterGetted -= MsgManager_MeterGetted;
            IFMsgManager.PresetDataPulled -= MsgManager_PresetDataPulled;
            IFMsgManager.ParamItemsSetted -= MsgManager_ParamItemsSetted;
            IFMsgManager.PresetCallEvent -= MsgManager_PresetCallEvent;
            CommonMsgManager.RedundantSwitched -= CommonMsgManager_RedundantSwitched;
        }

        /// <summary> 将设备添加到IP集合中 </summary>
        /// <param name="model"></param>
        private static void AddToIpList(object model)
        {
            // Models that are not IDSPUserBase, null included, are ignored.
            if (!(model is IDSPUserBase))
            {
                return;
            }
            var devModule = model as IDSPUserBase;
            if (devModule.IPAddr != "127.0.0.1" && IPAddress.TryParse(devModule.IPAddr, out IPAddress masterAddr))
            {
                // The group lists are also changed inside this lock, so a single lock covers all
                // three collections.
                lock (mListIPAddrs)
                {
                    if (!mListIPAddrs.ContainsKey(masterAddr))
                    {
                        mListIPAddrs.Add(masterAddr, false);
                    }

                    if (devModule.IsRedundant)
                    {
                        // An unparsable backup is left out of mListIPAddrs, but a redundant group
                        // is still looked up or created with that backup string.
                        if (IPAddress.TryParse(devModule.BackupIPAddr, out IPAddress backupAddr))
                        {
                            if (!mListIPAddrs.ContainsKey(backupAddr))
                            {
                                mListIPAddrs.Add(backupAddr, false);
                            }
                        }

                        // An existing group is reused only for the same master and backup, the
                        // pair the preset buttons look up, so a master listed with another backup
                        // gets a group of its own. A new group starts with the master as the
                        // active unit.
                        var group = groups.Find(g => g.MasterIp == devModule.IPAddr
                                                     && g.SlaveIp == devModule.BackupIPAddr);
                        if (group == null)
                        {
                            var subGroup = new RedundantGroup();
                            subGroup.MasterIp = devModule.IPAddr;
                            subGroup.SlaveIp = devModule.BackupIPAddr;
                            subGroup.ActiveIp = devModule.IPAddr;
                            subGroup.StandbyIp = devModule.BackupIPAddr;
                            groups.Add(subGroup);
                        }
                    }


                    if (devModule.IsMirrorImage)
                    {
                        if (IPAddress.TryParse(devModule.MirrorImageIPAddr, out IPAddress mirrorimageAddr))
                        {
                            if (!mListIPAddrs.ContainsKey(mirrorimageAddr))
                            {
                                mListIPAddrs.Add(mirrorimageAddr, false);
                            }
                        }

                        // A group is found when the mirror IP sits on either side of it. If A,
                        // mirrored to B, creates a group with A as current and B as partner, then
                        // B, mirrored to A, finds that group and adds none.
                        var mirrorGroup = mirrorGroups.FirstOrDefault(c => c.CurrentIpAddr == devModule.MirrorImageIPAddr || c.PartnerIpAddr == devModule.MirrorImageIPAddr);

                        if (mirrorGroup == null)
                        {
                            var subMirrorGroup = new MirrorGroup();
                            subMirrorGroup.CurrentIpAddr = devModule.IPAddr;
                            subMirrorGroup.PartnerIpAddr = devModule.MirrorImageIPAddr;
                            mirrorGroups.Add(subMirrorGroup);
                        }
                    }
                }
            }
        }

        /// <summary> 初始化集合中的参数，设置显示设备控件的ip地址 </summary>
        private static void InitParam()
        {
            // Does nothing when mAllControlList is empty.
            if (mAllControlList.Count > 0) //有可以显示设备ip的控件
            {
                // result is a lazy query and is evaluated again by each ForEach below, so later
                // passes see the IPs rewritten here.
                var result = mAllControlList.Where(c => c is IBindingProperty); //处理显示控件数据
                Dictionary<RedundantGroup, List<ContentView>> needChangeIpControl = new Dictionary<RedundantGroup, List<ContentView>>();
                //对主备机进行了互换，互换掉控件数据捆绑的数据 
                result.ForEach(c =>
                {
                    groups.ForEach(g =>
                    {
                        // A control whose IP is the slave of a group is collected under that
                        // group. A control matching several groups is collected under each, and
                        // the last rewrite wins.
                        if ((c as IBindingProperty).IPAddr == g.SlaveIp) //多数情况下是控件项是主机，在组录入时选择的是备机
                        {
                            if (needChangeIpControl.ContainsKey(g))
                            {
                                needChangeIpControl[g].Add(c);
                            }
                            else
                            {
                                needChangeIpControl.Add(g, new List<ContentView>() { c });
                            }
                        }
                    });
                });
                if (needChangeIpControl.Count > 0)
                {
                    // Every collected control is pointed at its group's master, with the slave
                    // kept as its backup, so the rest of the code addresses the master.
                    needChangeIpControl.Keys.ForEach(k =>
                    {
                        //将控件的ip捆绑设置成主机ip，以主机的状态做切换预案……
                        needChangeIpControl[k].ForEach(c =>
                        {
                            (c as IBindingProperty).IPAddr = k.MasterIp;
                            (c as IBindingProperty).BackupIPAddr = k.SlaveIp;
                        });
                    });
                }

                // Removing before adding keeps exactly one subscription however often InitParam
                // runs.
                IFMsgManager.RedundantStatusGetted -= MsgManager_RedundantStatusGetted;
                IFMsgManager.RedundantStatusGetted += MsgManager_RedundantStatusGetted;
                var redundantControls = result.Where(d => d is IBindingProperty && (d as IBindingProperty).IsRedundant);//处理冗余控件数据
                redundantControls.ForEach(c =>
                {
                    IPAddress backupAddr = IPAddress.Parse((c as IBindingProperty).BackupIPAddr);
                    IPAddress ip = IPAddress.Parse((c as IBindingProperty).IPAddr);
                    if (ip != null && backupAddr.ToString() != "127.0.0.1" && backupAddr != null)
                    {
                        // The Contains checks keep redundantDeviceIpList free of duplicates across
                        // controls.
                        if (!redundantDeviceIpList.Contains(ip.ToString()))
                        {
                            redundantDeviceIpList.Add(ip.ToString());
                        }

                        if (!redundantDeviceIpList.Contains(backupAddr.ToString()))
                        {
                            redundantDeviceIpList.Add(backupAddr.ToString());
                        }
                    }
                });

                // Binding runs after the IP rewrite, so every control binds with its master IP.
                result.ForEach(c =>
                {
                    BindData(c as IBindingProperty);
                });
            }
        }
    }
}
