/*
 * Takes device reports raised by the message and device managers and writes them into shared
 * stores looked up by the device address in e.IP. These stores are
 * ParamManagerCollection.DicParamManager, DSPParamCommon.DicDSPParam, the user-device status list
 * and the microphone list. A full status report creates the address's ParamManager if it is
 * missing and marks the device online. It then hands off to setDataV1 or setDataV2, which both
 * finish through analysisTop (mix matrix, then channel groups), and then turns on level
 * notifications. While report values are written into a DSPParam, CanSendToDevice is held false
 * and is set back to true afterwards. A scene notification and a login response both ask the
 * device for a fresh full report, so those replies come back through the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Common;
using WelriRia.Clients.Core.NLPModels;
using WelriRia.Clients.Core.Models.Base;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Rebuilds one level frame that arrives in chunks: e.tag holds the chunk count, e.tag2
        /// this chunk's index and e.obj its bytes. Each chunk goes into the address's
        /// TotalLevelData buffer at index × 1008. When the chunk with the last index arrives, the
        /// buffer is trimmed and passed to setMeters. Addresses with no ParamManager are skipped,
        /// and any exception drops the chunk silently.
        /// </summary>
        private static void MsgManager_LevelReported(object sender, NetEventArgs e)
        {
            try
            {
                if (ParamManagerCollection.DicParamManager.ContainsKey(key: e.IP))
                {
                    // Every chunk except the last is taken to be exactly this many bytes, because
                    // the destination offset is computed from it.
                    var SINGLE_MAX_DATA = 1008;
                    int totalCount = int.Parse(e.tag.ToString());
                    int currentIndex = int.Parse(e.tag2.ToString());
                    byte[] levelData = (byte[])e.obj;
                    int destIndex = currentIndex * SINGLE_MAX_DATA;
                    // ConstrainedCopy throws rather than copying partly when TotalLevelData is too
                    // short, and the catch below then discards the chunk.
                    Array.ConstrainedCopy(levelData, 0, ParamManagerCollection.DicParamManager[e.IP].TotalLevelData, destIndex, levelData.Length);

                    // Meters are set only when the last index arrives, using whatever earlier
                    // chunks the buffer holds by then; chunks may arrive in any order as long as
                    // the last one comes last.
                    if (currentIndex == totalCount - 1)
                    {
                        // Length is the full chunks plus the last one, e.g. 3 chunks with a
                        // 400-byte tail give 2 × 1008 + 400 = 2416 bytes; setMeters needs this
                        // exact length to find the outputs from the end.
                        var levelDatas = new byte[(currentIndex * SINGLE_MAX_DATA) + levelData.Length];
                        Array.ConstrainedCopy(ParamManagerCollection.DicParamManager[e.IP].TotalLevelData, 0, levelDatas, 0, levelDatas.Length);

                        setMeters(levelDatas, e.IP,
                            ParamManagerCollection.DicParamManager[e.IP].InNum,
                            ParamManagerCollection.DicParamManager[e.IP].OutNum);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads input levels as 2-byte values from the start of the frame and output levels from
        /// its last outputNum × 2 bytes, dividing each by 100. Channels that have no entry in
        /// DicInput or DicOutput are skipped, and an address with no DSPParam changes nothing.
        /// </summary>
        private static void setMeters(byte[] levelData, IPAddress devIp, int inputNum, int outputNum)
        {
            //处理各通道表头
            if (DSPParamCommon.DicDSPParam.ContainsKey(key: devIp))
            {
                for (int i = 0; i < inputNum; i++)
                {
                    // The Int16 cast makes raw values above 32767 negative, so a raw -1234 becomes
                    // a level of -12.34.
                    float level = (Int16)(DataConvert.BytesToInt(levelData, i * 2, 2));
                    //设定某通道表头
                    if (DSPParamCommon.DicDSPParam[key: devIp].DicInput.ContainsKey(key: i))
                    {
                        DSPParamCommon.DicDSPParam[key: devIp].DicInput[key: i].Level = level / 100f;
                    }
                }

                // Outputs are counted back from the end, so any bytes between the input block and
                // the output block are ignored; with 2416 bytes and 8 outputs the offset is 2400.
                int offset = levelData.Length - outputNum * 2;

                for (int i = 0; i < outputNum; i++)
                {
                    float level = (Int16)(DataConvert.BytesToInt(levelData, offset + i * 2, 2));
                    //设定某通道表头
                    if (DSPParamCommon.DicDSPParam[key: devIp].DicOutput.ContainsKey(key: i))
                    {
                        DSPParamCommon.DicDSPParam[key: devIp].DicOutput[key: i].Level = level / 100f;
                    }
                }
            }
        }

        /// <summary>
        /// e.obj carries the active scene index as text. Each preset combobox that has a matching
        /// CurrentPresets entry (same Guid) gets that index and the name of the list item with that
        /// Id. GetAllInfoV2 is called afterwards even when e.obj is null or the device is unknown.
        /// </summary>
        private static void MsgManager_NotifyGetSence(object sender, NetEventArgs e)
        {
            if (e.obj != null)
            {
                var presetIndex = int.Parse(e.obj.ToString());

                if (DSPParamCommon.DicDSPParam.ContainsKey(key: e.IP))
                {
                    //根据返回情景Index找到含有该情景的情景枚举项
                    if (DSPParamCommon.DicDSPParam[key: e.IP].PresetDatas != null)
                    {
                        foreach (var presetData in DSPParamCommon.DicDSPParam[key: e.IP].PresetDatas)
                        {

                            var curData = DSPParamCommon.DicDSPParam[key: e.IP].CurrentPresets.FirstOrDefault(a => a.Guid.Equals(presetData.Guid));

                            // A preset combobox with no current-preset entry of the same Guid is
                            // left alone.
                            if (curData == null) continue;

                            curData.Index = presetIndex;

                            var itemData = presetData.MyList.FirstOrDefault(c => c.Id == presetIndex);
                            if (itemData != null)
                            {
                                curData.CurrentPresetText = itemData.Name;
                            }
                            else
                            {
                                // An index that no list item has clears the shown text instead of
                                // keeping the old name.
                                curData.CurrentPresetText = string.Empty;
                            }


                        }
                    };
                }
            }

            // The full report that answers this request is handled by MsgManager_AllInfoGetted,
            // which refreshes names and current scenes again.
            CmdManager.GetAllInfoV2(ip: e.IP);
        }

        /// <summary>
        /// Handles a group-set reply. Only the normal, 32D and AI device types decode groups; the
        /// other listed types leave them as they are. For every known device, the group-data
        /// notification is raised afterwards.
        /// </summary>
        private static void MsgManager_GroupSetRes(object sender, NetEventArgs e)
        {
            if (!DSPParamCommon.DicDSPParam.ContainsKey(key: e.IP))
            {
                return;
            }

            switch (DSPParamCommon.DicDSPParam[key: e.IP].DeviceType)
            {
                case EnumDeviceType.TYPE_NORMAL:
                case EnumDeviceType.TYPE_32D:
                case EnumDeviceType.TYPE_AI:

                    try
                    {
                        // A null result from the normal layout falls through to the tag_group_bd
                        // layout, which is converted into the normal struct before it is applied.
                        var decodeData = DataPack.ToStruct((byte[])e.obj, typeof(tag_normalGroup));
                        if (decodeData != null)
                        {
                            SetGroup(ip: e.IP, group: (tag_normalGroup)decodeData);
                        }
                        else
                        {
                            decodeData = DataPack.ToStruct((byte[])e.obj, typeof(tag_group_bd));
                            if (decodeData != null)
                                SetGroup(ip: e.IP, group: BdConvertToNormal((tag_group_bd)decodeData));
                        }
                    }
                    catch
                    {
                    }
                    // Decoding errors are swallowed, so a reply that fits neither layout leaves
                    // the groups unchanged but still reaches the notification below.
                    break;
                case EnumDeviceType.TYPE_44DA:
                    //分组的响应暂时不做任何操作
                    break;
                case EnumDeviceType.TYPE_64D:
                    break;
                case EnumDeviceType.TYPE_NCP_OLED:
                    break;
                case EnumDeviceType.TYPE_NCP_8K:
                    break;
            }
            //设备参数设定完毕，开始通知所有界面刷新数据
            DSPParamCommon.DicDSPParam[key: e.IP].CanSendToDevice = false;
            // The notification runs while CanSendToDevice is false, and sending is switched back
            // on right after it returns.
            HelperCollection.DicMsgManager[key: e.IP].NotfyGroupDataSetted();
            DSPParamCommon.DicDSPParam[key: e.IP].CanSendToDevice = true;
        }


        /// <summary>
        /// Sets GroupIndex to -1 on input and output keys from 0 up to the input count, then
        /// applies the group bitmasks. Any exception leaves the channels in whatever state they had
        /// reached.
        /// </summary>
        private static void SetGroup(IPAddress ip, tag_normalGroup group)
        {
            try
            {
                //设定通道分组信息
                var dspparam = DSPParamCommon.DicDSPParam[key: ip];
                for (int i = 0; i < dspparam.DicInput.Count; i++)
                {
                    if (dspparam.DicInput.ContainsKey(key: i))
                    {
                        dspparam.DicInput[key: i].GroupIndex = -1;
                    }

                    if (dspparam.DicOutput.ContainsKey(key: i))
                    {
                        dspparam.DicOutput[key: i].GroupIndex = -1;
                    }
                }

                // The clearing must come first, because analysisGroup only sets GroupIndex for
                // channels whose bit is set and never clears it.
                analysisGroup(dspparam: ref dspparam, inGroup: group.input_group, outGroup: group.output_group);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the two group arrays are carried over; every other field of the result keeps its
        /// default. The arrays themselves are shared, not copied.
        /// </summary>
        private static tag_normalGroup BdConvertToNormal(tag_group_bd bd)
        {
            var n = new tag_normalGroup();
            n.input_group = bd.input_group;
            n.output_group = bd.output_group;
            return n;
        }
        /// <summary>
        /// Handles the full status report. "ver1" selects the sInfo_status_v1 layout; any other
        /// value leaves isV1 false, so setDataV2 casts e.obj as sInfo_status. The device's
        /// heartbeat is refreshed or the device is registered as online, and a ParamManager is made
        /// for the address if needed. The report is then applied and level notifications started;
        /// an exception anywhere stops the remaining steps silently.
        /// </summary>
        private static void MsgManager_AllInfoGetted(object sender, NetEventArgs e)
        {
            try
            {
                mixer_intput_mask[] inputmask = new mixer_intput_mask[64];

                int outputchannels = 0, inputchannels = 0;

                bool isV1 = false;

                switch (e.ver.ToString())
                {
                    case "ver1":
                        sInfo_status_v1 dataV1 = (sInfo_status_v1)e.obj;
                        inputmask = dataV1.mixer_mask;
                        outputchannels = dataV1.ntxchannels;
                        inputchannels = dataV1.nrxchannels;
                        isV1 = true;
                        break;
                    case "ver2":
                        sInfo_status data = (sInfo_status)e.obj;
                        inputmask = data.mixer_mask;
                        outputchannels = data.ntxchannels;
                        inputchannels = data.nrxchannels;
                        break;
                }

                // A device already online only has its heartbeat timer restarted.
                if (DevManager.OnlinedDevices.ContainsKey(key: e.IP))
                {
                    //更新心跳计时器
                    DevManager.OnlinedDevices[key: e.IP].StartPuls();
                }
                else
                {
                    //如果设备此时没有被添加进DevManager中，证明是上线的
                    var device = _deviceListViewModel.DeviceList.FirstOrDefault(c =>
                        c.IPAddr.Equals(e.IP));
                    // Registering the new device in OnlinedDevices means its next report takes the
                    // heartbeat branch above instead of being added again.
                    if (device == null)
                    {
                        //临时创建一个DSPDevice对象出来为了通知界面刷新
                        var tempDevice = new DSPDevice(new devInfo()
                        {
                            ipaddr = e.IP.GetAddressBytes(),
                            netmask = new byte[] { 255, 255, 0, 0 }
                        });
                        tempDevice.IsOnline = true;
                        DevManager.OnlinedDevices.Add(key: e.IP, value: tempDevice);
                        tempDevice.StartPuls();
                    }
                    else
                    {
                        device.IsOnline = true;
                        DevManager.OnlinedDevices.Add(key: e.IP, value: device);
                        device.StartPuls();
                    }
                }

                // Both setData methods and the level handler do nothing for an address without a
                // ParamManager, so it has to exist before either runs.
                if (!ParamManagerCollection.DicParamManager.ContainsKey(key: e.IP))
                {
                    ParamManager paramManager = new ParamManager();
                    ParamManagerCollection.DicParamManager.Add(key: e.IP, value: paramManager);
                }

                if (isV1)
                {
                    setDataV1(e);
                }
                else
                {
                    setDataV2(e);
                }

                // Level notifications are requested again after every full report, not only the
                // first one.
                CmdManager.StartLevelNotify(e.IP, string.Empty);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// After a login reply, a full report and level notifications are requested straight away.
        /// Then, for AM and MIC devices already found by search, every matching user-device entry
        /// gets its role and running status from DevMaster.
        /// </summary>
        private static void MsgManager_DevLoginRes(object sender, NetEventArgs e)
        {
            CmdManager.GetAllInfoV2(e.IP);
            CmdManager.StartLevelNotify(e.IP, string.Empty);
            var compareIp = e.IP;
            // A device known only from the layout has not answered a search yet.
            DevManager.SearchedDevices.TryGetValue(e.IP, out var device);
            if (device == null) return;
            if (mUserDeviceStatusList != null)
            {
                if (mUserDeviceStatusList.Exists(a =>
                    !string.IsNullOrEmpty(a.IPAddr) && a.IPAddr.Equals(compareIp.ToString())))
                {
                    // Other product types keep their existing status entries.
                    if (device.DeviceType == Enum_ProductType.TYPE_AM || device.DeviceType == Enum_ProductType.TYPE_MIC)
                    {
                        foreach (var item in mUserDeviceStatusList.Where(a =>
                            !string.IsNullOrEmpty(a.IPAddr) && a.IPAddr.Equals(compareIp.ToString())))
                        {
                            if (device.DevMaster)
                            {
                                item.UserDeviceHB = Enum_UserDeviceHB.Host;
                                item.DeviceStatus = Enum_UserDeviceStatus.HostRunning;
                            }
                            else
                            {
                                item.UserDeviceHB = Enum_UserDeviceHB.Backup;
                                item.DeviceStatus = Enum_UserDeviceStatus.BackupRunning;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a version-2 report under a lock on the device's DSPParam. The channel counts go
        /// to the ParamManager, where setMeters reads them. Entry i of each channel array maps to
        /// key i in DicInput or DicOutput. Scene names and the current scene are refreshed, the raw
        /// struct is kept in InfoStatus, and the matrix and groups are rebuilt. The group-data
        /// notification is raised whenever a message manager exists for the address.
        /// </summary>
        private static void setDataV2(NetEventArgs e)
        {
            sInfo_status data = (sInfo_status)e.obj;

            //设定DSPParamManager的总数据
            if (ParamManagerCollection.DicParamManager.ContainsKey(key: e.IP))
            {
                if (DSPParamCommon.DicDSPParam.ContainsKey(key: e.IP))
                {
                    var dsParam = DSPParamCommon.DicDSPParam[key: e.IP];
                    // CanSendToDevice is reassigned inside the lock, so the lock is on the
                    // DSPParam that holds it, as every sender's is.
                    lock (dsParam)
                    {
                        dsParam.CanSendToDevice = false;
                        // Sending comes back on even when a report cannot be applied whole.
                        try
                        {
                            int i = 0;
                            // OutNum comes from ntxchannels and InNum from nrxchannels; setMeters
                            // uses these to split the level frame.
                            ParamManagerCollection.DicParamManager[key: e.IP].OutNum = data.ntxchannels;
                            ParamManagerCollection.DicParamManager[key: e.IP].InNum = data.nrxchannels;

                            foreach (channel_status channel in data.input_channel_status)
                            {
                                //设定某通道参数
                                if (dsParam.DicInput.ContainsKey(key: i))
                                {
                                    var input = dsParam.DicInput[key: i];
                                    input.Name = DataConvert.BytesToUTF8(channel.name);
                                    input.IsLink = channel.link == 1;
                                    // Gains arrive in hundredths, so a raw 1250 becomes 12.5; the
                                    // limits use the same scale.
                                    input.Gain = channel.gain / 100f;
                                    input.MaxGain = channel.maxgain / 100f;
                                    input.MinGain = channel.mingain / 100f;
                                    input.Mute = channel.mute == 1;
                                    // GroupIndex is reset here so that analysisTop assigns groups
                                    // from this report alone.
                                    input.GroupIndex = -1;
                                }

                                i++;
                            }

                            i = 0;

                            foreach (channel_status channel in data.output_channel_status)
                            {
                                //设定某通道参数
                                if (dsParam.DicOutput.ContainsKey(key: i))
                                {
                                    var output = dsParam.DicOutput[key: i];
                                    output.Name = DataConvert.BytesToUTF8(channel.name);
                                    output.IsLink = channel.link == 1;
                                    output.Gain = channel.gain / 100f;
                                    output.MaxGain = channel.maxgain / 100f;
                                    output.MinGain = channel.mingain / 100f;
                                    output.Mute = channel.mute == 1;
                                    output.GroupIndex = -1;
                                }

                                i++;
                            }

                            //解析情景列表并更新
                            if (dsParam.PresetDatas != null)
                            {
                                foreach (UCombobox presetData in dsParam.PresetDatas)
                                {
                                    var curData = dsParam.CurrentPresets.FirstOrDefault(a => a.Guid.Equals(presetData.Guid));

                                    foreach (ComboboxItem item in presetData.MyList)
                                    {
                                        // An item whose Id is beyond the sName table keeps its
                                        // previous name and cannot become the current scene.
                                        if (data.sName.Length > item.Id)
                                        {
                                            string curName = Encoding.UTF8.GetString(data.sName[item.Id].name);
                                            // Names are fixed-size and NUL-padded, so "Hall\0\0\0"
                                            // is cut to "Hall".
                                            int lastIndex = curName.IndexOf('\0');
                                            if (lastIndex >= 0)
                                            {
                                                curName = curName.Remove(lastIndex);
                                            }

                                            item.Name = curName;

                                            if (item.Id == data.current_scene && curData != null)
                                            {
                                                curData.Index = item.Id;
                                                curData.CurrentPresetText = item.Name;
                                            }
                                        }
                                    }
                                }
                            }

                            dsParam.SystemSettingData.Mute = data.system_mute == 1;

                            // The whole struct is kept as well as the per-channel values copied
                            // out of it.
                            dsParam.InfoStatus = data;

                            // The mask and group arrays come from this report; setDataV1 passes
                            // null groups instead.
                            analysisTop(dspparam: ref dsParam, ip: e.IP, inputmask: data.mixer_mask, inGroup: data.input_group, outGroup: data.output_group);
                        }
                        finally
                        {
                            dsParam.CanSendToDevice = true;
                        }
                    }
                }
            }

            // This is outside the lock and runs even when the address has no DSPParam, so views
            // refresh after any version-2 report.
            if (HelperCollection.DicMsgManager.ContainsKey(key: e.IP))
            {
                HelperCollection.DicMsgManager[key: e.IP].NotfyGroupDataSetted();
            }
        }

        /// <summary>
        /// Applies a version-1 report, which carries only gain and mute for each channel. Names,
        /// limits, link state and GroupIndex are left as they were. Scene names and the mix matrix
        /// are refreshed, but InfoStatus is not set and no group-data notification is raised.
        /// </summary>
        private static void setDataV1(NetEventArgs e)
        {
            sInfo_status_v1 data = (sInfo_status_v1)e.obj;

            //设定DSPParamManager的总数据
            if (ParamManagerCollection.DicParamManager.ContainsKey(key: e.IP))
            {
                if (DSPParamCommon.DicDSPParam.ContainsKey(key: e.IP))
                {
                    var dsParam = DSPParamCommon.DicDSPParam[key: e.IP];
                    lock (dsParam)
                    {
                        dsParam.CanSendToDevice = false;
                        // Sending comes back on even when a report cannot be applied whole.
                        try
                        {
                            int i = 0;
                            ParamManagerCollection.DicParamManager[key: e.IP].OutNum = data.ntxchannels;
                            ParamManagerCollection.DicParamManager[key: e.IP].InNum = data.nrxchannels;

                            foreach (channel_status_v1 channel in data.input_channel_status)
                            {
                                //设定某通道参数
                                if (dsParam.DicInput.ContainsKey(key: i))
                                {
                                    var input = dsParam.DicInput[key: i];
                                    input.Gain = channel.gain / 100f;
                                    input.Mute = channel.mute == 1;
                                }

                                i++;
                            }

                            i = 0;

                            foreach (channel_status_v1 channel in data.output_channel_status)
                            {
                                //设定某通道参数
                                if (dsParam.DicOutput.ContainsKey(key: i))
                                {
                                    var output = dsParam.DicOutput[key: i];
                                    output.Gain = channel.gain / 100f;
                                    output.Mute = channel.mute == 1;
                                }

                                i++;
                            }

                            //解析情景列表并更新
                            if (dsParam.PresetDatas != null)
                            {
                                foreach (UCombobox presetData in dsParam.PresetDatas)
                                {
                                    var curData = dsParam.CurrentPresets.FirstOrDefault(a => a.Guid.Equals(presetData.Guid));

                                    foreach (ComboboxItem item in presetData.MyList)
                                    {
                                        if (data.sName.Length > item.Id)
                                        {
                                            string curName = Encoding.UTF8.GetString(data.sName[item.Id].name);
                                            int lastIndex = curName.IndexOf('\0');
                                            if (lastIndex >= 0)
                                            {
                                                curName = curName.Remove(lastIndex);
                                            }

                                            item.Name = curName;

                                            if (item.Id == data.current_scene && curData != null)
                                            {
                                                curData.Index = item.Id;
                                                curData.CurrentPresetText = item.Name;
                                            }
                                        }
                                    }
                                }
                            }

                            dsParam.SystemSettingData.Mute = data.system_mute == 1;

                            // With null groups analysisGroup returns at once, so only the mix
                            // matrix is rebuilt.
                            analysisTop(dspparam: ref dsParam, ip: e.IP, inputmask: data.mixer_mask, inGroup: null, outGroup: null);
                        }
                        finally
                        {
                            dsParam.CanSendToDevice = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the audio mix matrix first and then applies channel groups when both group
        /// arrays are given.
        /// </summary>
        private static void analysisTop(ref DSPParam dspparam, IPAddress ip, mixer_intput_mask[] inputmask, uint[] inGroup = null,
                        uint[] outGroup = null)
        {
            analysisMixMatrix(dspparam: ref dspparam, inputmask: inputmask);

            analysisGroup(dspparam: ref dspparam, inGroup: inGroup, outGroup: outGroup);
        }

        /// <summary>
        /// Cell [i, j] is on when bit j % 16 of word j / 16 in output i's input_mask is set; for
        /// example input 37 reads word 2, bit 5. inputmask must have at least MAX_MIXER_OUTPUT
        /// entries, each with enough words for MAX_MIXER_INPUT inputs.
        /// </summary>
        private static void analysisMixMatrix(ref DSPParam dspparam, mixer_intput_mask[] inputmask)
        {
            for (int i = 0; i < MAX_MIXER_OUTPUT; i++)
            {
                for (int j = 0; j < MAX_MIXER_INPUT; j++)
                {
                    dspparam.MainMixerData.MixMatrix[i, j].IsOn = false;
                    dspparam.MainMixerData.MixMatrix[i, j].IsOn = MyConvert.UintGetBitValue(
                        inputmask[i].input_mask[(int)(Math.Floor(j / 16F))], j % 16);
                }
            }
        }

        /// <summary>
        /// Accepts only a tag_videoMixer payload for a known device; anything else is ignored.
        /// </summary>
        private static void MsgManager_VideoMixerGetted(object sender, NetEventArgs e)
        {
            // The matrix is bound to views, so it is filled on the main thread with sending off.
            Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                if (e.obj is tag_videoMixer videoMixer && DSPParamCommon.DicDSPParam.ContainsKey(key: e.IP))
                {
                    var dsParam = DSPParamCommon.DicDSPParam[key: e.IP];
                    lock (dsParam)
                    {
                        dsParam.CanSendToDevice = false;
                        analysisVideoMixMatrix(dspparam: ref dsParam, inputmask: videoMixer.input_mask);
                        // Sending is switched back on while the lock is still held, after the
                        // whole matrix has been rewritten.
                        dsParam.CanSendToDevice = true;
                    }
                }
            });
        }

        /// <summary>
        /// Uses the same bit layout as analysisMixMatrix, but writes into VideoMixerData instead of
        /// MainMixerData.
        /// </summary>
        private static void analysisVideoMixMatrix(ref DSPParam dspparam, mixer_intput_mask[] inputmask)
        {
            for (int i = 0; i < MAX_MIXER_OUTPUT; i++)
            {
                for (int j = 0; j < MAX_MIXER_INPUT; j++)
                {
                    dspparam.VideoMixerData.MixMatrix[i, j].IsOn = false;
                    dspparam.VideoMixerData.MixMatrix[i, j].IsOn = MyConvert.UintGetBitValue(inputmask[i].input_mask[(int)(Math.Floor(j / 16F))], j % 16);
                }
            }
        }

        /// <summary>
        /// Entry i of each array is the bitmask of group i, and a set bit for channel j sets that
        /// channel's GroupIndex to i. A later group overwrites an earlier one, so a channel in
        /// groups 1 and 3 ends up with 3. Because the bit tested is j % 32, channels j and j + 32
        /// read the same bit.
        /// </summary>
        private static void analysisGroup(ref DSPParam dspparam, uint[] inGroup, uint[] outGroup)
        {
            // Both arrays are needed; if either is missing, all GroupIndex values stay as the
            // caller left them.
            if (inGroup == null || outGroup == null) return;
            for (int i = 0; i < inGroup.Length; i++)
            {
                for (int j = 0; j < 64; j++)
                {
                    if (MyConvert.UintGetBitValue(inGroup[i], j % 32))
                    {
                        dspparam.DicInput[key: j].GroupIndex = i;
                    }

                    if (MyConvert.UintGetBitValue(outGroup[i], j % 32))
                    {
                        dspparam.DicOutput[key: j].GroupIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// A null payload is ignored; otherwise device status is updated first and then microphone
        /// switches, both matched by the address text.
        /// </summary>
        private static void MsgManager_HostMicInfoGetted(object sender, NetEventArgs e)
        {
            if (e.obj == null) return;
            SetDeviceStatus(IP: e.IP.ToString(), micInfo: (tag_hostMicInfo)e.obj);
            SetMicSwitch(IP: e.IP.ToString(), micInfo: (tag_hostMicInfo)e.obj);
        }

        private static void DevManager_CurrentDeviceOfflined(object sender, NetEventArgs e)
        {
            // DevManager.OfflineDevice gives the address in e.IP. The updates run on the UI thread
            // because the items are bound to views.
            var offLineDevices = mUserDeviceStatusList.Where(li => !string.IsNullOrEmpty(li.IPAddr) && li.IPAddr.Equals(e.IP.ToString()));
            foreach(var item in offLineDevices)
            {
                Xamarin.Forms.Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        item.IsOnLine = false;
                        // A status set here to HostError or BackupError by role stays until a
                        // later report sets it again.
                        item.DeviceStatus = Enum_UserDeviceHB.Host == item.UserDeviceHB ? Enum_UserDeviceStatus.HostError : Enum_UserDeviceStatus.BackupError;
                    }
                    );
            }
        }

        /// <summary>
        /// Handles a search result. Only AM and MIC products are handled, and each user-device
        /// entry with the same address gets its role from dev_master. It is shown as running if the
        /// address is in OnlinedDevices and as DisConnect otherwise.
        /// </summary>
        private static void MsgManager_DevicesGetted(object sender, NetEventArgs e)
        {
            var devItem = (devInfo)e.obj;
            var device = new DSPDevice(devItem);
            if (device.DeviceType != Enum_ProductType.TYPE_AM && device.DeviceType != Enum_ProductType.TYPE_MIC) return;
            if (device.dev_master)
            {
                foreach (var item in mUserDeviceStatusList.Where(a =>
                    !string.IsNullOrEmpty(a.IPAddr) && a.IPAddr.Equals(device.IPAddr.ToString())))
                {
                    item.UserDeviceHB = Enum_UserDeviceHB.Host;
                    if (DevManager.OnlinedDevices.ContainsKey(key: device.IPAddr))
                    {
                        item.DeviceStatus = Enum_UserDeviceStatus.HostRunning;
                    }
                    else
                    {
                        item.DeviceStatus = Enum_UserDeviceStatus.DisConnect;
                    }
                }
            }
            else
            {
                foreach (var item in mUserDeviceStatusList.Where(a =>
                    !string.IsNullOrEmpty(a.IPAddr) && a.IPAddr.Equals(device.IPAddr.ToString())))
                {
                    item.UserDeviceHB = Enum_UserDeviceHB.Backup;
                    if (DevManager.OnlinedDevices.ContainsKey(key: device.IPAddr))
                    {
                        item.DeviceStatus = Enum_UserDeviceStatus.BackupRunning;
                    }
                    else
                    {
                        item.DeviceStatus = Enum_UserDeviceStatus.DisConnect;
                    }
                }
            }
        }

        /// <summary>
        /// Each microphone at this address is on when its number appears in either the chair/VIP
        /// list or the open list, and off otherwise.
        /// </summary>
        private static void SetMicSwitch(string IP, tag_hostMicInfo micInfo)
        {
            foreach (var item in mMicrophoneList)
            {
                if (item.IPAddr != IP)
                    continue;

                // IsCanSend stays false while IsOn is written and is set back to true for each
                // microphone afterwards.
                item.IsCanSend = false;
                if (micInfo.chair_vip_mic_no.Contains((short)(item.MicNo)) ||
                    micInfo.open_de_mic_no.Contains((short)(item.MicNo)))
                {
                    item.IsOn = true;
                }
                else
                {
                    item.IsOn = false;
                }

                item.IsCanSend = true;
            }
        }

        /// <summary>
        /// An audio processor at this address is always shown as running in its role. A microphone
        /// array is shown as running only when host_status is 0, and as Error for any other value.
        /// </summary>
        private static void SetDeviceStatus(string IP, tag_hostMicInfo micInfo)
        {
            foreach (var item in mUserDeviceStatusList)
            {
                if (item.IPAddr != IP)
                    continue;
                if (item.DeviceType == Enum_UserDeviceType.Audio)//Audio Processor
                {
                    item.DeviceStatus = item.UserDeviceHB == Enum_UserDeviceHB.Backup ? Enum_UserDeviceStatus.BackupRunning : Enum_UserDeviceStatus.HostRunning;
                }
                else //Mic Array
                {
                    if (micInfo.host_status == 0)
                    {
                        item.DeviceStatus = item.UserDeviceHB == Enum_UserDeviceHB.Backup ? Enum_UserDeviceStatus.BackupRunning : Enum_UserDeviceStatus.HostRunning;
                    }
                    else
                    {
                        item.DeviceStatus = Enum_UserDeviceStatus.Error;
                    }
                }
            }
        }
    }
}
