/*
 * Step button model: a label with an integer Step and property bindings. Step has no initializer,
 * so it is 0 unless set.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;
using WelriRia.Models.DspTemplates;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFStepButton : IFLabel
    {
        /// <summary>
        /// 单步
        /// </summary>
        public int Step { set; get; }

        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
    }
}
