/*
 * Parameter models for the filter modules: parametric and graphic EQ, high- and low-pass filter,
 * all-pass and crossover. Each value is a NotifyValue tagged [Compile] with its module's parameter
 * code. NotifyData.InitCompileList turns each one into a NotifyValueInfo and appends the list
 * position for values inside Bands or XOverList. DSPModuleParam.SetParam finds a value by its code
 * plus that position, or by -1 for a module-level value, and DSPModuleParam sends its later
 * changes to the device. The band and section lists are filled in InitParam from the module
 * argument count before the base call runs.
 */
using WelriRia.Models.IO;
using System;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// Parametric EQ (also the high and low shelf): ByPassAll and Reset for the module, the other
    /// EQPara values per band.
    /// </summary>
    [Serializable]
    public class PEQ : BaseParam
    {
        /// <summary>
        /// Module-level values carry no item index, so SetParam finds them under the key (code,
        /// -1).
        /// </summary>
        [Compile(StructFieldIndex = (uint)EQPara.ByPassAll)]
        public NotifyValue<bool> ByPassAll { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)EQPara.Reset)]
        public NotifyValue<bool> Reset { get; set; } = new NotifyValue<bool>(false);
        /// <summary>
        /// Each band's values are listed with the band's position appended. A Freq item whose
        /// p_value is "[2,1000]" sets Bands[2].Freq from 1000, and "[[0,100],[1,200]]" sets two
        /// bands in one item.
        /// </summary>
        [Compile]
        public List<EQBand> Bands { get; set; } = new List<EQBand>();

        public override void InitParam(object TParam = null)
        {
            // Adds one band per counted unit. InitCompileList only sees the items present when it
            // runs, so a band added after it ran would get no info, no change event and no way to
            // be set from the device.
            for (int i = 0; i < ModuleArgs.Count(TParam); i++)
            {
                Bands.Add(new EQBand());
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// EQBand is not a BaseParam, so RegistEvent skips it. Its values reach NotifyValueChanged and
    /// SetParam only through the owning PEQ's compile list, keyed by their band index.
    /// </summary>
    [Serializable]
    public class EQBand : NotifyData
    {
        [Compile(StructFieldIndex = (uint)EQPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)EQPara.Freq)]
        public NotifyValue<float> Freq { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)EQPara.Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)EQPara.Q)]
        public NotifyValue<float> Q { get; set; } = new NotifyValue<float>();
        /// <summary>
        /// An Enum_EQType value.
        /// </summary>
        [Compile(StructFieldIndex = (uint)EQPara.EQType)]
        public NotifyValue<int> EQType { get; set; } = new NotifyValue<int>(0, 8);
    }

    /// <summary>
    /// Graphic EQ; GEQPara has the codes of EQPara.
    /// </summary>
    [Serializable]
    public class GEQ : PEQ
    {
    }

    /// <summary>
    /// High-pass or low-pass filter.
    /// </summary>
    [Serializable]
    public class LHFilter : BaseParam
    {
        /// <summary>
        /// Every value of this module sits at the top level, so each is keyed (code, -1) and is set
        /// from a plain scalar p_value.
        /// </summary>
        [Compile(StructFieldIndex = (uint)FilterPara.Bypass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)FilterPara.Ch_FilterType)]
        public NotifyValue<int> FilterType { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)FilterPara.Ch_Level)]
        public NotifyValue<int> Level { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)FilterPara.Ch_Freq)]
        public NotifyValue<float> Freq { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)FilterPara.Ch_Gain)]
        public NotifyValue<float> Gain { get; set; } = new NotifyValue<float>();
    }

    /// <summary>
    /// All-pass filter.
    /// </summary>
    [Serializable]
    public class IIR : BaseParam
    {
        /// <summary>
        /// This is the only compiled value. An IIR item with any other p_id finds no entry, and
        /// setValue ignores it.
        /// </summary>
        [Compile(StructFieldIndex = (uint)IIRPara.ByPass)]
        public NotifyValue<bool> Bypass { get; set; } = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// Crossover: one high and one low section per entry of XOverList.
    /// </summary>
    [Serializable]
    public class XOverCollection : BaseParam
    {
        /// <summary>
        /// Each entry's values carry its index, so the item [1,true] on the HighBypass code sets
        /// XOverList[1].HighBypass.
        /// </summary>
        [Compile]
        public List<XOver> XOverList { get; set; } = new List<XOver>();

        public override void InitParam(object TParam = null)
        {
            // Follows the same order as PEQ: the list is filled first, then the base init runs.
            for (int i = 0; i < ModuleArgs.Count(TParam); i++)
            {
                XOverList.Add(new XOver());
            }
            base.InitParam(TParam);
        }
    }

    /// <summary>
    /// The high and low sections use distinct codes, so an entry's ten values never collide in the
    /// (code, index) lookup.
    /// </summary>
    [Serializable]
    public class XOver : NotifyData
    {
        [Compile(StructFieldIndex = (uint)XOverPara.HighBypass)]
        public NotifyValue<bool> HighBypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)XOverPara.HighFilterType)]
        public NotifyValue<int> HighFilterType { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)XOverPara.HighLevel)]
        public NotifyValue<int> HighLevel { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)XOverPara.HighFreq)]
        public NotifyValue<float> HighFreq { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)XOverPara.HighGain)]
        public NotifyValue<float> HighGain { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)XOverPara.LowBypass)]
        public NotifyValue<bool> LowBypass { get; set; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)XOverPara.LowFilterType)]
        public NotifyValue<int> LowFilterType { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)XOverPara.LowLevel)]
        public NotifyValue<int> LowLevel { get; set; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)XOverPara.LowFreq)]
        public NotifyValue<float> LowFreq { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)XOverPara.LowGain)]
        public NotifyValue<float> LowGain { get; set; } = new NotifyValue<float>();
    }
}
