using System;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// Members carry no explicit values, so each one's number is its position; adding or reordering
    /// members shifts every later value.
    /// </summary>
    public enum EnumDeviceType
    { 
        /// <summary>
        /// 无效
        /// </summary>
        TYPE_NONE,
        /// <summary>
        /// 普通玄关系统
        /// </summary>
        TYPE_NORMAL,
        /// <summary>
        /// 带OLCED屏的版本
        /// </summary>
        TYPE_NCP_OLED,
        /// <summary>
        /// 8k版本
        /// </summary>
        TYPE_NCP_8K,
        /// <summary>
        /// 音频玄关系统
        /// </summary>
        TYPE_44DA,
        /// <summary>
        /// Basic-6接入
        /// </summary>
        TYPE_64D,
        /// <summary>
        /// Basic-2接入
        /// </summary>
        TYPE_32D,
        /// <summary>
        /// 驱动器
        /// </summary>
        TYPE_LP,
        /// <summary>
        /// There`s BEN-PAD or BEN-ROOM Version
        /// </summary>
        TYPE_BEN,
        /// <summary>
        /// 话筒串口版本
        /// </summary>
        TYPE_PCM16,
        /// <summary>
        /// 混音器串口版本
        /// </summary>
        TYPE_POE,
        /// <summary>
        /// These three members sit between TYPE_POE and TYPE_Infinite, so moving them renumbers
        /// everything after them.
        /// </summary>
        TYPE_AD102,
        TYPE_AP3232,
        TYPE_AP0606,
        /// <summary>
        /// 2021-09 新增无限时代
        /// </summary>
        TYPE_Infinite,
        /// <summary>
        /// 回声消除功能
        /// </summary>
        TYPE_4AEC,
        /// <summary>
        /// 2021-09-24 AI智能系统
        /// </summary>
        TYPE_AI
    }
}
