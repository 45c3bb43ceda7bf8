/*
 * Holds the audio mixing matrix of one device and sends each crosspoint change to the matrix
 * module. MainMixer fills a grid of MixerData cells, one for each output and input pair, all bound
 * to the device address. A cell sends on/off or gain only when the value actually changes and the
 * DSPParam registered for its address allows sending.
 */
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;
using WelriRia.Clients.InfiniteModels.DSPModels;
using System;
using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// 64 by 64 crosspoints of input to output, each starting off at 0 dB, indexed [output, input].
    /// </summary>
    public class MainMixer
    {
        public MainMixer(IPAddress ipaddr)
        {
            // Cells are built with IsOn false and Gain 0, which equal the field defaults, so the
            // setters see no change and building the grid sends nothing.
            this.MixMatrix = new MixerData[DataStructs.MAX_MIXER_OUTPUT, DataStructs.MAX_MIXER_INPUT];
            for (int inindex = 0; inindex < DataStructs.MAX_MIXER_INPUT; inindex++)
            {
                for (int outindex = 0; outindex < DataStructs.MAX_MIXER_OUTPUT; outindex++)
                {
                    MixerData md = new MixerData();
                    md.InIndex = inindex;
                    md.IPAddr = ipaddr;
                    md.OutIndex = outindex;
                    md.IsOn = false;
                    md.Gain = 0;
                    this.MixMatrix[outindex, inindex] = md;
                }
            }
        }
        /// <summary>
        /// 混音矩阵数据，
        /// </summary>
        public MixerData[,] MixMatrix;
    }

    public class MixerData:BindableObject
    {
        public int InIndex;
        public int OutIndex;
        /// <summary>
        /// dsp设备地址
        /// </summary>
        public IPAddress IPAddr = IPAddress.Parse("127.0.0.1");

        bool isOn = false;

        public bool IsOn
        {
            get => isOn;
            set
            {
                if (isOn != value)
                {
                    isOn = value;
                    sendCmd(MixerPara.Switch);
                    OnPropertyChanged(nameof(IsOn));
                }
            }
        }
        double gain = 0;
        public double Gain
        {
            get => gain;
            set
            {
                // The raw value is checked first, then clamped to -72 to 12 and compared at two
                // decimals. With gain already at 12, setting 20 passes the first check, clamps to
                // 12 and changes nothing.
                if (gain!=value)
                {
                    const int maxLevel = 12;
                    const int minLevel = -72;
                    if (value > maxLevel)
                    {
                        value = maxLevel;
                    }
                    else if (value < minLevel)
                    {
                        value = minLevel;
                    }
                    if(Math.Round(gain,2)!=Math.Round(value,2))
                    {
                        gain = value;
                        sendCmd(MixerPara.Gain);
                        OnPropertyChanged(nameof(Gain));
                    }
                }
            }
        }

        /// <summary>
        /// The first int packs OutIndex into the low 8 bits and InIndex above them: output 5 and
        /// input 3 give 5 | 768 = 773. The packing holds while both indexes stay below 256. Gain is
        /// sent in hundredths, rounded, so -6.5 becomes -650.
        /// </summary>
        private void sendCmd(MixerPara para)
        {
            if (DSPParamCommon.DicDSPParam.ContainsKey(this.IPAddr))
            {
                lock (DSPParamCommon.DicDSPParam[this.IPAddr])
                {
                    if ((bool)DSPParamCommon.DicDSPParam[this.IPAddr].CanSendToDevice)
                    {
                        switch (para)
                        {
                            case MixerPara.Switch:
                                int[] datas = new int[] { (this.OutIndex | (this.InIndex << 8)), (this.IsOn ? 1 : 0) };
                                var msg = new cmd_data(DSPParamCommon.DSPIndex_Matrix, (int)para, -1, datas);
                                CmdManager.SetDspParam(this.IPAddr, msg.ToBytes());
                                break;
                            case MixerPara.Gain:
                                int[] datas2 = new int[] { (this.OutIndex | (this.InIndex << 8)), (int)Math.Round(this.Gain * 100) };
                                var msg2 = new cmd_data(DSPParamCommon.DSPIndex_Matrix, (int)para, -1, datas2);
                                CmdManager.SetDspParam(this.IPAddr, msg2.ToBytes());
                                break;
                        }

                    }
                }
            }
        }
    }
}
