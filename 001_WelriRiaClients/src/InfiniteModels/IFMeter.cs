/*
 * Meter model that adds a corner radius, a border size, a direction and a map from control
 * property to string to the base control settings.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;
using WelriRia.Models.DspTemplates;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFMeter : IFControlBase
    {
        public int Corner { get; set; }
        public int MBorderSize { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public Enum_Direction Direction { get; set; }

        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
    }
}
