/*
 * Models one DSP input channel for binding: gain, mute, phantom power, polarity, link, group, name
 * and a meter level. A gain, mute or polarity change first raises TValueChanged, so that the
 * owning DSPParam can copy it to grouped and linked channels. It then sends the new value to the
 * device at IPAddr and finally raises PropertyChanged. Phantom power only sends and notifies, and
 * the other properties only notify or just store. Construction raises no TValueChanged and sends
 * nothing.
 */
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;
using System;
using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.DSPModels
{
    public class Input : BindableObject
    {
        private float gain;
        public float Gain
        {
            get => gain;
            set
            {
                // The value is clamped to this channel's own limits, 12 and -72 by default, and
                // then compared at two decimals. Starting from 0, setting 20 stores 12, while
                // setting 0.004 rounds to 0 and is ignored. Changing MaxGain or MinGain later does
                // not re-clamp the stored gain.
                var max = MaxGain;
                var min = MinGain;
                if (value > max)
                {
                    value = max;
                }
                else if (value < min)
                {
                    value = min;
                }
                if (Math.Round(gain, 2) != Math.Round(value, 2))
                {
                    gain = value;
                    raiseTValueChanged(InputPara.Ch_gain);
                    sendCmd(InputPara.Ch_gain);
                    OnPropertyChanged(nameof(Gain));
                }
            }
        }
        

        private float maxGain;
        public float MaxGain
        {
            get => maxGain;
            set
            {
                if (!object.Equals(maxGain, value))
                {
                    maxGain = value;
                    OnPropertyChanged(nameof(MaxGain));
                }
            }
        }

        private float minGain;
        public float MinGain
        {
            get => minGain;
            set
            {
                if (!object.Equals(minGain, value))
                {
                    minGain = value;
                    OnPropertyChanged(nameof(MinGain));
                }
            }
        }

        private bool mute;
        public bool Mute
        {
            get => mute;
            set
            {
                if (mute != value)
                {
                    mute = value;
                    raiseTValueChanged(InputPara.Ch_mute);
                    sendCmd(InputPara.Ch_mute);
                    OnPropertyChanged(nameof(Mute));
                }
            }
        }


        private bool phant;
        public bool Phant
        {
            get => phant;
            set
            {
                // Phantom power is sent but raises no TValueChanged, so group members and link
                // partners do not follow it.
                if (value != phant)
                {
                    phant = value;
                    sendCmd(InputPara.Ch_phant);
                    OnPropertyChanged(nameof(Phant));
                }
            }
        }


        private bool phase;
        public bool Phase
        {
            get => phase;
            set
            {
                if (value != phase)
                {
                    phase = value;
                    raiseTValueChanged(InputPara.Ch_POL);
                    sendCmd(InputPara.Ch_POL);
                    OnPropertyChanged(nameof(Phase));
                }
            }
        }
        private bool isLink;
        public bool IsLink
        {
            get => isLink;
            set
            {
                if (isLink != value)
                {
                    isLink = value;
                    OnPropertyChanged(nameof(IsLink));
                }
            }
        }
        /// <summary>
        /// dsp设备地址
        /// </summary>
        public IPAddress IPAddr = IPAddress.Parse("127.0.0.1");

        /// <summary>
        /// The default of -1 means no group; a value of 0 or more groups this input with every
        /// input that has the same GroupIndex. No PropertyChanged is raised.
        /// </summary>
        private int groupIndex = -1;
        public int GroupIndex
        {
            get => groupIndex;
            set
            {
                if (groupIndex != value)
                {
                    groupIndex = value;
                }
            }
        }


        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                // A null or empty name falls back to IN plus the one-based index, so index 0 gives
                // IN1; Index has to be set first for this to be correct.
                if (string.IsNullOrEmpty(name))
                {
                    name = "IN" + (Index + 1).ToString();
                }
                OnPropertyChanged(nameof(Name));
            }
        }
        /// <summary>
        /// 本控件对应的通道编号
        /// </summary>
        private int index;
        public int Index
        {
            get => index;
            set
            {
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        private float level = 0;
        public float Level
        {
            get => level;
            set
            {
                // Clamped to the -72 to 0 range set by initData and only displayed, never sent, so
                // the -95 set during construction stores -72.
                if (value > maxLevel)
                {
                    value = maxLevel;
                }
                else if (value < minLevel)
                {
                    value = minLevel;
                }
                if (!object.Equals(level, value))
                {
                    level = value;
                    OnPropertyChanged(nameof(Level));
                }
            }
        }
        float maxLevel;
        float minLevel;
        public event EventHandler<NetEventArgs> TValueChanged;

        /// <summary>
        /// The sender is null: handlers find the channel in e.obj and the changed parameter in
        /// e.tag. With no subscribers nothing is raised.
        /// </summary>
        private void raiseTValueChanged(InputPara para)
        {
            if (TValueChanged != null)
            {
                NetEventArgs e = new NetEventArgs();
                e.obj = this;
                e.tag = para;
                TValueChanged(null, e);
            }
        }

        public Input()
        {
            initData();
        }
        /// <summary>
        /// 初始化页面参数
        /// </summary>
        private void initData()
        {
            // Backing fields are set directly so that no event or command fires while the object
            // is built. maxLevel and minLevel are set before Level because the Level setter clamps
            // against them.
            maxLevel = 0;
            minLevel = -72;
            maxGain = 12;
            minGain = -72;
            Level = -95;
        }


        /// <summary>
        /// 本模块的值发  更改后，发指令给设备
        /// </summary>
        /// <param name="para"></param>
        private void sendCmd(InputPara para)
        {
            // Nothing is sent until this address has a DSPParam registered and its
            // CanSendToDevice is true.
            if (DSPParamCommon.DicDSPParam.ContainsKey(this.IPAddr))
            {
                lock (DSPParamCommon.DicDSPParam[this.IPAddr])
                {
                    if ((bool)DSPParamCommon.DicDSPParam[this.IPAddr].CanSendToDevice)
                    {
                        // The payload is the channel index followed by the value, and booleans are
                        // sent as 1 or 0.
                        int[] datas = new int[2];
                        datas[0] = this.index;
                        switch (para)
                        {
                            case InputPara.Ch_gain:
                                // Gain goes out in hundredths of a dB, rounded as the setter
                                // compares it: -3.456 becomes -346.
                                datas[1] = (int)Math.Round(this.Gain * 100);
                                break;
                            case InputPara.Ch_mute:
                                datas[1] = this.Mute ? 1 : 0;
                                break;
                            case InputPara.Ch_phant:
                                datas[1] = this.Phant ? 1 : 0;
                                break;
                            case InputPara.Ch_POL:
                                datas[1] = this.Phase ? 1 : 0;
                                break;
                            case InputPara.Ch_sensitivity:
                                break;
                        }
                        var msg = new cmd_data(DSPParamCommon.DSPIndex_Input, (int)para, -1, datas);
                        CmdManager.SetDspParam(this.IPAddr, msg.ToBytes());
                    }
                }
            }
        }
    }
}
