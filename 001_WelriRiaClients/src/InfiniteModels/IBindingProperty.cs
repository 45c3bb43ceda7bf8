/*
 * Contract for a control bound to a DSP module. It is addressed by output and input indices, a
 * module ID and IP addresses with backup and mirror options, and it carries a value range and
 * property-to-string mappings that BindData or SetData fill.
 */
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public interface IBindingProperty
    {
        int OutIndex { get; set; }
        int InIndex { get; set; }
        string ModuelID { get; set; }
        string IPAddr { get; set; }
        bool IsRedundant { get; set; }//是否备机热备
        string BackupIPAddr { get; set; }
        bool IsMirrorImage { get; set; }//是否冗余
        string MirrorImageIPAddr { get; set; }
        /// <summary>
        /// 设备的支持最小值 
        /// </summary>
        float MinValue { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        float MaxValue { get; set; }
        /// <summary>
        /// DSP类型
        /// </summary>
        Enum_DSPModuleType DSPModuleType { get; set; }

        /// <summary>
        /// 功能 属性
        /// </summary>
        Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }

        /// <summary>
        /// BindData takes a BaseParam, while SetData takes an IDSPUserBase model; neither returns a
        /// value.
        /// </summary>
        void BindData(BaseParam baseParam);
        /// <summary>
        /// 快速修改绑定数据
        /// </summary>
        void SetData(IDSPUserBase model);
    }
}
