/*
 * Preset control description whose Preset holds a list of integer preset numbers; both the model
 * and its list may be null.
 */
using System.Collections.Generic;

namespace WelriRia.Clients.Core.NLPModels
{
    public class PresetSelectModel
    {
        public List<int> Presets { get; set; }
    }
    public class NUserPreset : NControlBase
    {
        public PresetSelectModel Preset { set; get; }
    }
}
