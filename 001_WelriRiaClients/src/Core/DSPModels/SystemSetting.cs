/*
 * Bindable device-wide setting for one DSP that holds the master mute and sends it to the device
 * at the address given to the constructor. A changed Mute is sent before bindings are notified,
 * and only when DSPParamCommon has an entry for that address whose CanSendToDevice is true.
 */
using System.Net;
using Xamarin.Forms;
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;

namespace WelriRia.Clients.Core.DSPModels
{
    public class SystemSetting : BindableObject
    {
        private bool mute;

        public bool Mute
        {
            get { return mute; }
            set
            {
                if (mute != value)
                {
                    mute = value;
                    sendCmd(SystemSettingPara.Mute);
                    OnPropertyChanged(nameof(Mute));
                }
            }
        }

        /// <summary>
        /// Replaced by the constructor argument; it is the key into DicDSPParam.
        /// </summary>
        private IPAddress IPAddr = IPAddress.None;
        public SystemSetting(IPAddress ipaddr)
        {
            IPAddr = ipaddr;
        }
        private void sendCmd(SystemSettingPara para)
        {
            if (DSPParamCommon.DicDSPParam.ContainsKey(IPAddr))
            {
                if ((bool)DSPParamCommon.DicDSPParam[IPAddr].CanSendToDevice)
                {
                    // The system payload carries one value and, unlike Output, no channel index; a
                    // mute is sent as 1 and an unmute as 0.
                    int[] vals = new int[1];

                    switch (para)
                    {
                        case SystemSettingPara.Gain:
                            break;
                        case SystemSettingPara.Mute:
                            vals[0] = (Mute) ? 1 : 0;
                            break;
                    }

                    cmd_data cd = new cmd_data(DSPParamCommon.DSPIndex_System, (int)para, -1, vals);
                    CmdManager.SetDspParam(IPAddr, cd.ToBytes());
                }
            }
        }
    }

}
