/*
 * Bindable model of one DSP output channel that clamps and stores gain, mute, polarity, name and
 * meter level for the UI, and pushes user changes to the device. Setting Gain, Mute or Phase to a
 * new value first raises TValueChanged, then sends a command through sendCmd, then notifies
 * bindings. Level, IsLink, MaxGain and MinGain only notify bindings. Commands are addressed by
 * IPAddr and go out only when DSPParamCommon has an entry for that address whose CanSendToDevice
 * is true.
 */
using System;
using System.Net;
using Xamarin.Forms;
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;

namespace WelriRia.Clients.Core.DSPModels
{
    public class Output : BindableObject
    {
        private float gain;
        private bool mute;
        private string name;
        private int index;

        private float level;
        private bool phase;
        private bool isLink;

        private float maxLevel;
        private float minLevel;

        private float maxGain;  //输出独立最大增益
        private float minGain;//输出独立最低增益
        private float groupMaxGain;//组内输出的最高增益
        private float groupMinGain;//组内输出的最低增益


        public event EventHandler<NetEventArgs> TValueChanged;

        /// <summary>
        /// Passes this output as obj and the changed parameter as tag with a null sender, so
        /// handlers tell channel and parameter apart from the arguments alone.
        /// </summary>
        private void raiseTValueChanged(OutputPara para)
        {
            if (TValueChanged != null)
            {
                NetEventArgs ee = new NetEventArgs();
                ee.obj = this;
                ee.tag = para;
                TValueChanged(null, ee);
            }
        }

        /// <summary>
        /// Device address used as the key into DSPParamCommon.DicDSPParam; with the loopback
        /// default, sendCmd sends nothing unless that address has an entry.
        /// </summary>
        public System.Net.IPAddress IPAddr = IPAddress.Parse("127.0.0.1");
        public int GroupIndex = -1;


        public Output()
        {
            initData();
        }

        private void initData()
        {
            maxLevel = 0;
            minLevel = -72;

            maxGain = 12;
            minGain = -72;

            groupMaxGain = 12;
            groupMinGain = -72;

            // Level starts at 0, so -95 is clamped to minLevel and stored as -72, which raises
            // PropertyChanged.
            Level = -95;

        }

        public float Gain
        {
            get { return gain; }
            set
            {
                // Clamps against the current MaxGain and MinGain; changing those limits later does
                // not reclamp a gain that is already stored.
                float maxg = MaxGain;
                float ming = MinGain;
                if (value > maxg)
                {
                    value = maxg;
                }
                else if (value < ming)
                {
                    value = ming;
                }
                // Values are compared at two decimals, so moving from -6.001 to -6.004 (both
                // -6.00) is ignored: no event, no command, no notification, and the stored gain
                // stays -6.001.
                double roundedGain = Math.Round(gain, 2);
                double roundedValue = Math.Round(value, 2);

                if (roundedGain != roundedValue)
                {
                    gain = value;
                    raiseTValueChanged(OutputPara.Ch_gain);
                    sendCmd(OutputPara.Ch_gain);
                    OnPropertyChanged(nameof(Gain));
                }
            }
        }

        public float MaxGain
        {
            get { return maxGain; }
            set
            {
                if (!this.maxGain.Equals(value))
                {
                    this.maxGain = value;
                    OnPropertyChanged(nameof(MaxGain));
                }
            }
        }

        public float MinGain
        {
            get { return minGain; }
            set
            {
                if (!this.minGain.Equals(value))
                {
                    this.minGain = value;
                    OnPropertyChanged(nameof(MinGain));
                }
            }
        }


        public bool Mute
        {
            get { return mute; }
            set
            {
                if (mute != value)
                {
                    mute = value;
                    raiseTValueChanged(OutputPara.Ch_mute);
                    sendCmd(OutputPara.Ch_mute);
                    OnPropertyChanged(nameof(Mute));
                }
            }
        }


        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // A null or empty name falls back to a label built from the index, e.g. Index 2
                // gives OUT3; this uses Index at the time of the set, so Index must be set first.
                name = value;
                if (string.IsNullOrEmpty(name))
                {
                    name = "OUT" + (Index + 1).ToString();
                }
                OnPropertyChanged(nameof(Name));
            }
        }

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }


        public float Level
        {
            get { return level; }
            set
            {
                // Meter readings are clamped into -72..0 before storing, so 5 becomes 0 and -100
                // becomes -72.
                if (value > maxLevel)
                {
                    value = maxLevel;
                }
                else if (value < minLevel)
                {
                    value = minLevel;
                }

                if (!this.level.Equals(value))
                {
                    this.level = value;
                    OnPropertyChanged(nameof(Level));
                }
            }
        }

        public bool Phase
        {
            get { return phase; }
            set
            {
                if (value != phase)
                {
                    phase = value;
                    raiseTValueChanged(OutputPara.Ch_pol);
                    sendCmd(OutputPara.Ch_pol);
                    OnPropertyChanged(nameof(Phase));
                }
            }
        }

        /// <summary>
        /// Only notifies bindings; changing the link flag sends nothing to the device.
        /// </summary>
        public bool IsLink
        {
            get { return isLink; }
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
        /// Builds a two-value payload of channel index and new value, wraps it with the output
        /// block id and the parameter code, and hands the bytes to CmdManager.SetDspParam for
        /// IPAddr.
        /// </summary>
        private void sendCmd(OutputPara para)
        {
            if (DSPParamCommon.DicDSPParam.ContainsKey(IPAddr))
            {
                if ((bool)DSPParamCommon.DicDSPParam[IPAddr].CanSendToDevice)
                {
                    int[] vals = new int[2];

                    vals[0] = index;

                    switch (para)
                    {
                        case OutputPara.Ch_gain:
                            // Gain is sent in hundredths, rounded as the setter compares it, so
                            // -6.257 becomes -626.
                            vals[1] = (int)Math.Round(Gain * 100);
                            break;
                        case OutputPara.Ch_mute:
                            // Mute and polarity are sent as 1 for true and 0 for false.
                            vals[1] = (Mute) ? 1 : 0;
                            break;
                        case OutputPara.Ch_pol:
                            vals[1] = (Phase) ? 1 : 0;
                            break;
                    }


                    cmd_data cd = new cmd_data(DSPParamCommon.DSPIndex_Output, (int)para, -1, vals);
                    CmdManager.SetDspParam(IPAddr, cd.ToBytes());
                }


            }
        }

    }
}
