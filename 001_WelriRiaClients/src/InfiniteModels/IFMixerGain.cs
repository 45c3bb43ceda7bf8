/*
 * Mixer gain model: the base control settings plus a background colour string and property
 * bindings.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFMixerGain : IFControlBase
    {
        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
        public string BgColor { get; set; }
    }
}
