/*
 * Keeps, for each device address, the parameter model of one DSP, and keeps grouped and linked
 * channels in step. DicDSPParam maps each IPAddress to its DSPParam. The Input and matrix setters
 * look their address up there, lock the DSPParam they find, and send only while its
 * CanSendToDevice flag is true. A DSPParam builds 64 Input and 64 Output channels, the audio and
 * video matrices, and the preset and system data for one address, and it subscribes to each
 * channel's TValueChanged. A gain or mute change is copied to the other channels of its group, and
 * a gain, mute or polarity change is copied to the link partner.
 */
using WelriRia.Clients.Core.Models.Base;
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// 使用说明：通过IP地址取出设备的参数模型Models.DSPParam,然后即可读取输入输出参数和设置参数
    /// </summary>
    public class DSPParamCommon
    {
        /// <summary>
        /// string:dsp设备IP地址
        /// </summary>
        public static Dictionary<IPAddress, DSPParam> DicDSPParam = new Dictionary<IPAddress, DSPParam>();
        /// <summary>
        /// These are the module numbers passed as the first argument of cmd_data: Input sends use
        /// DSPIndex_Input, MixerData uses DSPIndex_Matrix and VideoMixerData uses
        /// DSPIndex_VideoMatrix.
        /// </summary>
        public static readonly int DSPIndex_Input =299; //data是输入参数
        public static readonly int DSPIndex_Output = 295;//data是输出参数
        public static readonly int DSPIndex_Matrix = 166;//master
        public static readonly int DSPIndex_System = 296;//获取设备信息
        public static readonly int DSPIndex_VideoMatrix = 400;//视频Matrix
    }
    /// <summary>
    /// 一台DSP的全部DSP，包括各种模块，如输入输出矩阵等
    /// </summary>
    public class DSPParam : BindableObject
    {
        /// <param name="ipaddr">dsp设备IP地址</param>
        public DSPParam(IPAddress ipaddr)
        {
            // Every channel, matrix cell and settings object receives this same address, so their
            // sends find this DSPParam through DicDSPParam when it is the one registered there.
            this._ipaddr = ipaddr;
            this.MainMixerData = new MainMixer(ipaddr);
            this.VideoMixerData = new VideoMixer(ipaddr);

            this.DicInput.Clear();
            this.DicOutput.Clear();
            // Channels are keyed 0 to 63 by the same number as their Index, which the link
            // handlers rely on when they look up Index plus or minus one. Each channel is
            // subscribed once here, before any RegistPropertyChanged call.
            for (int i = 0; i < 64; i++)
            {
                Input input = new Input();
                input.Index = i;
                input.TValueChanged += Input_TValueChanged;
                input.IPAddr = ipaddr;
                this.DicInput.Add(i, input);

                Output output = new Output();
                output.Index = i;
                output.IPAddr= ipaddr;
                output.TValueChanged += Output_TValueChanged;
                this.DicOutput.Add(i, output);
            }

            // Both preset lists start empty; CurrentPresets holds CurrentPresetItem entries and
            // PresetDatas holds UCombobox entries.
            CurrentPresets = new List<CurrentPresetItem>();
            PresetDatas = new List<UCombobox>();
            SystemSettingData = new SystemSetting(ipaddr);
        }
        /// <summary>
        /// The audio mixing grid for this address; its cells send to the matrix module.
        /// </summary>
        public MainMixer MainMixerData;


        /// <summary>
        /// The video routing grid for this address, built with the same layout as the audio grid.
        /// </summary>
        public VideoMixer VideoMixerData;



        /// <summary>
        /// 输入通道界面数据
        /// </summary>
        public Dictionary<int, Input> DicInput = new Dictionary<int, Input>();

        /// <summary>
        /// 输出通道界面数据
        /// </summary>
        public Dictionary<int, Output> DicOutput = new Dictionary<int, Output>();

        /// <summary>
        /// The send flag, a boxed bool that each sender casts. Every change boxes a new object, so
        /// the senders and setters lock the DSPParam that holds it, never the flag itself.
        /// </summary>
        public object CanSendToDevice = false;//是否可以发指令至设备


        public EnumDeviceType DeviceType = EnumDeviceType.TYPE_NORMAL;

        #region 页例
        /// <summary>
        /// dsp设备地址
        /// </summary>
        public IPAddress _ipaddr;
        private int playerGain;

        /// <summary>
        /// Copies an output change to its group and to its link partner. e.tag must be an
        /// OutputPara because it is unboxed before e.obj is checked, and nothing happens when e.obj
        /// is not an Output. The group step runs first, then the link step.
        /// </summary>
        private void Output_TValueChanged(object sender, NetHelper.NetEventArgs e)
        {
            Output output = e.obj as Output;
            OutputPara para = (OutputPara)e.tag;
            if (output != null)
            {
                // A GroupIndex below zero means the output is in no group. Only gain and mute are
                // copied across a group.
                if (output.GroupIndex >= 0)
                {
                    switch (para)
                    {
                        case OutputPara.Ch_gain:
                            // The filter leaves out the source by Index, and ToList takes a
                            // snapshot before any copy is made.
                            var tarList = DicOutput.Values.Where(c => c.GroupIndex == output.GroupIndex && c.Index != output.Index).ToList();
                            foreach (Output item in tarList)
                            {
                                // This uses the same muting as Input_TValueChanged: under this
                                // DSPParam's lock the flag is forced false for the copy and then
                                // put back to its saved value.
                                lock (this)
                                {
                                    bool b = (bool)CanSendToDevice;
                                    CanSendToDevice = false;
                                    item.TValueChanged -= Output_TValueChanged;
                                    item.Gain = output.Gain;
                                    item.TValueChanged += Output_TValueChanged;
                                    CanSendToDevice = b;
                                }
                            }
                            break;
                        case OutputPara.Ch_mute:
                            var tarList2 = DicOutput.Values.Where(c => c.GroupIndex == output.GroupIndex && c.Index != output.Index).ToList();
                            foreach (Output item in tarList2)
                            {
                                lock (this)
                                {
                                    bool b = (bool)CanSendToDevice;
                                    CanSendToDevice = false;
                                    item.TValueChanged -= Output_TValueChanged;
                                    item.Mute = output.Mute;
                                    item.TValueChanged += Output_TValueChanged;
                                    CanSendToDevice = b;
                                }
                            }
                            break;
                    }
                }
                // Pairs run even to odd: an even index copies to the next index and an odd index
                // to the one before, so outputs 4 and 5 mirror each other. Only the source's
                // IsLink is read, and the ContainsKey check skips a partner index that is not in
                // the dictionary.
                if (output.IsLink)
                {
                    switch (para)
                    {
                        case OutputPara.Ch_gain:
                            if (output.Index % 2 == 0)
                            {
                                if (DicOutput.ContainsKey(output.Index + 1))
                                {
                                    DicOutput[output.Index + 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index + 1].Gain = output.Gain;
                                    DicOutput[output.Index + 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicOutput.ContainsKey(output.Index - 1))
                                {
                                    DicOutput[output.Index - 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index - 1].Gain = output.Gain;
                                    DicOutput[output.Index - 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            break;
                        case OutputPara.Ch_mute:
                            if (output.Index % 2 == 0)
                            {
                                if (DicOutput.ContainsKey(output.Index + 1))
                                {
                                    DicOutput[output.Index + 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index + 1].Mute = output.Mute;
                                    DicOutput[output.Index + 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicOutput.ContainsKey(output.Index - 1))
                                {
                                    DicOutput[output.Index - 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index - 1].Mute = output.Mute;
                                    DicOutput[output.Index - 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            break;
                        case OutputPara.Ch_pol:
                            if (output.Index % 2 == 0)
                            {
                                if (DicOutput.ContainsKey(output.Index + 1))
                                {
                                    DicOutput[output.Index + 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index + 1].Phase = output.Phase;
                                    DicOutput[output.Index + 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicOutput.ContainsKey(output.Index - 1))
                                {
                                    DicOutput[output.Index - 1].TValueChanged -= Output_TValueChanged;
                                    DicOutput[output.Index - 1].Phase = output.Phase;
                                    DicOutput[output.Index - 1].TValueChanged += Output_TValueChanged;
                                }
                            }
                            break;
                    }
                }
            }

        }
        /// <summary>
        /// Raises PropertyChanged only when the value changes. Nothing is sent to the device from
        /// here.
        /// </summary>
        public int PlayerGain
        {
            get => playerGain;
            set
            {
                if (playerGain != value)
                {
                    playerGain = value;
                    OnPropertyChanged(nameof(PlayerGain));
                }
            }
        }
        /// <summary>
        /// PresetDatas, CurrentPresets and SystemSettingData are created in the constructor.
        /// InfoStatus is not assigned there.
        /// </summary>
        public List<UCombobox> PresetDatas;
        public WelriRia.NetHelper.DataStructs.sInfo_status InfoStatus;
        public List<CurrentPresetItem> CurrentPresets;
        public SystemSetting SystemSettingData;
        /// <summary>
        /// Runs for each gain, mute or polarity change raised by an Input. Phantom power raises no
        /// event, so it is never copied. e.tag must be an InputPara because it is unboxed before
        /// e.obj is checked, and if e.obj is not an Input nothing happens.
        /// </summary>
        public void Input_TValueChanged(object sender, NetHelper.NetEventArgs e)
        {
            Input input = e.obj as Input;
            InputPara para = (InputPara)e.tag;
            if (input != null)
            {
                // In the group step every other input with the same GroupIndex takes the gain or
                // mute. Each target clamps to its own limits, so when the source is set to 10, a
                // target whose MaxGain is 6 ends at 6.
                if (input.GroupIndex >= 0)
                {
                    switch (para)
                    {
                        case InputPara.Ch_gain:
                            var tarList = DicInput.Values.Where(c => c.GroupIndex == input.GroupIndex && c.Index != input.Index).ToList();
                            foreach (Input item in tarList)
                            {
                                if (input.Equals(item))
                                {
                                    continue;
                                }
                                // CanSendToDevice is forced false under this DSPParam's lock. When
                                // this DSPParam is the one stored for the input's address, the
                                // target's sendCmd takes the same lock again on this thread, reads
                                // false and sends nothing, so only the source's own command goes
                                // out. The saved flag is then restored.
                                lock (this)
                                {
                                    bool b = (bool)CanSendToDevice;
                                    CanSendToDevice = false;
                                    item.TValueChanged -= Input_TValueChanged;
                                    item.Gain = input.Gain;
                                    item.TValueChanged += Input_TValueChanged;
                                    CanSendToDevice = b;
                                }
                            }
                            break;
                        case InputPara.Ch_mute:
                            var tarList2 = DicInput.Values.Where(c => c.GroupIndex == input.GroupIndex && c.Index != input.Index).ToList();
                            foreach (Input item in tarList2)
                            {
                                lock (this)
                                {
                                    bool b = (bool)CanSendToDevice;
                                    CanSendToDevice = false;
                                    item.TValueChanged -= Input_TValueChanged;
                                    item.Mute = input.Mute;
                                    item.TValueChanged += Input_TValueChanged;
                                    CanSendToDevice = b;
                                }
                            }
                            break;
                    }
                }

                // The link step copies gain, mute and polarity. An even index pairs with the next
                // index and an odd index with the one before, so inputs 6 and 7 mirror each other,
                // and only the source's IsLink is read. This path leaves CanSendToDevice
                // unchanged, so the partner's setter sends its own command while sending is
                // enabled. A partner that is also in the group already holds the gain or mute from
                // the group step, so its comparison makes the second set a no-op.
                if (input.IsLink)
                {
                    switch (para)
                    {
                        case InputPara.Ch_gain:
                            if (input.Index % 2 == 0)
                            {
                                if (DicInput.ContainsKey(input.Index + 1))
                                {
                                    // Input_TValueChanged is detached around the copy, so the
                                    // partner's change is not fanned out again.
                                    DicInput[input.Index + 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index + 1].Gain = input.Gain;
                                    DicInput[input.Index + 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicInput.ContainsKey(input.Index - 1))
                                {
                                    DicInput[input.Index - 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index - 1].Gain = input.Gain;
                                    DicInput[input.Index - 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            break;
                        case InputPara.Ch_mute:
                            if (input.Index % 2 == 0)
                            {
                                if (DicInput.ContainsKey(input.Index + 1))
                                {
                                    DicInput[input.Index + 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index + 1].Mute = input.Mute;
                                    DicInput[input.Index + 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicInput.ContainsKey(input.Index - 1))
                                {
                                    DicInput[input.Index - 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index - 1].Mute = input.Mute;
                                    DicInput[input.Index - 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            break;
                        case InputPara.Ch_POL:
                            if (input.Index % 2 == 0)
                            {
                                if (DicInput.ContainsKey(input.Index + 1))
                                {
                                    DicInput[input.Index + 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index + 1].Phase = input.Phase;
                                    DicInput[input.Index + 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            else
                            {
                                if (DicInput.ContainsKey(input.Index - 1))
                                {
                                    DicInput[input.Index - 1].TValueChanged -= Input_TValueChanged;
                                    DicInput[input.Index - 1].Phase = input.Phase;
                                    DicInput[input.Index - 1].TValueChanged += Input_TValueChanged;
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 取消订阅页面更新事件
        /// </summary>
        /// <param name="index">输出号或输入号</param>
        /// <param name="dir">方向，0表示输入，1表示输出</param>
        public void UnregistPropertyChanged(int index, int dir)
        {
            switch (dir)
            {
                case 0:
                    this.DicInput[index].TValueChanged -= Input_TValueChanged;
                    break;
                case 1:
                    this.DicOutput[index].TValueChanged -= Output_TValueChanged;
                    break;
            }
        }

        /// <summary>
        /// 订阅页面更新事件
        /// </summary>
        /// <param name="index">输出号或输入号</param>
        /// <param name="dir">方向，0表示输入，1表示输出</param>
        public void RegistPropertyChanged(int index, int dir)
        {
            switch (dir)
            {
                case 0:
                    this.DicInput[index].TValueChanged += Input_TValueChanged;
                    break;
                case 1:
                    this.DicOutput[index].TValueChanged += Output_TValueChanged;
                    break;
            }
        }
        #endregion
    }
}
