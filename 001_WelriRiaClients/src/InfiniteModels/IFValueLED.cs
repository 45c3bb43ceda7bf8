/*
 * LED value model: a label that adds only a map from control property to string.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFValueLED : IFLabel
    {
        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
    }
}
