/*
 * Builds the channel-based DSP modules. Each builds its channel list from the InitParam argument
 * and writes meter readings into that list. ModuleArgs reads the channel count from the argument's
 * text and fills a list with that many new objects of the module's channel type. It also copies
 * readings onto channels by position. Every InitParam here replaces the whole list before calling
 * base.InitParam with the same argument, and ReceiveMeter changes only Level.
 */
using System;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// Reads the InitParam argument: "128" is a channel count, "128|128" inputs|outputs.
    /// </summary>
    internal static class ModuleArgs
    {
        /// <summary>
        /// Splits the argument's text on '|' and parses the requested part. Null becomes "", so it,
        /// any part that is not an integer, or a part past the end all give 0. For "128|64", part 0
        /// gives 128 and part 1 gives 64.
        /// </summary>
        public static int Count(object tParam, int part = 0)
        {
            var parts = (tParam?.ToString() ?? "").Split('|');
            return parts.Length > part && int.TryParse(parts[part], out int count) ? count : 0;
        }

        public static List<HWChanData> Channels<T>(object tParam) where T : HWChanData, new()
        {
            var list = new List<HWChanData>();
            // Count is re-read on each pass and only part 0 is used, so "128|64" yields 128
            // channels; a count of 0 or below yields an empty list.
            for (int i = 0; i < Count(tParam); i++)
            {
                list.Add(new T());
            }
            return list;
        }

        /// <summary>
        /// One meter reading per channel, in channel order.
        /// </summary>
        public static void SetLevels(List<HWChanData> channels, float[] data)
        {
            // Stops at the shorter of the two: with 3 readings and 5 channels, channels 0 to 2 get
            // new levels, 3 and 4 keep theirs, and extra readings are dropped.
            for (int i = 0; i < data.Length && i < channels.Count; i++)
            {
                channels[i].Level = data[i];
            }
        }
    }

    /// <summary>
    /// Analog, Dante, USB and AEC inputs.
    /// </summary>
    [Serializable]
    public class InputSource : BaseParam
    {
        [Compile]
        public List<HWChanData> ChanInputList { get; set; } = new List<HWChanData>();

        public override void InitParam(object TParam = null)
        {
            // The new list replaces the old one, so channel objects held from before are no longer
            // in it; names follow list position, IN1 to INn.
            ChanInputList = ModuleArgs.Channels<ChanInput>(TParam);
            for (int i = 0; i < ChanInputList.Count; i++)
            {
                ChanInputList[i].Name = "IN" + (i + 1);
            }
            base.InitParam(TParam);
        }

        public override void ReceiveMeter(float[] data)
        {
            ModuleArgs.SetLevels(ChanInputList, data);
        }
    }

    /// <summary>
    /// Analog, Dante and USB outputs.
    /// </summary>
    [Serializable]
    public class OutputSource : BaseParam
    {
        [Compile]
        public List<HWChanData> ChanOutputList { get; set; } = new List<HWChanData>();

        public override void InitParam(object TParam = null)
        {
            ChanOutputList = ModuleArgs.Channels<ChanOutput>(TParam);
            for (int i = 0; i < ChanOutputList.Count; i++)
            {
                ChanOutputList[i].Name = "OUT" + (i + 1);
            }
            base.InitParam(TParam);
        }

        public override void ReceiveMeter(float[] data)
        {
            ModuleArgs.SetLevels(ChanOutputList, data);
        }
    }

    /// <summary>
    /// Adds nothing: channels, naming and meter handling come from InputSource.
    /// </summary>
    [Serializable]
    public class ARMInput : InputSource
    {
    }

    [Serializable]
    public class ARMOutput : OutputSource
    {
    }

    /// <summary>
    /// Gain and mute per channel, with the input codes.
    /// </summary>
    [Serializable]
    public class Gain : BaseParam
    {
        [Compile]
        public List<HWChanData> ChanInputList { get; set; } = new List<HWChanData>();

        public override void InitParam(object TParam = null)
        {
            // Unlike InputSource, this gives its channels no names.
            ChanInputList = ModuleArgs.Channels<ChanInput>(TParam);
            base.InitParam(TParam);
        }

        public override void ReceiveMeter(float[] data)
        {
            ModuleArgs.SetLevels(ChanInputList, data);
        }
    }

    /// <summary>
    /// Level meters; the channels only carry the readings.
    /// </summary>
    [Serializable]
    public class Meter : BaseParam
    {
        [Compile(StructFieldIndex = (uint)MeterPara.HoldTime)]
        public NotifyValue<float> HoldTime { get; set; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)MeterPara.AwaysHold)]
        public NotifyValue<bool> AwaysHold { get; set; } = new NotifyValue<bool>(false);

        /// <summary>
        /// Carries no Compile attribute, unlike the channel lists of the other modules and Meter's
        /// own two values.
        /// </summary>
        public List<HWChanData> ChanMeterList { get; set; } = new List<HWChanData>();

        public override void InitParam(object TParam = null)
        {
            ChanMeterList = ModuleArgs.Channels<HWChanData>(TParam);
            base.InitParam(TParam);
        }

        public override void ReceiveMeter(float[] data)
        {
            ModuleArgs.SetLevels(ChanMeterList, data);
        }
    }

    /// <summary>
    /// Echo canceller, one set of AECPara values per channel.
    /// </summary>
    [Serializable]
    public class AEC : BaseParam
    {
        [Compile]
        public List<HWChanData> ChanInputList { get; set; } = new List<HWChanData>();

        public override void InitParam(object TParam = null)
        {
            // The channels are ChanAEC objects, but the list keeps the name ChanInputList, which
            // us_label reads for AEC through aec.ChanInputList.
            ChanInputList = ModuleArgs.Channels<ChanAEC>(TParam);
            base.InitParam(TParam);
        }

        public override void ReceiveMeter(float[] data)
        {
            ModuleArgs.SetLevels(ChanInputList, data);
        }
    }
}
