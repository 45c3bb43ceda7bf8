/*
 * Holds the parameter sets of the dynamics and processing modules, one BaseParam subclass per
 * module type, made only of NotifyValue properties with no logic of their own. Every value carries
 * a Compile attribute whose StructFieldIndex is a member of that module's own para enum cast to
 * uint. Renaming or reordering a property therefore leaves its index unchanged, while changing the
 * enum member changes it. Switches start as NotifyValue<bool>(false), levels and times as a
 * parameterless NotifyValue<float>, and choice values as NotifyValue<int> built with two int
 * arguments. FIR has no values and carries only what BaseParam gives it.
 */
using System;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// Bypass is the compressor's one switch and starts false; the five floats start from
    /// NotifyValue&lt;float&gt;'s parameterless constructor. Each index comes from CompressPara, so
    /// a new value here takes a new CompressPara member as its index.
    /// </summary>
    [Serializable]
    public class Compressor : BaseParam
    {
        [Compile(StructFieldIndex = (uint)CompressPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)CompressPara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)CompressPara.Ratio)]
        public NotifyValue<float> Ratio { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)CompressPara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)CompressPara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// A float value of the compressor, unrelated to the Gain module class, which holds a
        /// channel list instead.
        /// </summary>
        [Compile(StructFieldIndex = (uint)CompressPara.Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Same shape as Compressor without Gain. Its indices come from ExpanderPara, so they are
    /// independent of the compressor's even where the names match.
    /// </summary>
    [Serializable]
    public class Expander : BaseParam
    {
        [Compile(StructFieldIndex = (uint)ExpanderPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)ExpanderPara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)ExpanderPara.Ratio)]
        public NotifyValue<float> Ratio { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)ExpanderPara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)ExpanderPara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Limiter has no Ratio and no Gain; its four values take their indices from LimiterPara.
    /// </summary>
    [Serializable]
    public class Limiter : BaseParam
    {
        [Compile(StructFieldIndex = (uint)LimiterPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)LimiterPara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)LimiterPara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)LimiterPara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Gate adds Depth and Hold to the threshold and timing values. Hold sits between Depth and
    /// Attack here but after Attack in Ducker; only the GatePara and DuckerPara members decide each
    /// index.
    /// </summary>
    [Serializable]
    public class Gate : BaseParam
    {
        [Compile(StructFieldIndex = (uint)GatePara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GatePara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GatePara.Depth)]
        public NotifyValue<float> Depth { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GatePara.Hold)]
        public NotifyValue<float> Hold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GatePara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GatePara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// AGC has two thresholds, Threshold and TarThreshold, each its own AGCPara member, besides
    /// Ratio, the timing values and Gain.
    /// </summary>
    [Serializable]
    public class AGC : BaseParam
    {
        [Compile(StructFieldIndex = (uint)AGCPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)AGCPara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AGCPara.TarThreshold)]
        public NotifyValue<float> TarThreshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AGCPara.Ratio)]
        public NotifyValue<float> Ratio { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AGCPara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AGCPara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AGCPara.Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Ducker is the only module here with three switches, Bypass, Mute and Switch, each under its
    /// own DuckerPara index and each starting false.
    /// </summary>
    [Serializable]
    public class Ducker : BaseParam
    {
        [Compile(StructFieldIndex = (uint)DuckerPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)DuckerPara.Threshold)]
        public NotifyValue<float> Threshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Depth)]
        public NotifyValue<float> Depth { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Attack)]
        public NotifyValue<float> Attack { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Hold)]
        public NotifyValue<float> Hold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Release)]
        public NotifyValue<float> Release { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DuckerPara.Mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)DuckerPara.Switch)]
        public NotifyValue<bool> Switch { get; set; } = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// Delay keeps the delay twice, as DelayTime and DelayTime_us, under two DelayPara indices.
    /// Nothing in this class converts one to the other, so setting one leaves the other as it was.
    /// </summary>
    [Serializable]
    public class Delay : BaseParam
    {
        [Compile(StructFieldIndex = (uint)DelayPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)DelayPara.DelayTime)]
        public NotifyValue<float> DelayTime { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)DelayPara.DelayTime_us)]
        public NotifyValue<float> DelayTime_us { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Ambient-noise compensation (ContinuitySPL).
    /// </summary>
    [Serializable]
    public class SPL : BaseParam
    {
        /// <summary>
        /// Ten values, all under SPLPara, with Bypass as the only switch. MaxGain and MinGain are
        /// separate floats, and nothing here keeps one below the other.
        /// </summary>
        [Compile(StructFieldIndex = (uint)SPLPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)SPLPara.MaxGain)]
        public NotifyValue<float> MaxGain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.MinGain)]
        public NotifyValue<float> MinGain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.SenseRatio)]
        public NotifyValue<float> SenseRatio { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.UpSpeed)]
        public NotifyValue<float> UpSpeed { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.DownSpeed)]
        public NotifyValue<float> DownSpeed { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.Trim)]
        public NotifyValue<float> Trim { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.NoiseThreshold)]
        public NotifyValue<float> NoiseThreshold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SPLPara.Distance)]
        public NotifyValue<float> Distance { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// A float value of this module like the others, not a reference to any mixer module.
        /// </summary>
        [Compile(StructFieldIndex = (uint)SPLPara.Mixer)]
        public NotifyValue<float> Mixer { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Feedback suppressor.
    /// </summary>
    [Serializable]
    public class NHS : BaseParam
    {
        /// <summary>
        /// Thirteen values under NHSPara: five switches, seven floats and the int FLT_Type. Panic,
        /// Clear_All, Clear_Dynamic and DynamicRecycle are switches alongside Bypass.
        /// </summary>
        [Compile(StructFieldIndex = (uint)NHSPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)NHSPara.Panic)]
        public NotifyValue<bool> Panic { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)NHSPara.Thrs)]
        public NotifyValue<float> Thrs { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.Depth)]
        public NotifyValue<float> Depth { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.Step)]
        public NotifyValue<float> Step { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.Bandwidth)]
        public NotifyValue<float> Bandwidth { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.RecycleTime)]
        public NotifyValue<float> RecycleTime { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.FLT_Freq)]
        public NotifyValue<float> FLT_Freq { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NHSPara.FLT_Gain)]
        public NotifyValue<float> FLT_Gain { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// The module's only int value, built with the two arguments 0 and 0. The int values of
        /// NoiseGenerator, ANS and AFC get 0 and a larger second argument.
        /// </summary>
        [Compile(StructFieldIndex = (uint)NHSPara.FLT_Type)]
        public NotifyValue<int> FLT_Type { get; set; } = new NotifyValue<int>(0, 0);
        /// <summary>
        /// Clear_All and Clear_Dynamic start false like Bypass; DynamicRecycle below is a switch,
        /// separate from the float RecycleTime.
        /// </summary>
        [Compile(StructFieldIndex = (uint)NHSPara.Clear_All)]
        public NotifyValue<bool> Clear_All { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)NHSPara.Clear_Dynamic)]
        public NotifyValue<bool> Clear_Dynamic { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)NHSPara.DynamicRecycle)]
        public NotifyValue<bool> DynamicRecycle { get; set; } = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// Signal generator; Ntype is an Enum_NType value.
    /// </summary>
    [Serializable]
    public class NoiseGenerator : BaseParam
    {
        /// <summary>
        /// Mute starts false; Frequency and Level are floats with their own NoiseGeneratorPara
        /// indices.
        /// </summary>
        [Compile(StructFieldIndex = (uint)NoiseGeneratorPara.Mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        /// <summary>
        /// Built with the arguments 0 and 5.
        /// </summary>
        [Compile(StructFieldIndex = (uint)NoiseGeneratorPara.Ntype)]
        public NotifyValue<int> Ntype { get; set; } = new NotifyValue<int>(0, 5);
        [Compile(StructFieldIndex = (uint)NoiseGeneratorPara.Frequency)]
        public NotifyValue<float> Frequency { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)NoiseGeneratorPara.Level)]
        public NotifyValue<float> Level { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// Noise suppression; Mode is an Enum_ANSMode value (Off switches it off).
    /// </summary>
    [Serializable]
    public class ANS : BaseParam
    {
        /// <summary>
        /// The module's only value: there is no Bypass, so Mode alone carries the module's state.
        /// It is built with 0 and 4.
        /// </summary>
        [Compile(StructFieldIndex = (uint)ANSPara.Mode)]
        public NotifyValue<int> Mode { get; set; } = new NotifyValue<int>(0, 4);
    }

    /// <summary>
    /// Feedback canceller; Type is an AFCType value, Mode an AFCMode value.
    /// </summary>
    [Serializable]
    public class AFC : BaseParam
    {
        /// <summary>
        /// Two int values and no Bypass: Type is built with 0 and 1 and Mode with 0 and 3, each
        /// under its own AFCPara index.
        /// </summary>
        [Compile(StructFieldIndex = (uint)AFCPara.Type)]
        public NotifyValue<int> Type { get; set; } = new NotifyValue<int>(0, 1);
        [Compile(StructFieldIndex = (uint)AFCPara.Mode)]
        public NotifyValue<int> Mode { get; set; } = new NotifyValue<int>(0, 3);
    }

    /// <summary>
    /// FIR filter: its coefficients are not edited from the phone, so it has no values.
    /// </summary>
    [Serializable]
    public class FIR : BaseParam
    {
    }
}
