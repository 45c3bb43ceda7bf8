/*
 * Text box model that adds property bindings and its own Min and Max limits, separate from the
 * base MinValue and MaxValue.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFTextBoxExt : IFLabel
    {
        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
        public float Max { get; set; }
        public float Min { get; set; }
    }
}
