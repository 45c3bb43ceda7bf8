/*
 * Numbers the output-channel parameters from 1, like InputPara but with fewer members, each
 * labelled by a Description attribute.
 */
using WelriRia.Extensions;

using System;

namespace WelriRia.Clients.Core.DSPModels
{
    public enum OutputPara
    {
        [Description("增益")]
        Ch_gain = 0x01,
        [Description("静音")]
        Ch_mute,
        [Description("通道名称")]
        Ch_name,
        [DefaultValue((byte)0, typeof(byte))]
        [Description("信号极性")]
        Ch_pol, //0,1,2
        [DefaultValue((byte)0, typeof(byte))]
        [Description("输出水平")]
        Ch_Sens,//00,22hz,27hz20hz,15hz,18hz,12hz,30cut
        [DefaultValue(1.0f, typeof(float))]
        [Description("增益微调")]
        Ch_Step,
        [Description("通道关联")]
        Ch_Link,
        /// <summary>
        /// Set to 9, so value 8 is skipped after Ch_Link at 7, and Ch_Max becomes 10.
        /// </summary>
        [Description("增益最小值")]
        Ch_Min = 9,
        [Description("增益最大值")]
        Ch_Max,
    }
}
