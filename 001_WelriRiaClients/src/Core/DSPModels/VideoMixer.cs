/*
 * Holds the video routing grid of one device. It uses the same cell layout and index packing as
 * the audio matrix but sends to the video matrix module. Unlike an audio cell, a video cell raises
 * PropertyChanged before it sends. It also stores any changed gain without a two-decimal
 * comparison.
 */
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;
using WelriRia.Clients.InfiniteModels.DSPModels;
using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// 64 by 64 video routing grid, indexed [output, input]; built like the mixing grid but sent to
    /// the video module.
    /// </summary>
    public class VideoMixer
    {
        /// <summary>
        /// 混音矩阵数据，
        /// </summary>
        public VideoMixerData[,] MixMatrix;

        public VideoMixer(IPAddress ipaddr)
        {
            // Building with IsOn false and Gain 0 matches the field defaults, so no cell sends
            // while the grid is created.
            this.MixMatrix = new VideoMixerData[DataStructs.MAX_MIXER_OUTPUT, DataStructs.MAX_MIXER_INPUT];
            for (int inindex = 0; inindex < DataStructs.MAX_MIXER_INPUT; inindex++)
            {
                for (int outindex = 0; outindex < DataStructs.MAX_MIXER_OUTPUT; outindex++)
                {
                    VideoMixerData md = new VideoMixerData();
                    md.InIndex = inindex;
                    md.IPAddr = ipaddr;
                    md.OutIndex = outindex;
                    md.IsOn = false;
                    md.Gain = 0;
                    this.MixMatrix[outindex, inindex] = md;
                }
            }
        }
    }

    public class VideoMixerData : BindableObject
    {
        public int InIndex;
        public int OutIndex;
        /// <summary>
        /// There is no default address. It must be set before IsOn or Gain changes, because
        /// DicDSPParam.ContainsKey throws on a null key.
        /// </summary>
        public IPAddress IPAddr;
        bool isOn = false;

        public bool IsOn
        {
            get => isOn;
            set
            {
                if (isOn != value)
                {
                    isOn = value;
                    OnPropertyChanged(nameof(IsOn));
                    sendCmd(MixerPara.Switch);
                }
            }
        }
        double gain = 0;
        public double Gain
        {
            get => gain;
            set
            {
                // The value is clamped to -72 to 12 after the raw check. With gain at 12, setting
                // 20 stores 12 again and still raises PropertyChanged and sends.
                if (gain != value)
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
                    gain = value;
                    OnPropertyChanged(nameof(Gain));
                    sendCmd(MixerPara.Gain);
                }
            }
        }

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
                                var msg = new cmd_data(DSPParamCommon.DSPIndex_VideoMatrix, (int)para, -1, datas);
                                CmdManager.SetDspParam(this.IPAddr, msg.ToBytes());
                                break;
                            case MixerPara.Gain:
                                // The int cast truncates toward zero instead of rounding, so a
                                // gain of 0.126 is sent as 12 and -0.126 as -12.
                                int[] datas2 = new int[] { (this.OutIndex | (this.InIndex << 8)), (int)(this.Gain * 100) };
                                var msg2 = new cmd_data(DSPParamCommon.DSPIndex_VideoMatrix, (int)para, -1, datas2);
                                CmdManager.SetDspParam(this.IPAddr, msg2.ToBytes());
                                break;
                        }
                    }
                }
            }
        }
    }
}
