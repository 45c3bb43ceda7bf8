/*
 * Keeps the route-page controls and the device model in step for a DSP client, and reacts to
 * preset, connection and redundancy messages from the units. The three Bind routines pick controls
 * out of mAllControlList by module ID and index role, sort them, and tie the on-screen ones to the
 * StartIndex..EndIndex window of the route page. They also rewrite each control's InIndex or
 * OutIndex to the absolute channel it now shows. The event handlers update mPresetList buttons and
 * DicDSPModuleParam entries, start the connection timers, and on a master/slave changeover move
 * parameter and meter keys from the standby address to the active one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Common.Utilities;
using WelriRia.Clients.InfiniteModels.WebProtocol;
using WelriRia.Clients.InfiniteModels.WebProtocol.Command;
using WelriRia.Clients.InfiniteModels.Views;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using WelriRia.Clients.InfiniteModels.WebProtocol.Command.Engines;
using System.IO;
using WelriRia.Clients.Core.InfiniteProtocol;
using System.Timers;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Mixer Mute绑定数据
        /// </summary>
        private static void BindMixerMuteButtonData(IFRoutePageButton routeBtn, MainMixer mainMixer)
        {
            //读取当前DSP的所有Mixer的按钮
            List<us_checkButton> listAllMixerCnBtn = new List<us_checkButton>();
            // Only edit-corner toggle buttons of a mixer with this route button's module ID are
            // gathered, and only those with at least one negative index, which are per-channel
            // mute buttons rather than crosspoints.
            foreach (ContentView uv in mAllControlList.Where(c => c is us_checkButton))
            {
                us_checkButton us = uv as us_checkButton;
                if (us.RelateBtnType != RelateBtnType.EditCornerToggleButton) continue;

                if (us.DSPModuleType == Enum_DSPModuleType.Mixer && us.ModuelID == routeBtn.ModuelID)
                {
                    if (us.InIndex < 0 || us.OutIndex < 0)
                    {
                        listAllMixerCnBtn.Add(us);
                    }
                }
            }
            if (listAllMixerCnBtn.Count < 0)
            {
                return;
            }
            // Input types other than INPUT and OUTPUT leave every collected control unchanged.
            switch (routeBtn.InputType)
            {
                case Enum_RoutePageInputType.INPUT:
                    //根据bigmix中对应输入编号来绑定控件
                    List<us_checkButton> inputMuteBtns = listAllMixerCnBtn.Where(c => c.InIndex >= 0).ToList().OrderBy(c => c.InIndex).ToList();
                    // After sorting by InIndex, the i-th button on screen stands for channel
                    // StartIndex + i, so screen order decides which mute each button drives.
                    int i = 0;
                    foreach (us_checkButton muteBtn in inputMuteBtns)
                    {
                        // The window holds EndIndex - StartIndex + 1 channels. With StartIndex 8,
                        // EndIndex 15 and ten buttons, buttons 0..7 bind to InputMute[8..15] and
                        // the last two are hidden.
                        if (i <= routeBtn.EndIndex - routeBtn.StartIndex)
                        {
                            //与inputMute绑定
                            Binding b = new Binding();
                            b.Source = mainMixer.InputMute[i + routeBtn.StartIndex];
                            b.Mode = BindingMode.TwoWay;
                            b.Path = "Value";
                            // The two-way binding makes a tap write InputMute[n].Value and a model
                            // change redraw the toggle.
                            muteBtn.SetBinding(us_checkButton.IsToggledProperty, b);
                            muteBtn.IsVisible = true;
                        }
                        else
                        {
                            muteBtn.IsVisible = false;
                        }
                        // Hidden buttons are renumbered as well, to 16 and 17 in the example
                        // above. Each call rewrites the index with a rising sequence, so the next
                        // call sorts the buttons into the same order.
                        muteBtn.InIndex = i + routeBtn.StartIndex;
                        i++;
                    }
                    break;
                case Enum_RoutePageInputType.OUTPUT:
                    // Mirrors the input case on output mutes, with OutIndex taking the place of
                    // InIndex.
                    List<us_checkButton> outputMuteBtns = listAllMixerCnBtn.Where(c => c.OutIndex >= 0).ToList().OrderBy(c => c.OutIndex).ToList();
                    int j = 0;
                    foreach (us_checkButton muteBtn in outputMuteBtns)
                    {
                        if (j <= routeBtn.EndIndex - routeBtn.StartIndex)
                        {
                            //与outputMute绑定
                            Binding b = new Binding();
                            b.Source = mainMixer.OutputMute[j + routeBtn.StartIndex];
                            b.Mode = BindingMode.TwoWay;
                            b.Path = "Value";
                            muteBtn.SetBinding(us_checkButton.IsToggledProperty, b);
                            muteBtn.IsVisible = true;
                        }
                        else
                        {
                            muteBtn.IsVisible = false;
                        }
                        // Written after binding, so OutIndex holds the absolute output channel
                        // this button now shows.
                        muteBtn.OutIndex = (j + routeBtn.StartIndex);
                        j++;
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Numbers the channel captions to match the buttons bound by the mute and router routines.
        /// Unlike the mute routine, it does not check the module type: any LabelExt label with a
        /// negative index on this module ID is taken.
        /// </summary>
        private static void BindMixerLabelData(IFRoutePageButton routeBtn)
        {
            //读取当前DSP的所有Mixer的按钮
            List<us_label> listAllMixerLabel = new List<us_label>();
            foreach (ContentView uv in mAllControlList.Where(c => c is us_label))
            {
                us_label us = uv as us_label;
                if (us.RelateBtnType != RelateBtnType.LabelExt) continue;
                if (us.ModuelID == routeBtn.ModuelID)
                {
                    if (us.InIndex < 0 || us.OutIndex < 0)
                    {
                        listAllMixerLabel.Add(us);
                    }
                }
            }
            if (listAllMixerLabel.Count < 0)
            {
                return;
            }
            switch (routeBtn.InputType)
            {
                case Enum_RoutePageInputType.INPUT:
                    //根据bigmix中对应输入编号来绑定控件
                    List<us_label> inputLabels = listAllMixerLabel.Where(c => c.InIndex >= 0).ToList().OrderBy(c => c.InIndex).ToList();
                    int i = 0;
                    foreach (us_label label in inputLabels)
                    {
                        // The index is set before the text so the caption is 1-based. With
                        // StartIndex 8, the first label reads "In9".
                        label.InIndex = i + routeBtn.StartIndex;
                        if (i <= routeBtn.EndIndex - routeBtn.StartIndex)
                        {
                            label.Text = "In" + (label.InIndex + 1).ToString();
                            label.IsVisible = true;
                        }
                        else
                        {
                            // Labels beyond the window keep their old text and are only hidden.
                            label.IsVisible = false;
                        }
                        i++;
                    }
                    break;
                case Enum_RoutePageInputType.OUTPUT:
                    List<us_label> outputLabels = listAllMixerLabel.Where(c => c.OutIndex >= 0).ToList().OrderBy(c => c.OutIndex).ToList();
                    int j = 0;
                    foreach (us_label label in outputLabels)
                    {
                        // Same 1-based numbering for output captions, so StartIndex 0 gives
                        // "Out1".
                        label.OutIndex = (j + routeBtn.StartIndex);
                        if (j <= routeBtn.EndIndex - routeBtn.StartIndex)
                        {
                            label.Text = "Out" + (label.OutIndex + 1).ToString();
                            label.IsVisible = true;
                        }
                        else
                        {
                            label.IsVisible = false;
                        }
                        j++;
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Router 绑定数据
        /// </summary>
        private static void BindRouterButtonData(IFRoutePageButton routeBtn, Router router)
        {
            //读取当前Mixer所有按钮
            List<us_checkButton> listAllRouterCnBtn = new List<us_checkButton>();
            foreach (ContentView uv in mAllControlList.Where(c => c is us_checkButton))
            {
                us_checkButton us = uv as us_checkButton;
                if (us.RelateBtnType != RelateBtnType.EditCornerToggleButton) continue;

                // Crosspoint buttons are the router toggles whose input and output indexes are
                // both non-negative.
                if (us.DSPModuleType == Enum_DSPModuleType.Router && us.InIndex >= 0 && us.OutIndex >= 0 && us.ModuelID == routeBtn.ModuelID)
                {
                    listAllRouterCnBtn.Add(us);
                }
            }

            // This return also keeps Min and Max below from throwing InvalidOperationException on
            // an empty list.
            if (listAllRouterCnBtn.Count <= 0) return;//如果当前页面无按钮，则直接退出

            //绑定当前页面在可视范围内的按钮
            switch (routeBtn.InputType)
            {
                case Enum_RoutePageInputType.INPUT:
                    //1.分组
                    int minOut = listAllRouterCnBtn.Min(c => c.OutIndex);//拿到分组的最小编号
                    int maxOut = listAllRouterCnBtn.Max(c => c.OutIndex);//拿到分组的最大编号
                    // Each output column is handled as one group. Index values between min and max
                    // that no button carries give an empty group and are skipped.
                    for (int i = minOut; i <= maxOut; i++)                //从最小到最大编号进行一一比对高
                    {
                        List<us_checkButton> listout = listAllRouterCnBtn.Where(c => c.OutIndex == i).ToList().OrderBy(c => c.InIndex).ToList();
                        //根据bigmix中对应输出编号来绑定控件
                        int j = 0;
                        foreach (us_checkButton path in listout)
                        {
                            // Within a column, buttons sorted by input go down the page rows. The
                            // j-th one binds to the matrix cell for input StartIndex + j, and the
                            // output stays fixed.
                            if (j <= routeBtn.EndIndex - routeBtn.StartIndex)
                            {
                                Binding binding = new Binding();
                                // MixMatrix is indexed [input, output]. With StartIndex 4 and
                                // OutIndex 2, the first button in column 2 binds to MixMatrix[4,
                                // 2].
                                binding.Source = router.MixMatrix[j + routeBtn.StartIndex, path.OutIndex];
                                binding.Mode = BindingMode.TwoWay;
                                binding.Path = "Value";
                                path.SetBinding(us_checkButton.IsToggledProperty, binding);
                                path.IsVisible = true;
                            }
                            else
                            {
                                path.IsVisible = false;
                            }
                            // Rewriting InIndex does not disturb the grouping, which filters on
                            // OutIndex.
                            path.InIndex = j + routeBtn.StartIndex;
                            j++;
                        }
                    }
                    break;
                case Enum_RoutePageInputType.OUTPUT:
                    //1.小分组
                    int minIn = listAllRouterCnBtn.Min(c => c.InIndex);//拿到分组的最小编号
                    int maxIn = listAllRouterCnBtn.Max(c => c.InIndex);//拿到分组的最大编号
                    // For an output page the roles swap. Each input row is a group, and the page
                    // moves along the outputs.
                    for (int i = minIn; i <= maxIn; i++)                             //从最小到最大编号进行一一比对高
                    {
                        List<us_checkButton> listin = listAllRouterCnBtn.Where(c => c.InIndex == i).ToList().OrderBy(c => c.OutIndex).ToList();
                        //根据bigmix中对应输入编号来绑定控件
                        int j = 0;
                        foreach (us_checkButton path in listin)
                        {
                            if (j <= routeBtn.EndIndex - routeBtn.StartIndex)
                            {
                                Binding binding = new Binding();
                                // Here the input comes from the button and the output from the
                                // window, so the first button in row 3 with StartIndex 4 binds to
                                // MixMatrix[3, 4].
                                binding.Source = router.MixMatrix[path.InIndex, j + routeBtn.StartIndex];
                                binding.Mode = BindingMode.TwoWay;
                                binding.Path = "Value";
                                path.SetBinding(us_checkButton.IsToggledProperty, binding);
                                path.IsVisible = true;
                            }
                            else
                            {
                                path.IsVisible = false;
                            }
                            // Only OutIndex changes in this branch, so the row grouping by InIndex
                            // stays valid for the remaining groups.
                            path.OutIndex = j + routeBtn.StartIndex;
                            j++;
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 呼出preset
        /// </summary>
        private static void MsgManager_PresetCallEvent(object sender, NetEventArgs e)
        {
            // The as-cast gives null for any other payload, and then the event is ignored.
            DSPPreset presetItem = (e.obj as DSPPreset);
            if (presetItem != null)
            {
                // Button colours and bound parameters are changed on the UI thread, because the
                // event comes from the network side.
                Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    // Preset buttons are grouped by the sending unit's address string, so only
                    // that unit's buttons change.
                    if (mPresetList.ContainsKey(e.IP.ToString()))
                    {
                        List<us_button> buttons = mPresetList[e.IP.ToString()];
                        if (buttons.Count > 0)
                        {
                            buttons.ForEach(c =>
                            {
                                // Only call-type buttons whose name matches the recalled preset
                                // turn green. Every other button of that unit, including
                                // store-type buttons with the same name, goes back to the default
                                // background.
                                if (c.PresetName == presetItem.Name && c.ActionType == Enum_PresetActionType.CALL)
                                {
                                    c.SetBackground(Color.FromRgba(0, 255, 0, 255));
                                }
                                else
                                {
                                    c.SetDefaultBackground();
                                }
                            });
                        }
                    }
                    if (presetItem.Params != null && presetItem.Params.Count() > 0)
                    {
                        presetItem.Params.ForEach(c =>
                        {
                            // The Where query is deferred and runs again for each parameter. It
                            // picks every module parameter whose DevIP equals the sender, and
                            // after a changeover that DevIP has been moved to the active unit by
                            // the redundancy handler.
                            var recivers = DicDSPModuleParam.Values.Where(d => d.DevIP.Equals(e.IP));
                            if (recivers != null)
                            {
                                foreach (var item in recivers)
                                {
                                    item.SetParam(c);
                                }
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// 读取websocket连接状态
        /// </summary>
        private static void WebSocketHelper_WebSocketConnected(object sender, NetEventArgs e)
        {
            // Heartbeat and dequeue timers are started on every connect event. Start on a timer
            // that is already running leaves it running.
            mHeartBeatTimer.Start();
            mDequeTimer.Start();
        }

        /// <summary>
        /// 读取主机工作状态
        /// </summary>
        private static async void MsgManager_RedundantStatusGetted(object sender, NetEventArgs e)
        {
            // Payloads other than RedundantStatusEx, or messages from units outside all groups, do
            // nothing.
            RedundantStatusEx statusex = (e.obj as RedundantStatusEx);
            if (statusex != null)
            {
                // A report from either member of a redundancy pair finds the same group.
                var targetgroup = groups.FirstOrDefault(c =>
                {
                    return c.MasterIp == e.IP.ToString() || c.SlaveIp == e.IP.ToString();
                });
                if (targetgroup != null)
                {
                    // The master flag is tested first, so when both flags are 1 the master wins.
                    // When neither is 1, nothing changes.
                    if (statusex.MasterActive == 1)
                    {

                        // If the group's active address is already its master, the unit has not
                        // changed and only the standby address is refreshed.
                        if (targetgroup.ActiveIp == targetgroup.MasterIp)
                        {
                            //如果当前设备一致，则不进行动作，只为正备机切换时才触发变更机制
                            //修改状态
                            targetgroup.StandbyIp = statusex.SlaveIP;
                        }
                        else
                        {
                            // A real changeover: the active and standby addresses come from the
                            // status report, not from the group's stored IPs.
                            targetgroup.ActiveIp = statusex.MasterIP;
                            targetgroup.StandbyIp = statusex.SlaveIP; ;//待机设备

                            //Step 1:讲参数列表中SlaveIp的数据修改为MasterIp

                            if (!string.IsNullOrEmpty(targetgroup.StandbyIp))
                            {
                                // On changeover, every parameter key of the standby IP is
                                // rewritten to the active IP, so lookups by the active unit's
                                // address find the same DSPModuleParam objects. A key already
                                // held for the active IP keeps its entry.
                                DicDSPModuleParam = rekey(DicDSPModuleParam, targetgroup.StandbyIp, targetgroup.ActiveIp, '_');
                                // This runs after the rekey. The entries still carry the standby
                                // DevIP, so this filter finds them and points them at the active
                                // unit, where preset-call handling will match them.
                                foreach (DSPModuleParam item in CommonData.DicDSPModuleParam.Values.Where(c => c.DevIP.ToString().Equals(targetgroup.StandbyIp)))
                                {
                                    item.DevIP = IPAddress.Parse(targetgroup.ActiveIp);
                                }
                                // Meter controls go through the same rekey, but their keys pass
                                // '|' as the separator instead of '_'.
                                mListMeterControl = rekey(mListMeterControl, targetgroup.StandbyIp, targetgroup.ActiveIp, '|');
                            }
                            // Meter subscription and preset pull go to the new active unit even
                            // when the standby address is empty. IPAddress.Parse throws
                            // FormatException if ActiveIp is not a valid address.
                            subMeter(IPAddress.Parse(targetgroup.ActiveIp));
                            PullPreset(IPAddress.Parse(targetgroup.ActiveIp));
                        }
                    }
                    else if (statusex.SlaveActive == 1)
                    {
                        // Unlike the master branch, this test compares the active address with the
                        // slave IP from the report, not with the group's stored SlaveIp.
                        if (targetgroup.ActiveIp == statusex.SlaveIP)
                        {
                            //如果当前设备一致，则不进行动作，只为正备机切换时才触发变更机制
                            //修改状态
                            targetgroup.StandbyIp = statusex.MasterIP;
                        }
                        else
                        {
                            // Slave takeover: the reported slave becomes active, the reported
                            // master becomes standby, and the same rekey steps as the master
                            // branch follow.
                            targetgroup.ActiveIp = statusex.SlaveIP;
                            targetgroup.StandbyIp = statusex.MasterIP;
                            if (!string.IsNullOrEmpty(targetgroup.StandbyIp))
                            {
                                // The rekey must come before the DevIP loop that follows, because
                                // that loop finds entries by the standby address they still hold.
                                DicDSPModuleParam = rekey(DicDSPModuleParam, targetgroup.StandbyIp, targetgroup.ActiveIp, '_');
                                foreach (DSPModuleParam item in CommonData.DicDSPModuleParam.Values.Where(c => c.DevIP.ToString().Equals(targetgroup.StandbyIp)))
                                {
                                    item.DevIP = IPAddress.Parse(targetgroup.ActiveIp);
                                }
                                mListMeterControl = rekey(mListMeterControl, targetgroup.StandbyIp, targetgroup.ActiveIp, '|');
                            }
                            subMeter(IPAddress.Parse(targetgroup.ActiveIp));
                            // Presets are pulled from the unit that is now active, so preset
                            // buttons can be matched to its address.
                            PullPreset(IPAddress.Parse(targetgroup.ActiveIp));
                        }
                    }
                }
            }
        }
    }
}
