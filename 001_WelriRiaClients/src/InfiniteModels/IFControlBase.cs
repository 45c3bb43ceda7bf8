/*
 * Holds the settings shared by the control models that derive from it: size, position, stacking
 * order, value range, input and output channel indexes and device addresses. OutIndex and InIndex
 * are virtual, so subclasses can give them their own defaults.
 */
using WelriRia.Common;
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using Xamarin.Forms;
using WelriRia.Models.DspTemplates;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFControlBase : IDSPUserBase, ILocation
    {
        /// <summary>
        /// 远程控制设备的IP地址
        /// </summary>
        public string IPAddr { get; set; } = "127.0.0.1";//底部必需要有地址，默认这个

        public double MWidth { get; set; }
        public double MHeight { get; set; }
        public float Pt_X { get; set; }
        public float Pt_Y { get; set; }
        public int ZIndex { get; set; }

        public string TypeName { get; set; }

        public string ModuelID { get; set; }
        public Enum_DSPModuleType DSPModuleType { get; set; }
        //接收状态
        public virtual int OutIndex { get; set; }
        /// <summary>
        /// 发送状态
        /// </summary>
        public virtual int InIndex { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float Value { get; set; }

        #region 从旧的SkDspUserControl移植过来的属性
        /// <summary>
        /// Redundancy and mirroring each carry their own address, kept alongside IPAddr.
        /// </summary>
        public bool IsRedundant { get; set; }
        public string BackupIPAddr { get; set; }
        public bool IsMirrorImage { get; set; }
        public string MirrorImageIPAddr { get; set; }
        #endregion
    }
}
