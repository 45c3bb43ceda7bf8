/*
 * Numbers the input-channel parameters from 1. Each has a Description attribute, and some carry a
 * typed DefaultValue from WelriRia.Extensions.
 */
using WelriRia.Extensions;

using System;

namespace WelriRia.Clients.Core.DSPModels
{
    public enum InputPara
    {
        [Description("增益")]
        Ch_gain = 0x01,
        [Description("静音")]
        Ch_mute,
        [Description("灵敏度")]
        Ch_sensitivity,
        [DefaultValue((byte)0, typeof(byte))]
        [Description("幻象电源")]
        Ch_phant,
        [DefaultValue((byte)0, typeof(byte))]
        [Description("输入类型")]
        Ch_InputType, // "input"
        [DefaultValue((byte)0, typeof(byte))]
        [Description("滤波器频率")]
        Ch_Freq,//00,22hz,27hz20hz,15hz,18hz,12hz,30cut
        [DefaultValue((byte)0, typeof(byte))]
        [Description("输入水平")]
        Ch_Level,//-18,+4
        [Description("通道名称")]
        Ch_Name,
        [DefaultValue((byte)0, typeof(byte))]
        [Description("信号极性")]
        Ch_POL, //0,1,2
        /// <summary>
        /// Ch_Step is the only member with a float default (1.0); the others with defaults take
        /// byte 0.
        /// </summary>
        [DefaultValue(1.0f, typeof(float))]
        [Description("增益微调")]
        Ch_Step,
        [Description("通道关联")]
        Ch_Link,
        /// <summary>
        /// Pinned to 13, so value 12 is unused after Ch_Link at 11, and Ch_Max follows as 14.
        /// </summary>
        [Description("增益最小值")]
        Ch_Min = 13,
        [Description("增益最大值")]
        Ch_Max,
    }
}
