/*
 * Parameter models for the mixing modules: a matrix mixer, a router and two automixers. The matrix
 * types size their arrays from two module argument counts, inputs and outputs, and implement
 * IRouter. IRouter lets DSPModuleParam.SetParam turn an [in,out,v] item into the flat index
 * in*OutputNum+out, the same index NotifyData.InitCompileList gives each 2-D array cell. The
 * automixers keep master values at module level and one channel object per list entry, whose
 * values are keyed by the entry index. Every type builds its collections in InitParam before the
 * base call.
 */
using WelriRia.Models.IO;
using System;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// Matrix mixer: crosspoint switch and gain indexed [in,out], mutes per input and output.
    /// </summary>
    [Serializable]
    public class MainMixer : BaseParam, IRouter
    {
        /// <summary>
        /// OutputNum must stay equal to the arrays' second dimension. InitCompileList flattens
        /// cells using the array's own width, while SetParam uses OutputNum, so a mismatch sends
        /// device values to the wrong crosspoint.
        /// </summary>
        public int InputNum { get; set; }
        public int OutputNum { get; set; }
        /// <summary>
        /// The default empty arrays yield no compile infos, so there are no settable crosspoints
        /// until InitParam has run.
        /// </summary>
        [Compile(StructFieldIndex = (uint)MixerPara.IsPointAuto)]
        public NotifyValue<bool>[,] MixMatrix { get; set; } = new NotifyValue<bool>[0, 0];
        /// <summary>
        /// Holds one gain per crosspoint [in,out]. With 4 inputs and 2 outputs, the item [3,1,-6]
        /// maps to flat index 3*2+1 = 7, the index InitCompileList gave InputGain[3,1].
        /// </summary>
        [Compile(StructFieldIndex = (uint)MixerPara.Gain)]
        public NotifyValue<float>[,] InputGain { get; set; } = new NotifyValue<float>[0, 0];
        /// <summary>
        /// This array is one-dimensional, so it is handled as a list: the item [i,v] addresses
        /// input i directly, with no OutputNum scaling.
        /// </summary>
        [Compile(StructFieldIndex = (uint)MixerPara.MuteIn)]
        public NotifyValue<bool>[] InputMute { get; set; } = new NotifyValue<bool>[0];
        /// <summary>
        /// Works the same way for outputs: [j,v] addresses output j, where j runs from 0 to
        /// OutputNum-1.
        /// </summary>
        [Compile(StructFieldIndex = (uint)MixerPara.MuteOut)]
        public NotifyValue<bool>[] OutputMute { get; set; } = new NotifyValue<bool>[0];

        public override void InitParam(object TParam = null)
        {
            // The count read with index 0 becomes InputNum, and the one read with index 1 becomes
            // OutputNum. A count of 0 leaves an empty array and no values for that side.
            InputNum = ModuleArgs.Count(TParam, 0);
            OutputNum = ModuleArgs.Count(TParam, 1);
            MixMatrix = new NotifyValue<bool>[InputNum, OutputNum];
            InputGain = new NotifyValue<float>[InputNum, OutputNum];
            InputMute = new NotifyValue<bool>[InputNum];
            OutputMute = new NotifyValue<bool>[OutputNum];
            // Every cell gets its own NotifyValue. A null cell matches none of addCompileValue's
            // cases, so it would be skipped and could never be set.
            for (int i = 0; i < InputNum; i++)
            {
                InputMute[i] = new NotifyValue<bool>(false);
                for (int j = 0; j < OutputNum; j++)
                {
                    MixMatrix[i, j] = new NotifyValue<bool>(false);
                    InputGain[i, j] = new NotifyValue<float>(0f);
                }
            }
            // Output mutes need their own loop because OutputNum may differ from InputNum.
            for (int j = 0; j < OutputNum; j++)
            {
                OutputMute[j] = new NotifyValue<bool>(false);
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// Router: one crosspoint switch per [in,out].
    /// </summary>
    [Serializable]
    public class Router : BaseParam, IRouter
    {
        public int InputNum { get; set; }
        public int OutputNum { get; set; }
        /// <summary>
        /// Uses the IsPointSolo code of MixerPara, where MainMixer uses IsPointAuto, with the same
        /// [in,out] flattening through OutputNum.
        /// </summary>
        [Compile(StructFieldIndex = (uint)MixerPara.IsPointSolo)]
        public NotifyValue<bool>[,] MixMatrix { get; set; } = new NotifyValue<bool>[0, 0];

        public override void InitParam(object TParam = null)
        {
            InputNum = ModuleArgs.Count(TParam, 0);
            OutputNum = ModuleArgs.Count(TParam, 1);
            // The array is rebuilt from the arguments on each call, and earlier cell instances are
            // dropped.
            MixMatrix = new NotifyValue<bool>[InputNum, OutputNum];
            for (int i = 0; i < InputNum; i++)
            {
                for (int j = 0; j < OutputNum; j++)
                {
                    MixMatrix[i, j] = new NotifyValue<bool>(false);
                }
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// Gating automixer: master values plus the Ch_* values of each channel.
    /// </summary>
    [Serializable]
    public class GateMixer : BaseParam
    {
        /// <summary>
        /// Master values sit at module level and are keyed (code, -1), so a plain scalar p_value
        /// sets them.
        /// </summary>
        [Compile(StructFieldIndex = (uint)GateMixerPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GateMixerPara.LastOn)]
        public NotifyValue<bool> LastOn { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Hold)]
        public NotifyValue<float> Hold { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GateMixerPara.OffGain)]
        public NotifyValue<float> OffGain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GateMixerPara.Sensitivity)]
        public NotifyValue<float> Sensitivity { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GateMixerPara.NomAtten)]
        public NotifyValue<bool> NomAtten { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.NomNum)]
        public NotifyValue<int> NomNum { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)GateMixerPara.NoiseThreshold)]
        public NotifyValue<float> NoiseThreshold { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// Channel values carry their list index. On the Ch_Gain code, the p_value "[[0,-3],[2,0]]"
        /// sets ChanList[0].Gain and ChanList[2].Gain in one item.
        /// </summary>
        [Compile]
        public List<GateMixerChan> ChanList { get; set; } = new List<GateMixerChan>();

        public override void InitParam(object TParam = null)
        {
            // Adds one channel per counted unit. As in the other list modules, the list must be
            // filled before the compile list is built, or the channels would have no infos.
            for (int i = 0; i < ModuleArgs.Count(TParam); i++)
            {
                ChanList.Add(new GateMixerChan());
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// GateMixerChan is not a BaseParam, so its values raise NotifyValueChanged only through the
    /// owning GateMixer's compile list.
    /// </summary>
    [Serializable]
    public class GateMixerChan : NotifyData
    {
        [Compile(StructFieldIndex = (uint)GateMixerPara.Ch_Auto)]
        public NotifyValue<bool> Auto { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Ch_Mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Ch_Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)GateMixerPara.Ch_Priority)]
        public NotifyValue<int> Priority { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)GateMixerPara.Ch_Default)]
        public NotifyValue<bool> Default { get; set; } = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// Gain-sharing automixer: master values plus the Ch_* values of each channel.
    /// </summary>
    [Serializable]
    public class SharingMixer : BaseParam
    {
        /// <summary>
        /// Masters and channels use separate SharingMixerPara codes. A master value is found under
        /// index -1, a channel value under its position in ChanList.
        /// </summary>
        [Compile(StructFieldIndex = (uint)SharingMixerPara.ByPass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Master_mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Master_gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Master_slope)]
        public NotifyValue<float> Slope { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Master_response)]
        public NotifyValue<float> Response { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// A list of channels keyed by index: the item [1,true] on the Ch_mute code sets
        /// ChanList[1].Mute.
        /// </summary>
        [Compile]
        public List<SharingMixerChan> ChanList { get; set; } = new List<SharingMixerChan>();

        public override void InitParam(object TParam = null)
        {
            // The list is filled before the base call, following the same rule as GateMixer.
            for (int i = 0; i < ModuleArgs.Count(TParam); i++)
            {
                ChanList.Add(new SharingMixerChan());
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// Holds four values per channel, each keyed by its code plus the channel's position in
    /// ChanList.
    /// </summary>
    [Serializable]
    public class SharingMixerChan : NotifyData
    {
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Ch_automatic)]
        public NotifyValue<bool> Automatic { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Ch_mute)]
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Ch_gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)SharingMixerPara.Ch_priority)]
        public NotifyValue<int> Priority { get; set; } = new NotifyValue<int>(0, 0);
    }
}
