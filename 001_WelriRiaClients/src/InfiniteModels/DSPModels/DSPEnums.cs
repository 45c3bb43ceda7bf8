/*
 * Holds the numeric codes that the DSP model types share: a router shape, value and port kinds,
 * link-state and error codes, generator and echo-canceller options, and one parameter enum per
 * module type. Every parameter enum whose name ends in Para starts at 1, and each later member
 * counts up by one until an explicit value resets the count. Some of them restart partway through
 * to split one module's parameters into groups, so check each member's real integer before sending
 * or matching a code.
 */
namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// Nothing here ties the size of MixMatrix to InputNum or OutputNum, so whoever implements this
    /// must keep the matrix dimensions and the two counts in step.
    /// </summary>
    public interface IRouter
    {
        int InputNum { get; set; }
        int OutputNum { get; set; }
        NotifyValue<bool>[,] MixMatrix { get; set; }
    }

    /// <summary>
    /// The members take the implicit values 0 to 3 in the order listed.
    /// </summary>
    public enum EValueType
    {
        INT,
        FLOAT,
        STRING,
        BOOL
    }

    /*
* 音频通道状态。
*/
    public enum PortType
    {
        RX, //音频输入通道
        TX, //音频输出通道
        LOGICAL_RX, //虚拟输入通道
        LOGICAL_TX //虚拟输出通道
    }
    /**
* 命令处理链路状态切换码类型
*/
    public enum ECmdCodeType
    {
        CMDCODE_UNLINK = 0, //断开连接
        CMDCODE_LOCAL_ACTIVE, /* 本地活跃命令 */
        CMDCODE_REMOTE_ACTIVE, /* 远程活跃命令，与以上的一样，但不需要发送cmd_active_begin命令 */
        CMDCODE_FORCE_LOCAL_ACTIVE, /* 强制发送本地活跃命令*/
        CMDCODE_FORCE_REMOTE_ACTIVE, /* 强制远程活跃命令*/
        CMDCODE_SYNC_FILES, /* 进入同步文件命令*/
        /// <summary>
        /// The codes count up from CMDCODE_UNLINK = 0, so CMDCODE_SYNC_FILES is 5 and CMDCODE_MAX
        /// is 6, which equals the number of real codes.
        /// </summary>
        CMDCODE_MAX
    };

    public enum Enum_NType
    {
        ANALOG = 0,
        SINWAVE = 1,
        WHITENOISE = 2,
        PINKNOISE = 3,
        NETA = 4,
        NETB = 5,
    }

    public enum Enum_NLPLevel
    {
        NlpConservative = 0,
        NlpModerate = 1,
        NlpAggressive = 2
    }
    public enum Enum_ANSMode
    {
        Mild = 0,
        Medium = 1,
        Aggressive = 2,
        Max = 3,
        /// <summary>
        /// Off has the highest value, 4, which is above Max = 3, so comparing values does not order
        /// the modes by strength.
        /// </summary>
        Off = 4
    }
    public enum Enum_Sensitivity
    {
        /// <summary>
        /// The values are written out from 0 to 9, and the stored integer is the position in the
        /// list.
        /// </summary>
        SENZERO = 0,
        SEN_4dBu = 1,
        SEN_M_10dBV = 2,
        SEN_M_18dBu = 3,
        SEN_M_24dBu = 4,
        SEN_M_30dBu = 5,
        SEN_M_36dBu = 6,
        SEN_M_42dBu = 7,
        SEN_M_48dBu = 8,
        SEN_M_54dBu = 9,
    }

    public enum ANSPara
    {
        Mode = 0x01
    }

    public enum AFCPara
    {
        Type = 0x01,
        /// <summary>
        /// Mode follows Type = 0x01, so it is 2.
        /// </summary>
        Mode
    }

    public enum AFCType
    {
        AUTO, MANU
    }
    public enum AFCMode
    {
        MUSIC_BIG, MUSIC_SMALL, VOICE_BIG, VOICE_SMALL
    }

    public enum Enum_EQType
    {
        eq_lpf, eq_hpf, eq_bpf_pq, eq_bpf_zero, eq_notch, eq_apf, eq_peaking_eq, eq_lowshelf, eq_highshelf
    }

    /// <summary>
    /// Counting starts at 1, so the sync-in-progress state is 2 and sync-complete is 3; no member
    /// has the value 0, so default(ErrState) is not a named state.
    /// </summary>
    public enum ErrState
    {
        /**
        *心跳超时
        */
        ERR_DS_HEARTBEAT_TIMEOUT = 1,
        /**
        *正在同步文件数据中.
        */
        ERR_DS_SYNC_FILE_DATA_ING,
        /**
        *文件数据同步完成
        */
        ERR_DS_SYNC_FILE_DATA_COMPLETE,
    };
    public enum GatePara
    {
        Bypass = 0x01,
        Threshold,
        Depth,
        Hold,
        Attack,
        Release
    }

    public enum IIRPara
    {
        ByPass = 0x01,
    }

    public enum MixerPara
    {
        Switch = 0x01,
        Gain,
        Delay,
        MuteIn,
        MuteOut,
        IsPointAuto,
        IsPointSolo,
        IsPointMute
    }
    /// <summary>
    /// 滤波器参数
    /// </summary>
    public enum FilterPara
    {
        Bypass = 0x01,
        Ch_FilterType,
        Ch_Level,
        Ch_Freq,
        Ch_Gain
    };
    public enum SPLPara
    {
        Bypass = 0x01,
        MaxGain,
        MinGain,
        SenseRatio,
        UpSpeed,
        DownSpeed,
        Trim,
        NoiseThreshold,
        Distance,
        /// <summary>
        /// The values run from Bypass = 1 through Mixer = 10.
        /// </summary>
        Mixer
    }
    public enum NoiseGeneratorPara
    {
        Mute=0x01,
        Ntype,
        Frequency,
        Level
    }

    public enum SystemSettingPara
    {
        Gain=0x01,
        Mute
    }


    public enum EnumNoiseType
    {
        /// <summary>
        /// These values match the SINWAVE, WHITENOISE and PINKNOISE values in Enum_NType (1, 2 and
        /// 3), but this enum has no member for 0.
        /// </summary>
        SINEWAVE = 1,
        WHITE = 2,
        PINK = 3
    }

    public enum EQPara
    {
        /// <summary>
        /// EQPara and GEQPara have the same names with the same values, from ByPassAll = 1 through
        /// Reset = 7, so a bare number cannot tell them apart.
        /// </summary>
        ByPassAll = 0x0001,
        Bypass,
        Freq,
        Gain,
        Q,
        EQType,
        Reset
    }

    public enum GEQPara
    {
        ByPassAll = 0x0001,
        Bypass,
        Freq,
        Gain,
        Q,
        EQType,
        Reset
    }

    public enum MeterPara
    {
        HoldTime = 0x0001,
        AwaysHold
    }
    public enum NHSPara
    {
        Bypass = 0x01,
        Panic,
        Thrs,
        Depth,
        Step,
        Bandwidth,
        RecycleTime,
        FLT_Freq,
        FLT_Gain,
        FLT_Type,
        Clear_All,
        Clear_Dynamic,
        /// <summary>
        /// The values count from 1 to 13, so DynamicRecycle is 13.
        /// </summary>
        DynamicRecycle
    }


    public enum AECPara
    {
        Bypass = 1,
        Mute,
        NLPLevel,
        ANSMode,
        HPFFreq,
        ChanName,
        /// <summary>
        /// The AGC group runs from 7 to 13, so each value here is the AGCPara value of the same
        /// name plus 6; for example, AGC_Gain = 13 matches AGCPara.Gain = 7.
        /// </summary>
        AGC_Bypass,
        AGC_Threshold,
        AGC_TarThreshold,
        AGC_Ratio,
        AGC_Attack,
        AGC_Release,
        AGC_Gain
    }



    public enum InputPara
    {
        Ch_gain = 1,
        Ch_mute,
        Ch_sensitivity,
        Ch_phant,
        Ch_InputType,
        Ch_Freq,
        Ch_Level,
        Ch_Name,
        Ch_POL,
        Ch_Step,
        Ch_Link,
        /// <summary>
        /// Ch_Link is 11, and Ch_Min is set to 13, so 12 has no name and Ch_Max is 14.
        /// </summary>
        Ch_Min = 13,
        Ch_Max
    }

    public enum HighLowShelfPara
    {
        HighBypass = 0x01,
        HighFreq,
        HighQ,
        HighGain,
        /// <summary>
        /// The high-shelf codes are 1 to 4 and the low-shelf codes start at 0x11 = 17, so each low
        /// code is its high code plus 0x10.
        /// </summary>
        LowBypass = 0x11,
        LowFreq,
        LowQ,
        LowGain,
    }
    public enum XOverPara
    {
        HighBypass = 0x01,
        HighFilterType,
        HighLevel,
        HighFreq,
        HighGain,
        /// <summary>
        /// The same split applies here: the high codes run from 1 to 5 and the low codes from 17 to
        /// 21.
        /// </summary>
        LowBypass = 0x11,
        LowFilterType,
        LowLevel,
        LowFreq,
        LowGain,
    }

    public enum CompressPara
    {
        Bypass = 0x01,
        Threshold,
        Ratio,
        Attack,
        Release,
        Gain
    }
    public enum ExpanderPara
    {
        Bypass = 0x01,
        Threshold,
        Ratio,
        Attack,
        Release
    }

    public enum GateMixerPara
    {
        Bypass = 0x01,
        Mute,
        Gain,
        LastOn,
        Hold,
        OffGain,
        Sensitivity,
        NomAtten,
        NomNum,
        Ch_Auto,
        Ch_Mute,
        Ch_Gain,
        Ch_Priority,
        Ch_Default,
        /// <summary>
        /// The count runs from Bypass = 1, so NoiseThreshold is 15.
        /// </summary>
        NoiseThreshold
    }

    public enum SharingMixerPara
    {
        ByPass = 0x01,
        Master_mute,
        Master_gain,
        Master_slope,
        Master_response,
        Ch_automatic,
        Ch_mute,
        Ch_gain,
        Ch_priority
    }



    public enum LimiterPara
    {
        Bypass = 0x01,
        Threshold,
        /// <summary>
        /// Threshold is 2 and Attack is set to 4, so 3 has no name and Release is 5.
        /// </summary>
        Attack=4,
        Release
    }

    public enum AGCPara
    {
        Bypass = 0x01,
        Threshold,
        TarThreshold,
        Ratio,
        Attack,
        Release,
        Gain
    }

    public enum DuckerPara
    {
        Bypass = 0x01,
        Threshold,
        Depth,
        Attack,
        Hold,
        Release,
        Gain,
        Mute,
        Switch
    }


    public enum DelayPara
    {
        Bypass = 0x01,
        DelayTime,
        /// <summary>
        /// DelayTime is 2 and DelayTime_us is 3.
        /// </summary>
        DelayTime_us
    }
}
