/*
 * Builds a matrix-cell gain control from layout JSON, links devices and their shared models, and
 * applies parameter reports that devices send back. CreateUserMixerGain styles the control and
 * binds it to a placeholder MixerData. If the control's address parses, it records the address in
 * mListIp, calls registParam to bind the control to a cell of the per-address DSPParam in
 * DSPParamCommon.DicDSPParam, and calls initParams to add a message manager and UDP helper for
 * that address. loginDevices later walks mListIp, so only addresses recorded before it runs are
 * logged in. MsgManager_ProcParamSetted decodes device reports on the main thread and writes them
 * into the same shared DSPParam objects, with sending back to the device switched off during each
 * write.
 */
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.NLPModels;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Common;
using WelriRia.NetHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData {
        /// <summary>
        /// 创建用户自定义总增益调节
        /// </summary>
        /// <param name="jtokenElements"></param>
        /// <param name="j"></param>
        private static void CreateUserMixerGain(JToken jtokenElements, int j) {
            // Reads element j of the layout array back into an NUserMixerGain from its JSON text;
            // a null result skips building a control.
            NUserMixerGain nUserMixerGain = JsonConvert.DeserializeObject<NUserMixerGain>(jtokenElements[j].ToString());
            if (nUserMixerGain != null) {
                us_mixerGain userMixerGain = new us_mixerGain();
                //同步blockly程序
                nUserMixerGain.InIndex -= 1;
                nUserMixerGain.OutIndex -= 1;
                // SetData receives indices already shifted down by one, so the control's InIndex
                // and OutIndex are zero-based. For example, layout input 1 and output 3 become
                // input 0, output 2: matrix cell [2, 0], since the matrix is indexed [output, input].
                userMixerGain.SetData(nUserMixerGain);
                // The control is listed as soon as it exists, before styling and binding, so it is
                // in mNlpControlList even if no device address is attached to it later.
                mNlpControlList.Add(userMixerGain);
                // A BgColor value that contains "ImageBrush" selects the image background. If that
                // image string is empty, no background is set here. Any other non-empty BgColor is
                // read as a hex color, and an empty one falls back to Transparent.
                if (nUserMixerGain.BgColor.Contains("ImageBrush")) {
                    if (!String.IsNullOrEmpty(nUserMixerGain.BgImage.ImageDataStr)) {
                        userMixerGain.BgImageStr = nUserMixerGain.BgImage.ImageDataStr;
                    }
                } else {
                    if (!String.IsNullOrEmpty(nUserMixerGain.BgColor)) {
                        userMixerGain.MBackground = Color.FromHex(nUserMixerGain.BgColor);
                    } else {
                        userMixerGain.MBackground = Color.Transparent;
                    }
                }
                // The gain range and its limits are fixed at -72 to 12 whatever the layout says.
                // The twelve tick marks run from 12 down to -72 and match those ends.
                userMixerGain.MaxValue = 12;
                userMixerGain.MinValue = -72;
                userMixerGain.MaxValueLimit = 12;
                userMixerGain.MinValueLimit = -72;
                userMixerGain.MarkValues = "12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72";
                userMixerGain.TextColor = Color.FromHex(nUserMixerGain.FgColor);
                userMixerGain.WidthRequest = nUserMixerGain.MWidth;
                userMixerGain.HeightRequest = nUserMixerGain.MHeight;
                // The thumb size comes from the layout. A thumb image is only applied when one is
                // present and its data string is non-empty.
                userMixerGain.SetThumbSizeOfNlp(nUserMixerGain.ThumbBackGroudWidth, nUserMixerGain.ThumbBackGroudHeight);
                if (nUserMixerGain.ThumbBackGroudImage != null && !String.IsNullOrEmpty(nUserMixerGain.ThumbBackGroudImage.ImageDataStr)) {
                    userMixerGain.SliderGain.ThumbImgStr = nUserMixerGain.ThumbBackGroudImage.ImageDataStr;
                }
                // The placeholder gives the control a binding even when the address does not parse
                // or registParam returns null. In those cases the control stays on this unshared
                // MixerData.
                MixerData defaultData = new MixerData();
                userMixerGain.BindingContext = defaultData;
                userMixerGain.BindNlpData(defaultData);
                if (IPAddress.TryParse(userMixerGain.IPAddr, out IPAddress ip)) {
                    // List.Contains compares IPAddress values with Equals, so two controls on the
                    // same device add its address only once.
                    if (!mListIp.Contains(ip)) {
                        mListIp.Add(ip);
                    }
                    // Passes the zero-based indices, so registParam reads MixMatrix[OutIndex,
                    // InIndex] of the shared device model.
                    var param = registParam(nUserMixerGain.ControlType, EnumSystemCmdType.MATRIX, ip, userMixerGain.InIndex, userMixerGain.OutIndex);
                    // The result is null for loopback and broadcast addresses and for control
                    // types with no model. In that case the placeholder binding from above is
                    // kept.
                    if (param != null) {
                        userMixerGain.BindNlpData((MixerData)param);
                    }
                    // Runs after registParam, so the DSPParam for this address already exists when
                    // its message manager and UDP helper are created.
                    initParams(ip);
                }
            }
        }
        /// <summary>
        /// 注册参量
        /// </summary>
        /// <param name="elType">控件类型</param>
        /// <param name="dir">输入输出源</param>
        private static object registParam(Enum_ControlType elType, EnumSystemCmdType dir, IPAddress ip, int inIndex, int outIndex) {
            // Loopback and IPAddress.None return before any DSPParam is created, so these
            // addresses never get a shared model.
            if ((ip == null || ip.Equals(IPAddress.Parse("127.0.0.1"))) || ip.Equals(IPAddress.None)) {
                return null;
            }
            // One DSPParam is created per address on first use and shared by all controls that
            // address that device.
            if (!DSPParamCommon.DicDSPParam.ContainsKey(ip)) {
                DSPParamCommon.DicDSPParam.Add(ip, new DSPParam(ip));
            }
            DSPParam param = DSPParamCommon.DicDSPParam[ip];
            // The object returned depends on the control type and, for some types, on the
            // direction. Controls that get the same object share its state.
            switch (elType) {
                case Enum_ControlType.UserPresetButton:
                    return null;
                case Enum_ControlType.UserMixerButton:
                    // A mixer button gets the whole audio matrix model rather than one cell.
                    return param.MainMixerData;
                case Enum_ControlType.UserMixerGain:
                    if (param.MainMixerData != null && param.MainMixerData.MixMatrix != null) {
                        // Returns the shared cell object itself, so a control bound to it sees
                        // every change to that cell, including device reports written by
                        // MsgManager_ProcParamSetted.
                        return param.MainMixerData.MixMatrix[outIndex, inIndex];
                    }
                    // Returned when the device has no matrix yet. This object is not stored in the
                    // DSPParam, so a control bound to it stays unlinked from the device.
                    return new MixerData();
                case Enum_ControlType.UserLevel:
                case Enum_ControlType.UserChan:
                case Enum_ControlType.UserGain:
                case Enum_ControlType.UserTextBox:
                    // A channel object is created and stored on the first request for that
                    // channel, with its address and index set. Later requests for the same channel
                    // get the stored object, so all controls on one channel share it.
                    switch (dir) {
                        case EnumSystemCmdType.INPUT:
                            Input input = new Input();
                            if (!param.DicInput.ContainsKey(inIndex)) {
                                param.DicInput.Add(inIndex, input);
                                input.IPAddr = ip;
                                input.Index = inIndex;
                            } else {
                                input = param.DicInput[inIndex];
                            }
                            return input;
                        // Output channels are also looked up and stored under the value passed as
                        // inIndex; outIndex is not read in this branch.
                        case EnumSystemCmdType.OUTPUT:
                            Output output = new Output();
                            if (!param.DicOutput.ContainsKey(inIndex)) {
                                param.DicOutput.Add(inIndex, output);
                                output.IPAddr = ip;
                                output.Index = inIndex;
                            } else {
                                output = param.DicOutput[inIndex];
                            }
                            return output;
                        default:
                            return null;
                    }
                // Check buttons take the same channel lookup as level and gain controls. They can
                // also bind to system settings, the audio matrix or the video matrix.
                case Enum_ControlType.UserCheckButton:
                    switch (dir) {
                        case EnumSystemCmdType.INPUT:
                            Input input = new Input();
                            if (!param.DicInput.ContainsKey(inIndex)) {
                                param.DicInput.Add(inIndex, input);
                                input.IPAddr = ip;
                                input.Index = inIndex;
                            } else {
                                input = param.DicInput[inIndex];
                            }
                            return input;
                        case EnumSystemCmdType.OUTPUT:
                            Output output = new Output();
                            if (!param.DicOutput.ContainsKey(inIndex)) {
                                param.DicOutput.Add(inIndex, output);
                                output.IPAddr = ip;
                                output.Index = inIndex;
                            } else {
                                output = param.DicOutput[inIndex];
                            }
                            return output;
                        case EnumSystemCmdType.SYSTEM:
                            return param.SystemSettingData;
                        case EnumSystemCmdType.MATRIX:
                            return param.MainMixerData;
                        case EnumSystemCmdType.MATRIX_VIDEO:
                            return param.VideoMixerData;
                        default:
                            return null;
                    }
                // A device status control only binds to system settings; every other direction
                // gives null.
                case Enum_ControlType.UserDeviceStatus:
                    switch (dir) {
                        case EnumSystemCmdType.SYSTEM:
                            return param.SystemSettingData;
                        default:
                            return null;
                    }
            }
            // Reached by control types that no case names, such as any type added to the enum
            // without a case here.
            return null;
        }
        /// <summary>
        /// 初始化参量环境
        /// </summary>
        /// <param name="ipaddr"></param>
        private static void initParams(IPAddress ipaddr) {
            if (ipaddr.Equals(IPAddress.Parse("127.0.0.1")) || ipaddr.Equals(IPAddress.None)) {//登录设备
                return;
            }

            //初始化消息处理器
            if (!HelperCollection.DicMsgManager.ContainsKey(ipaddr)) {
                HelperCollection.DicMsgManager.Add(ipaddr, new MsgManager());
            }
            //初始化IP对应的UDP Single
            lock (UDPCollection.DicUDPHelper) {
                if (!UDPCollection.DicUDPHelper.ContainsKey(ipaddr)) {
                    UDPCollection.DicUDPHelper.Add(ipaddr, new UDPSingle(ipaddr));
                }
            }
        }
        /// <summary>
        /// 登录所有设备
        /// </summary>
        private static void loginDevices() {
            // The manager dictionary stays locked for the whole loop, so managers are looked up or
            // created without other code that locks it touching it in between.
            lock (HelperCollection.DicMsgManager) {
                foreach (IPAddress ip in mListIp) {
                    //登录设备
                    if (ip.Equals(IPAddress.Parse("127.0.0.1")) || ip.Equals(IPAddress.None)) {//本地登录不发任何登录信息
                        continue;
                    }
                    MsgManager msgManager;
                    // Creates a manager here for any address that initParams has not yet seen, so
                    // every listed device can be logged in.
                    if (HelperCollection.DicMsgManager.ContainsKey(ip)) {
                        msgManager = HelperCollection.DicMsgManager[ip];
                    } else {
                        msgManager = new MsgManager();
                        HelperCollection.DicMsgManager.Add(ip, msgManager);
                    }
                    //注册协议处理事件
                    msgManager.DevLoginRes -= MsgManager_DevLoginRes;
                    msgManager.AllInfoGetted -= MsgManager_AllInfoGetted;
                    msgManager.GroupSetRes -= MsgManager_GroupSetRes;
                    msgManager.NotifyGetSence -= MsgManager_NotifyGetSence;
                    msgManager.LevelReported -= MsgManager_LevelReported;
                    msgManager.ProcParamSetted -= MsgManager_ProcParamSetted;
                    msgManager.VideoMixerGetted -= MsgManager_VideoMixerGetted;
                    msgManager.HostMicInfoGetted -= MsgManager_HostMicInfoGetted;

                    msgManager.DevLoginRes += MsgManager_DevLoginRes;
                    msgManager.AllInfoGetted += MsgManager_AllInfoGetted;
                    msgManager.GroupSetRes += MsgManager_GroupSetRes;
                    msgManager.NotifyGetSence += MsgManager_NotifyGetSence;
                    msgManager.LevelReported += MsgManager_LevelReported;
                    msgManager.ProcParamSetted += MsgManager_ProcParamSetted;
                    msgManager.VideoMixerGetted += MsgManager_VideoMixerGetted;
                    msgManager.HostMicInfoGetted += MsgManager_HostMicInfoGetted;

                    // Only a manager whose thread has ended is started and sent a login. Calling
                    // again while it is running refreshes the handlers but does not log in a
                    // second time.
                    if (msgManager._threadEnd) {
                        msgManager.Start();
                        CmdManager.LoginDev(ip);
                    }
                }
            }
        }

        /// <summary>
        /// 同步处理参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void MsgManager_ProcParamSetted(object sender, NetEventArgs e) {
            try {
                // Reports are applied on the main thread because the models they change are bound
                // to UI controls. The catch below only covers posting this work, not the work
                // itself.
                Application.Current.Dispatcher.BeginInvokeOnMainThread(() => {
                    // Reports from an address with no DSPParam are dropped. A device only gets a
                    // model once some control has registered against it.
                    if (DSPParamCommon.DicDSPParam.ContainsKey(e.IP)) {//找到对应ip设备数据信息
                        byte[] data = (byte[])e.obj;
                        // Each packet starts with a 2-byte block index and a 2-byte function code.
                        // Each block checks a further minimum length before it reads its payload.
                        if (data != null && data.Length >= 4) {
                            int index = DataConvert.BytesToInt(data, 0, 2);
                            int funcser = DataConvert.BytesToInt(data, 2, 2);
                            if (index == DSPParamCommon.DSPIndex_Input && data.Length >= 8) {
                                // Channel reports put the channel number at bytes 4-5 and a signed
                                // 16-bit value at bytes 6-7. BitConverter reads that value in the
                                // platform's byte order.
                                int iIndex = DataConvert.BytesToInt(data, 4, 2);
                                short sv = BitConverter.ToInt16(data, 6);
                                // Only channels that a control registered through registParam are
                                // in DicInput, so reports for other channels are ignored.
                                if (DSPParamCommon.DicDSPParam[e.IP].DicInput.ContainsKey(iIndex)) {//设备中有该输入通道数据信息
                                    switch (funcser) {
                                        case (int)InputPara.Ch_gain:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                // With CanSendToDevice off, the property change
                                                // caused by this write is not sent back to the
                                                // device as a new command. It is switched back on
                                                // inside the same lock.
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                // Input_TValueChanged is detached while the gain is
                                                // written and attached again straight after. Values
                                                // come in hundredths, so sv = -350 sets a gain of
                                                // -3.5.
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].TValueChanged -= DSPParamCommon.DicDSPParam[e.IP].Input_TValueChanged;//注销主体更新
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Gain = sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].TValueChanged += DSPParamCommon.DicDSPParam[e.IP].Input_TValueChanged;//重注册主体更新
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_mute:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Mute = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_phant:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Phant = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_POL:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Phase = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_Name:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                // The name runs from byte 6 to the end as UTF-8 and
                                                // is cut at the first NUL. For example, the bytes
                                                // "Mic1" followed by zeros give "Mic1".
                                                string str = Encoding.UTF8.GetString(data, 6, data.Length - 6);
                                                //删掉后面的\0
                                                int idx = str.IndexOf('\0');
                                                if (idx >= 0) {
                                                    str = str.Remove(idx);
                                                }
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Name = str;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_Step:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                // A step report adds to the current gain instead of
                                                // replacing it: a gain of 2.0 with sv = 50 becomes
                                                // 2.5. The link handlers for this input, kind 0, are
                                                // detached during the change and attached again
                                                // after it.
                                                DSPParamCommon.DicDSPParam[e.IP].UnregistPropertyChanged(iIndex, 0);//注销连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].Gain += sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].RegistPropertyChanged(iIndex, 0);//注册连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)InputPara.Ch_Link:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].UnregistPropertyChanged(iIndex, 0);//注销连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].DicInput[iIndex].IsLink = sv == 1;
                                                // Channels pair up two by two: an even channel links
                                                // with the next one and an odd channel with the one
                                                // before, so 4 and 5 pair both ways. The partner is
                                                // only updated if it is registered.
                                                int liIndex = 0;
                                                if (iIndex % 2 == 0) {
                                                    liIndex = iIndex + 1;
                                                } else {
                                                    liIndex = iIndex - 1;
                                                }
                                                if (DSPParamCommon.DicDSPParam[e.IP].DicInput.ContainsKey(liIndex)) {
                                                    DSPParamCommon.DicDSPParam[e.IP].DicInput[liIndex].IsLink = sv == 1;
                                                }
                                                DSPParamCommon.DicDSPParam[e.IP].RegistPropertyChanged(iIndex, 0);//注册连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            } else if (index == DSPParamCommon.DSPIndex_Output && data.Length >= 8) {
                                // Output reports use the same layout as input reports: channel at
                                // bytes 4-5 and value at bytes 6-7.
                                int oIndex = DataConvert.BytesToInt(data, 4, 2);
                                short sv = BitConverter.ToInt16(data, 6);
                                if (DSPParamCommon.DicDSPParam[e.IP].DicOutput.ContainsKey(oIndex)) {//设备中有该输出通道数据信息
                                    switch (funcser) {
                                        case (int)OutputPara.Ch_gain:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                // An output gain write detaches no handler, unlike
                                                // the input gain case above; only CanSendToDevice is
                                                // switched off.
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].Gain = sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)OutputPara.Ch_mute:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].Mute = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)OutputPara.Ch_pol:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].Phase = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)OutputPara.Ch_name:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                string str = Encoding.UTF8.GetString(data, 6, data.Length - 6);
                                                //删掉后面的\0
                                                int idx = str.IndexOf('\0');
                                                if (idx >= 0) {
                                                    str = str.Remove(idx);
                                                }
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].Name = str;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)OutputPara.Ch_Step:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                // Kind 1 selects the output link handlers, where the
                                                // input cases pass 0.
                                                DSPParamCommon.DicDSPParam[e.IP].UnregistPropertyChanged(oIndex, 1);//注销连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].Gain += sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].RegistPropertyChanged(oIndex, 1);//注册连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case (int)OutputPara.Ch_Link:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].UnregistPropertyChanged(oIndex, 1);//注销连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].DicOutput[oIndex].IsLink = sv == 1;
                                                int liIndex = 0;
                                                if (oIndex % 2 == 0) {
                                                    liIndex = oIndex + 1;
                                                } else {
                                                    liIndex = oIndex - 1;
                                                }
                                                if (DSPParamCommon.DicDSPParam[e.IP].DicOutput.ContainsKey(liIndex)) {
                                                    DSPParamCommon.DicDSPParam[e.IP].DicOutput[liIndex].IsLink = sv == 1;
                                                }
                                                DSPParamCommon.DicDSPParam[e.IP].RegistPropertyChanged(oIndex, 1);//注册连接更新方法
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            } else if (index == DSPParamCommon.DSPIndex_Matrix && data.Length >= 8) {
                                // Matrix reports carry one-byte output and input indices at
                                // offsets 4 and 5 instead of a single 2-byte channel, as
                                // MixerData sends them.
                                int outIndex = DataConvert.BytesToInt(data, 4, 1);
                                int inIndex = DataConvert.BytesToInt(data, 5, 1);
                                short sv = BitConverter.ToInt16(data, 6);
                                // Both indices are checked against the matrix size, dimension 0
                                // for outputs and 1 for inputs, so an out-of-range report is
                                // dropped instead of throwing.
                                if (DSPParamCommon.DicDSPParam[e.IP].MainMixerData != null
                                    && DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix != null
                                    && outIndex >= 0 && outIndex < DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix.GetLength(0)
                                    && inIndex >= 0 && inIndex < DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix.GetLength(1)) {
                                    // Function code 1 sets the cell's on state (sv == 1), 2 sets
                                    // its gain to sv / 100, and 4 adds sv / 100 to its gain. For
                                    // example, a gain of -6 and code 4 with sv = 300 gives -3.
                                    // Other codes are ignored.
                                    switch (funcser) {
                                        case 1:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix[outIndex, inIndex].IsOn = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case 2:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix[outIndex, inIndex].Gain = sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case 4:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].MainMixerData.MixMatrix[outIndex, inIndex].Gain += sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            } else if (index == DSPParamCommon.DSPIndex_VideoMatrix && data.Length >= 8) {
                                // The video matrix uses the same byte layout, bounds checks and
                                // function codes as the audio matrix, but writes to
                                // VideoMixerData.
                                int outIndex = DataConvert.BytesToInt(data, 4, 1);
                                int inIndex = DataConvert.BytesToInt(data, 5, 1);
                                short sv = BitConverter.ToInt16(data, 6);
                                if (DSPParamCommon.DicDSPParam[e.IP].VideoMixerData != null
                                    && DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix != null
                                    && outIndex >= 0 && outIndex < DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix.GetLength(0)
                                    && inIndex >= 0 && inIndex < DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix.GetLength(1)) {
                                    switch (funcser) {
                                        case 1:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix[outIndex, inIndex].IsOn = sv == 1;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case 2:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix[outIndex, inIndex].Gain = sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        case 4:
                                            lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                                DSPParamCommon.DicDSPParam[e.IP].VideoMixerData.MixMatrix[outIndex, inIndex].Gain += sv / 100f;
                                                DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            } else if (index == DSPParamCommon.DSPIndex_System && data.Length >= 6) {
                                // System reports carry no channel, so the 16-bit value sits at
                                // bytes 4-5 and only 6 bytes are needed. Only the Mute code is
                                // handled; a value of 1 sets it.
                                int sv = BitConverter.ToInt16(data, 4);
                                switch (funcser) {
                                    case (int)SystemSettingPara.Mute:
                                        lock (DSPParamCommon.DicDSPParam[e.IP]) {//加锁同步操作
                                            DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = false;//不允许同步信息到设备
                                            DSPParamCommon.DicDSPParam[e.IP].SystemSettingData.Mute = sv == 1;
                                            DSPParamCommon.DicDSPParam[e.IP].CanSendToDevice = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }

                            }
                        }
                    }
                }
                );
            } catch (Exception) {
            }
        }
    }
}
