/*
 * Channel models shared by view binding and device parameters. HWChanData keeps each bound value
 * in a protected NotifyValue and re-raises its change as PropertyChanged under the wrapping
 * property's name, so views see Name, Gain and the rest as plain properties. The input, output and
 * echo-canceller classes expose those same NotifyValue instances as [Compile] properties under
 * their module's codes, together with values of their own. A value set from a view and one set
 * from the device are therefore the same object, and one change both updates the view and appears
 * in a compile list.
 */
using WelriRia.Models.IO;
using System;
using System.ComponentModel;
using OutputPara = WelriRia.Clients.Core.DSPModels.OutputPara;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// One hardware channel as the views bind it. Name, Gain, Mute, Phase, MinGain and MaxGain are
    /// backed by NotifyValues, which the channel classes below compile with their module's codes;
    /// Level is meter data and is never sent.
    /// </summary>
    [Serializable]
    public class HWChanData : NotifyData, INotifyPropertyChanged
    {
        /// <summary>
        /// The event is not serialized, so view subscribers are not written out with the channel
        /// data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These fields are shared by reference with the subclasses' [Compile] properties.
        /// Replacing one would detach it from the relay handlers added in the constructor and from
        /// any compile info already built on the old instance.
        /// </summary>
        protected NotifyValue<string> name = new NotifyValue<string>("");
        protected NotifyValue<float> gain = new NotifyValue<float>(0f);
        protected NotifyValue<bool> mute = new NotifyValue<bool>(false);
        protected NotifyValue<bool> phase = new NotifyValue<bool>(false);
        /// <summary>
        /// The default gain range is -72 to 12. The input and output channels expose these two
        /// limits as Ch_Min and Ch_Max.
        /// </summary>
        protected NotifyValue<float> minGain = new NotifyValue<float>(-72f);
        protected NotifyValue<float> maxGain = new NotifyValue<float>(12f);
        /// <summary>
        /// Level is a plain float, not a NotifyValue. No subclass compiles it, so meter readings
        /// never enter a compile list and only reach views through PropertyChanged.
        /// </summary>
        private float level = -72f;

        /// <summary>
        /// Relays each value's change under the name the views bind. A device update through ChGain
        /// therefore raises PropertyChanged for Gain.
        /// </summary>
        public HWChanData()
        {
            name.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Name));
            gain.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Gain));
            mute.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Mute));
            phase.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Phase));
            minGain.PropertyChanged += (s, e) => OnPropertyChanged(nameof(MinGain));
            maxGain.PropertyChanged += (s, e) => OnPropertyChanged(nameof(MaxGain));
        }

        /// <summary>
        /// These setters write through to the shared NotifyValue. Whatever change that value raises
        /// comes back through the relay as PropertyChanged for this property.
        /// </summary>
        public string Name { get => name.Value; set => name.Value = value; }
        public float Gain { get => gain.Value; set => gain.Value = value; }
        public bool Mute { get => mute.Value; set => mute.Value = value; }
        public bool Phase { get => phase.Value; set => phase.Value = value; }
        public float MinGain { get => minGain.Value; set => minGain.Value = value; }
        public float MaxGain { get => maxGain.Value; set => maxGain.Value = value; }

        public float Level
        {
            get => level;
            set
            {
                // Raises PropertyChanged only when the reading differs, so a meter frame that
                // repeats the level causes no view update.
                if (level != value)
                {
                    level = value;
                    OnPropertyChanged(nameof(Level));
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// An input channel (InputSource, Gain), with the codes of InputPara.
    /// </summary>
    [Serializable]
    public class ChanInput : HWChanData
    {
        /// <summary>
        /// ChGain, ChMute, ChName, ChPhase, ChMin and ChMax return the base fields rather than new
        /// values, so all six bound values are compiled under InputPara codes. The other values
        /// exist only on the input channel.
        /// </summary>
        [Compile(StructFieldIndex = (uint)InputPara.Ch_gain)]
        public NotifyValue<float> ChGain => gain;
        [Compile(StructFieldIndex = (uint)InputPara.Ch_mute)]
        public NotifyValue<bool> ChMute => mute;
        [Compile(StructFieldIndex = (uint)InputPara.Ch_sensitivity)]
        public NotifyValue<int> Sensitivity { get; } = new NotifyValue<int>(0, 9);
        [Compile(StructFieldIndex = (uint)InputPara.Ch_phant)]
        public NotifyValue<bool> Phant { get; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)InputPara.Ch_InputType)]
        public NotifyValue<int> InputType { get; } = new NotifyValue<int>(0, 5);
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Freq)]
        public NotifyValue<float> Freq { get; } = new NotifyValue<float>();
        /// <summary>
        /// SignalLevel is a compiled value under Ch_Level, separate from the base Level meter
        /// property, which is never compiled.
        /// </summary>
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Level)]
        public NotifyValue<float> SignalLevel { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Name)]
        public NotifyValue<string> ChName => name;
        [Compile(StructFieldIndex = (uint)InputPara.Ch_POL)]
        public NotifyValue<bool> ChPhase => phase;
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Step)]
        public NotifyValue<float> Step { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Link)]
        public NotifyValue<bool> Link { get; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Min)]
        public NotifyValue<float> ChMin => minGain;
        [Compile(StructFieldIndex = (uint)InputPara.Ch_Max)]
        public NotifyValue<float> ChMax => maxGain;
    }

    /// <summary>
    /// An output channel (OutputSource). The Infinite enums have no OutputPara, so these are the
    /// codes of the UDP devices' OutputPara.
    /// </summary>
    [Serializable]
    public class ChanOutput : HWChanData
    {
        /// <summary>
        /// These are the same six shared values as in ChanInput, but under the Core OutputPara
        /// codes brought in by the alias at the top of the file. Changing that alias changes the
        /// code of every output value.
        /// </summary>
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_gain)]
        public NotifyValue<float> ChGain => gain;
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_mute)]
        public NotifyValue<bool> ChMute => mute;
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_name)]
        public NotifyValue<string> ChName => name;
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_pol)]
        public NotifyValue<bool> ChPhase => phase;
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_Sens)]
        public NotifyValue<int> Sens { get; } = new NotifyValue<int>(0, 0);
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_Step)]
        public NotifyValue<float> Step { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_Link)]
        public NotifyValue<bool> Link { get; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_Min)]
        public NotifyValue<float> ChMin => minGain;
        [Compile(StructFieldIndex = (uint)OutputPara.Ch_Max)]
        public NotifyValue<float> ChMax => maxGain;
    }

    /// <summary>
    /// A channel of the echo canceller, with the codes of AECPara.
    /// </summary>
    [Serializable]
    public class ChanAEC : HWChanData
    {
        [Compile(StructFieldIndex = (uint)AECPara.Bypass)]
        public NotifyValue<bool> Bypass { get; } = new NotifyValue<bool>(false);
        /// <summary>
        /// Only mute and name are shared with the base here. Gain, Phase, MinGain and MaxGain still
        /// bind in the views, but they have no AECPara code, so they never appear in this channel's
        /// compile list.
        /// </summary>
        [Compile(StructFieldIndex = (uint)AECPara.Mute)]
        public NotifyValue<bool> ChMute => mute;
        [Compile(StructFieldIndex = (uint)AECPara.NLPLevel)]
        public NotifyValue<int> NLPLevel { get; } = new NotifyValue<int>(0, 2);
        [Compile(StructFieldIndex = (uint)AECPara.ANSMode)]
        public NotifyValue<int> ANSMode { get; } = new NotifyValue<int>(0, 4);
        [Compile(StructFieldIndex = (uint)AECPara.HPFFreq)]
        public NotifyValue<float> HPFFreq { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.ChanName)]
        public NotifyValue<string> ChName => name;
        /// <summary>
        /// AGC_Bypass through AGC_Gain are this class's own values, not base fields. Views that
        /// bind only the HWChanData properties do not see them.
        /// </summary>
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Bypass)]
        public NotifyValue<bool> AGC_Bypass { get; } = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Threshold)]
        public NotifyValue<float> AGC_Threshold { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.AGC_TarThreshold)]
        public NotifyValue<float> AGC_TarThreshold { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Ratio)]
        public NotifyValue<float> AGC_Ratio { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Attack)]
        public NotifyValue<float> AGC_Attack { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Release)]
        public NotifyValue<float> AGC_Release { get; } = new NotifyValue<float>();
        [Compile(StructFieldIndex = (uint)AECPara.AGC_Gain)]
        public NotifyValue<float> AGC_Gain { get; } = new NotifyValue<float>();
    }
}
