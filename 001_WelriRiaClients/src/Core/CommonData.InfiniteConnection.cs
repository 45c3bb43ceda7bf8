/*
 * Connects to DSP devices over WebSocket on port 8000, binds UI controls to shared per-module
 * parameter models, and keeps reconnecting devices that drop. Parameter models live in
 * DicDSPModuleParam under "IP_ModuleID" keys, and meter controls live in mListMeterControl under
 * "IP|ModuleID" keys. A failed connection puts the IP into mListOffLineIPs, and the elapsed
 * handler retries those IPs in background tasks, using mConnectingList and mReconnetSuccessedList
 * to track attempts in flight and successes. When a mirror-group member goes offline, its keys and
 * DevIP move to the partner, which is then re-subscribed. Clicking a route page button re-binds
 * the mixer matrix buttons to the window of inputs or outputs that the button selects.
 */
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Creates the parameter model for a control the first time its key appears and reuses it
        /// afterwards. For IPAddr "IP" and ModuelID "M1" the key is "IP_M1", so every later control
        /// with that key is bound to the same parameter object.
        /// </summary>
        private static void BindData(IBindingProperty controlbase)
        {
            // A control with no module ID is never bound and gets no dictionary entry.
            if (!string.IsNullOrEmpty(controlbase.ModuelID))
            {
                // string + char concatenates, so the '_' is appended as text and is not added as a
                // number.
                var key = controlbase.IPAddr + '_' + controlbase.ModuelID;
                if (!DicDSPModuleParam.ContainsKey(key))
                {
                    DSPModuleParam moduleParam = new DSPModuleParam();
                    // IPAddress.Parse throws FormatException when IPAddr is not a valid address,
                    // and that exception leaves this method.
                    moduleParam.DevIP = IPAddress.Parse(controlbase.IPAddr);
                    BaseParam baseParamModel;
                    switch (controlbase.DSPModuleType)
                    {
                        case Enum_DSPModuleType.Mixer:
                        case Enum_DSPModuleType.Router:
                            // Mixer and Router pass "128|128" to InitParam, while every other
                            // type, the default included, passes "128". The listed cases below
                            // therefore make the same call as the default.
                            baseParamModel = moduleParam.InitParam(controlbase.DSPModuleType, controlbase.ModuelID, 0, "128|128");
                            break;
                        case Enum_DSPModuleType.AnaInput:
                        case Enum_DSPModuleType.DanteInput:
                        case Enum_DSPModuleType.USBInput:
                        case Enum_DSPModuleType.AECInput:
                        case Enum_DSPModuleType.AnaOutput:
                        case Enum_DSPModuleType.DanteOutput:
                        case Enum_DSPModuleType.USBOutput:
                        case Enum_DSPModuleType.AECOutput:
                        case Enum_DSPModuleType.AEC:
                            baseParamModel = moduleParam.InitParam(controlbase.DSPModuleType, controlbase.ModuelID, 0, "128");
                            break;
                        default:
                            baseParamModel = moduleParam.InitParam(controlbase.DSPModuleType, controlbase.ModuelID, 0, "128");
                            break;
                    }
                    // The entry is cached only when InitParam returns a model. After a null result
                    // the dictionary is unchanged, so the next control with this key tries again.
                    if (baseParamModel != null)
                    {
                        moduleParam.InitNotifyValue();
                        controlbase.BindData(baseParamModel);
                        DicDSPModuleParam.Add(key, moduleParam);
                    }
                }
                else
                {
                    // A cached entry is looked up again by ModuelID inside its DicDSPParams, so a
                    // second control shares the first control's values.
                    controlbase.BindData(DicDSPModuleParam[key].DicDSPParams[controlbase.ModuelID]);
                }
            }
        }

        /// <summary>
        /// Sends a meter subscription for each cached module whose DevIP equals ip. The module name
        /// is the part of the key after the first '_', so "IP_M1" gives "M1". Because the match
        /// uses DevIP and not the key, entries re-keyed or re-pointed to a mirror partner are
        /// included.
        /// </summary>
        private static void subMeter(IPAddress ip)
        {
            var matchs = DicDSPModuleParam.Where(c => c.Value.DevIP.Equals(ip));
            if (matchs != null)
            {
                foreach (var item in matchs)
                {
                    // With index > 0, keys that have no '_' or that begin with '_' are skipped.
                    int index = item.Key.IndexOf("_");
                    if (index > 0)
                    {
                        string name = item.Key.Remove(0, index + 1);
                        WelriRia.Clients.Core.InfiniteProtocol.CmdManager.SubsMeter(item.Value.DevIP, name, true);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors subMeter but passes false, cancelling the meter subscription for each module on
        /// ip.
        /// </summary>
        private static void DissubMeter(IPAddress ip)
        {
            var matchs = DicDSPModuleParam.Where(c => c.Value.DevIP.Equals(ip));
            if (matchs != null)
            {
                foreach (var item in matchs)
                {
                    int index = item.Key.IndexOf("_");
                    if (index > 0)
                    {
                        string name = item.Key.Remove(0, index + 1);
                        CmdManager.SubsMeter(item.Value.DevIP, name, false);
                    }
                }
            }
        }

        /// <summary>
        /// The LED update is posted to the UI thread and is not awaited. The offline queueing below
        /// runs at once on the calling thread.
        /// </summary>
        private static void TriggerDeviceOnlineLed(IPAddress ipaddr, bool flag)
        {
            Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                foreach (var btn in mAllControlList)
                {
                    // Only StatusLED-type us_led controls whose IPAddr text equals the address are
                    // switched.
                    if (btn is us_led && (btn as us_led).IPAddr == ipaddr.ToString() && (btn as us_led).RelateBtnType == RelateBtnType.StatusLED)
                    {
                        (btn as us_led).IsActive = flag;
                    }
                }
            });
            if (!flag)
            {
                // An IP that is the MasterIp of a redundancy group is not queued here, and an IP
                // already in the list is not added twice.
                if (!mListOffLineIPs.Contains(ipaddr) && !groups.Any(c => c.MasterIp.Equals(ipaddr.ToString())))
                {
                    lock (mListOffLineIPs)
                    {
                        mListOffLineIPs.Add(ipaddr);
                        // Timer is the timer the elapsed handler stops and restarts, so starting
                        // it schedules a reconnect pass.
                        Timer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// 替换镜像组的参数
        /// </summary>
        private static void MirrorReplaceParamOffLine(MirrorGroup mirrorGroup, IPAddress offlineIP)
        {
            // Addresses are compared as strings. When offlineIP is neither the current nor the
            // partner address, nothing changes.
            if (mirrorGroup.CurrentIpAddr == offlineIP.ToString())
            {
                // Entries keyed by the offline IP are re-keyed to the partner IP so that controls
                // bound under the old key keep receiving the partner's data. A key the partner
                // already holds (its own StatusLED, say) keeps its entry, and the old key stays.
                DicDSPModuleParam = rekey(DicDSPModuleParam, mirrorGroup.CurrentIpAddr, mirrorGroup.PartnerIpAddr, '_');
                // Meter controls are keyed with '|' (see ConnectAllDevice), so they are re-keyed
                // with that separator.
                mListMeterControl = rekey(mListMeterControl, mirrorGroup.CurrentIpAddr, mirrorGroup.PartnerIpAddr, '|');
                // DevIP is moved as well, so subMeter and later commands that go through DevIP
                // reach the partner device.
                foreach (var dspModuleParams in DicDSPModuleParam.Values.Where(c => c.DevIP.ToString().Equals(mirrorGroup.CurrentIpAddr)))
                {
                    dspModuleParams.DevIP = IPAddress.Parse(mirrorGroup.PartnerIpAddr);
                }
                // The partner's meters are subscribed and its preset is requested, so the re-keyed
                // controls get fresh data.
                subMeter(IPAddress.Parse(mirrorGroup.PartnerIpAddr));
                PullPreset(IPAddress.Parse(mirrorGroup.PartnerIpAddr));
            }
            else if (mirrorGroup.PartnerIpAddr == offlineIP.ToString())
            {
                // This is the mirror of the branch above, for when the partner is the one that
                // went offline.
                DicDSPModuleParam = rekey(DicDSPModuleParam, mirrorGroup.PartnerIpAddr, mirrorGroup.CurrentIpAddr, '_');
                mListMeterControl = rekey(mListMeterControl, mirrorGroup.PartnerIpAddr, mirrorGroup.CurrentIpAddr, '|');
                foreach (var dspModuleParams in DicDSPModuleParam.Values.Where(c => c.DevIP.ToString().Equals(mirrorGroup.PartnerIpAddr)))
                {
                    dspModuleParams.DevIP = IPAddress.Parse(mirrorGroup.CurrentIpAddr);
                }
                subMeter(IPAddress.Parse(mirrorGroup.CurrentIpAddr));
                PullPreset(IPAddress.Parse(mirrorGroup.CurrentIpAddr));
            }
        }

        /// <summary>
        /// The entries whose key begins with from and the separator, moved to the same key with to
        /// in place of from; a key the dictionary already holds keeps its entry, and the old key stays.
        /// </summary>
        private static Dictionary<string, T> rekey<T>(Dictionary<string, T> dictionary, string from, string to, char separator)
        {
            // Builds a new dictionary that callers assign back, and its values are the same
            // instances as before. For keys "X_M1" and "Y_M2" with from "X" and to "Y", the result
            // holds "Y_M1" and "Y_M2". If "Y_M1" already existed, "X_M1" would stay as it is.
            // Key.Replace swaps every occurrence of from in the key, not only the prefix.
            return dictionary.ToDictionary(c => c.Key.StartsWith(from + separator) && !dictionary.ContainsKey(c.Key.Replace(from, to)) ? c.Key.Replace(from, to) : c.Key, c => c.Value);
        }

        private static void PullPreset(IPAddress ipaddr)
        {
            // Asks the device for its default preset.
            CmdManager.GetDefaultPreset(ipaddr);
        }

        /// <summary>
        /// async void, so callers cannot await it and cannot observe exceptions thrown outside the
        /// try. Devices are connected one after another, since each await ends before the next IP
        /// is tried.
        /// </summary>
        private static async void ConnectAllDevice()
        {
            mAllControlList.ForEach((model) =>
            {
                // Meter controls are registered before any connection, so meter data from a device
                // that has just connected can find its receiver.
                if (model is IMeterReciver && model is IBindingProperty)
                {
                    var bindingControl = model as IBindingProperty;
                    var key = bindingControl.IPAddr + '|' + bindingControl.ModuelID;
                    // The first control registered under a key keeps it, and later duplicates are
                    // ignored.
                    if (!mListMeterControl.ContainsKey(key))
                    {
                        mListMeterControl.Add(key, model as IMeterReciver);
                    }
                }
            });
            // Each device is tried on its own, so a failure with one leaves the others connecting.
            foreach (IPAddress ip in mListIPAddrs.Keys)
            {
                try
                {
                    bool result = await WebSocketHelper.Connect(ip, 8000);
                    if (result)
                    {
                        // Redundancy status is subscribed only for IPs that appear as master or
                        // slave in a group.
                        if (groups.Count > 0)
                        {
                            var redundantgroup = groups.FirstOrDefault(c => c.MasterIp == ip.ToString() || c.SlaveIp == ip.ToString());
                            if (redundantgroup != null)
                            {
                                CmdManager.SubRedundantStatus(ip, true);
                            }
                        }
                        // Passing true lights the LEDs and skips the offline queueing.
                        TriggerDeviceOnlineLed(ip, true);
                        PullPreset(ip);
                    }
                    else
                    {
                        // When the connection fails, a mirror group containing this IP hands its
                        // controls over to the partner before the IP is queued for retry.
                        if (mirrorGroups.Count > 0)
                        {
                            var mirrorGroup = mirrorGroups.FirstOrDefault(c =>
                             {
                                 return c.CurrentIpAddr == ip.ToString() || c.PartnerIpAddr == ip.ToString();
                             });
                            if (mirrorGroup != null)
                            {
                                MirrorReplaceParamOffLine(mirrorGroup, ip);
                            }
                            lock (mListOffLineIPs)
                            {
                                if (!mListOffLineIPs.Contains(ip))
                                {
                                    mListOffLineIPs.Add(ip);
                                }
                            }
                        }
                        // The Contains check keeps a single entry even when the mirror branch has
                        // already added the IP.
                        lock (mListOffLineIPs)
                        {
                            if (!mListOffLineIPs.Contains(ip))
                            {
                                mListOffLineIPs.Add(ip);
                            }
                        }
                        // mTimer is started here, whereas TriggerDeviceOnlineLed and the elapsed
                        // handler use Timer.
                        mTimer.Start();
                    }
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Stops Timer first so that a pass cannot overlap the next tick. Each offline IP that has
        /// no attempt in flight then gets a Task.Run connection attempt, and these tasks are not
        /// awaited. The removal block below therefore usually runs before the attempts finish, and
        /// a success recorded later is removed from the offline list on a later pass.
        /// </summary>
        private static async void MTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                Timer.Stop();
                lock (mListOffLineIPs)
                {
                    foreach (var ip in mListOffLineIPs)
                    {
                        bool requestResult = false;
                        lock (mConnectingList)
                        {
                            // An IP whose earlier attempt is still running is skipped, so each IP
                            // has at most one attempt from this handler at a time.
                            if (mConnectingList.Contains(ip.ToString()))
                            {
                                continue;
                            }
                        }
                        Task.Run(async () =>
                        {
                            lock (mConnectingList)
                            {
                                // The IP is marked as connecting inside the task, just before the
                                // connect call.
                                mConnectingList.Add(ip.ToString());
                            }
                            // Reconnect attempts use port 8000, as the first connection in
                            // ConnectAllDevice does.
                            requestResult = await WebSocketHelper.Connect(ip, 8000);
                            if (requestResult)
                            {
                                // A success is taken out of the in-flight list and recorded for
                                // removal from mListOffLineIPs by the block after the loop.
                                lock (mConnectingList)
                                {
                                    mConnectingList.Remove(ip.ToString());
                                }
                                lock (mReconnetSuccessedList)
                                {
                                    mReconnetSuccessedList.Add(ip);
                                }
                                // The same steps as a first connection in ConnectAllDevice: LED
                                // on, preset pull, and redundancy subscription for group members.
                                TriggerDeviceOnlineLed(ip, true);
                                PullPreset(ip);
                                if (groups.Count > 0)
                                {
                                    var redundantgroup = groups.FirstOrDefault(c => c.MasterIp == ip.ToString() || c.SlaveIp == ip.ToString());
                                    if (redundantgroup != null)
                                    {
                                        CmdManager.SubRedundantStatus(ip, true);
                                    }
                                }
                            }
                            else
                            {
                                // A failed attempt is no longer in flight, so the next tick tries again.
                                lock (mConnectingList)
                                {
                                    mConnectingList.Remove(ip.ToString());
                                }
                            }
                        });
                    }
                    //离线的连接发起完毕后，把重连成功的Ip从连接中列表和离线的Ip列表里移除
                    lock (mReconnetSuccessedList)
                    {
                        if (mReconnetSuccessedList.Count > 0)
                        {
                            // This is done under the mListOffLineIPs lock already held, so the
                            // offline list cannot change while successful IPs are removed from it.
                            mReconnetSuccessedList.ForEach((p) => { lock (mConnectingList) { mConnectingList.Remove(p.ToString()); } });
                            mReconnetSuccessedList.ForEach(c => mListOffLineIPs.Remove(c));
                            // Clearing the list ensures each recorded success is processed once.
                            mReconnetSuccessedList.Clear();
                        }
                    }
                    //当有离线的IP时，启动定时器
                    if (mListOffLineIPs.Count > 0)
                    {
                        Timer.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // After any exception the in-flight list is emptied, so every offline IP becomes
                // eligible again. The timer restarts only while offline IPs remain.
                mConnectingList.Clear();
                lock (mListOffLineIPs)
                {
                    if (mListOffLineIPs.Count > 0)
                    {
                        Timer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Route页面中点击按钮时，将同属一个组的其他按钮取消选中
        /// </summary>
        private static void RoutePageBtn_Checked(us_checkButton pageBtn)
        {
            // The other buttons in the group are unticked on the UI thread without waiting, so the
            // parameter binding below goes ahead at once. While mIsLoadPreseting is true, nothing
            // is unticked.
            Task.Run(() => {
                Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    foreach (var btn in mInfiniteMutexCheckBtns)
                    {
                        if (btn.GroupName == pageBtn.GroupName)
                        {
                            if (!pageBtn.Equals(btn) && !mIsLoadPreseting)
                            {
                                if (btn.IsToggled)
                                {
                                    btn.IsToggled = false;
                                }
                            }
                        }
                    }
                });
            });
            // Only buttons linked to an IFRoutePageButton go on to re-bind matrix data.
            if (pageBtn.RelateIFControl is IFRoutePageButton routeBtn)
            {
                string key = routeBtn.IPAddr + '_' + routeBtn.ModuelID;
                if (groups != null && groups.Count > 0)
                {
                    // A redundant button takes its parameters from the backup device's entry when
                    // the matching group reports the backup as ActiveIp. Otherwise it uses the
                    // primary IPAddr key.
                    if (routeBtn.IsRedundant)
                    {
                        var matchGroup = groups.FirstOrDefault(c => c.MasterIp == routeBtn.IPAddr || c.SlaveIp == routeBtn.BackupIPAddr);
                        if (matchGroup != null)
                        {
                            if (matchGroup.ActiveIp == routeBtn.BackupIPAddr)
                            {
                                key = routeBtn.BackupIPAddr + '_' + routeBtn.ModuelID;
                            }
                        }
                    }
                }
                if (DicDSPModuleParam.ContainsKey(key))
                {
                    var dspParams = DicDSPModuleParam[key];
                    // Inside the entry, the module is looked up again by ModuelID. A module that
                    // is not an IRouter becomes null and matches neither branch.
                    if (dspParams.DicDSPParams.ContainsKey(routeBtn.ModuelID))
                    {
                        IRouter target = dspParams.DicDSPParams[routeBtn.ModuelID] as IRouter;
                        //混音器
                        if (target is MainMixer)
                        {
                            // A mixer re-binds its toggle matrix, its mute buttons and its labels,
                            // while a router re-binds its router buttons and labels.
                            BindMixerButtonData(routeBtn, target as MainMixer);
                            BindMixerMuteButtonData(routeBtn, target as MainMixer);
                            BindMixerLabelData(routeBtn);
                        }
                        //路由器
                        else if (target is Router)
                        {
                            BindRouterButtonData(routeBtn, target as Router);
                            BindMixerLabelData(routeBtn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 混音器的开关矩阵
        /// </summary>
        private static void BindMixerButtonData(IFRoutePageButton routeBtn, MainMixer mainMixer)
        {
            // Collects the EditCornerToggleButton mixer buttons that have non-negative indices and
            // the same ModuelID as the route button. IP is not compared. These buttons are then
            // bound to the window StartIndex..EndIndex of the mixer's matrix.
            var matchBtns = new List<us_checkButton>();
            foreach (var btn in mAllControlList.Where(c => c is us_checkButton))
            {
                var pfbtn = btn as us_checkButton;
                if (pfbtn.RelateBtnType != RelateBtnType.EditCornerToggleButton)
                {
                    continue;
                }
                //矩阵按钮
                if (pfbtn.DSPModuleType == Enum_DSPModuleType.Mixer && pfbtn.InIndex >= 0 && pfbtn.OutIndex >= 0)
                {
                    if (pfbtn.ModuelID == routeBtn.ModuelID)
                    {
                        matchBtns.Add(pfbtn);
                    }
                }
            }
            if (matchBtns.Count > 0)
            {
                switch (routeBtn.InputType)
                {
                    #region INPUT方向切换路由器
                    // For each output column, the buttons are taken in InIndex order, and the k-th
                    // one is bound to input StartIndex+k. With StartIndex 4 and EndIndex 7,
                    // offsets 0 to 3 show inputs 4 to 7, and the fifth button onward is hidden.
                    case Enum_RoutePageInputType.INPUT:
                        {
                            //输出源的范围
                            int minRange = matchBtns.Min(c => c.OutIndex);
                            // Every OutIndex from the minimum to the maximum is visited, and a
                            // column with no buttons simply yields an empty list.
                            int maxRange = matchBtns.Max(c => c.OutIndex);
                            //输出源范围循环
                            for (int i = minRange; i <= maxRange; i++)
                            {
                                //匹配出输出源列的按钮
                                var columnBtns = matchBtns.Where(c => c.OutIndex == i).ToList().OrderBy(c => c.InIndex).ToList();
                                int offset = 0;
                                foreach (var column in columnBtns)
                                {
                                    //超出范围的输出
                                    if (offset > routeBtn.EndIndex - routeBtn.StartIndex)
                                    {
                                        column.IsVisible = false;
                                    }
                                    else
                                    {
                                        //绑定数据
                                        Binding isToggleBinding = new Binding()
                                        {
                                            Source = mainMixer.MixMatrix[offset + routeBtn.StartIndex, column.OutIndex],
                                            Path = "Value",
                                            Mode = BindingMode.TwoWay
                                        };
                                        // The two-way binding makes a toggle write straight into
                                        // the matrix cell [input, output].
                                        column.SetBinding(us_checkButton.IsToggledProperty, isToggleBinding);
                                        //自定义参数
                                        Binding gainBinding = new Binding()
                                        {
                                            Source = mainMixer.InputGain[offset + routeBtn.StartIndex, column.OutIndex],
                                            Path = "Value",
                                            Mode = BindingMode.TwoWay
                                        };
                                        column.SetBinding(us_checkButton.TextProperty, gainBinding);
                                        // In this branch, the button's BindingContext is set to
                                        // the gain cell as well as its Text binding.
                                        column.BindingContext = mainMixer.InputGain[offset + routeBtn.StartIndex, column.OutIndex];
                                        column.IsVisible = true;
                                    }
                                    // InIndex is rewritten for hidden buttons too. Since the
                                    // offset grows in sorted order, the next call sorts the
                                    // buttons the same way and reuses the same positions.
                                    column.InIndex = offset + routeBtn.StartIndex;
                                    offset++;
                                }
                            }
                        }
                        break;
                    #endregion
                    #region OUTPUT方向切换路由器
                    // The transpose of INPUT: in each input row, the buttons are taken in OutIndex
                    // order and the k-th one is bound to output StartIndex+k.
                    case Enum_RoutePageInputType.OUTPUT:
                        {
                            //输入源的范围
                            int minRange = matchBtns.Min(c => c.InIndex);
                            int maxRange = matchBtns.Max(c => c.InIndex);
                            //输入源范围循环
                            for (int i = minRange; i <= maxRange; i++)
                            {
                                //匹配出输入源行的按钮
                                var rowBtns = matchBtns.Where(c => c.InIndex == i).ToList().OrderBy(c => c.OutIndex).ToList();
                                int offset = 0;
                                foreach (var column in rowBtns)
                                {
                                    //超出范围的输出
                                    if (offset > routeBtn.EndIndex - routeBtn.StartIndex)
                                    {
                                        column.IsVisible = false;
                                    }
                                    else
                                    {
                                        //绑定数据
                                        Binding isToggleBinding = new Binding()
                                        {
                                            Source = mainMixer.MixMatrix[column.InIndex, offset + routeBtn.StartIndex],
                                            Path = "Value",
                                            Mode = BindingMode.TwoWay
                                        };
                                        column.SetBinding(us_checkButton.IsToggledProperty, isToggleBinding);
                                        //自定义参数
                                        Binding gainBinding = new Binding()
                                        {
                                            Source = mainMixer.InputGain[column.InIndex, routeBtn.StartIndex + offset],
                                            Path = "Value",
                                            Mode = BindingMode.TwoWay
                                        };
                                        column.SetBinding(us_checkButton.TextProperty, gainBinding);

                                        column.IsVisible = true;
                                    }
                                    // OutIndex is rewritten the same way InIndex is in the INPUT
                                    // branch, which keeps the row order stable across calls.
                                    column.OutIndex = offset + routeBtn.StartIndex;
                                    offset++;
                                }
                            }
                        }
                        break;
                        #endregion
                }
            }
        }
    }
}
