/*
 * Level label model that adds a horizontal alignment stored as an integer and a map from control
 * property to string.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFLevelLabel : IFLabel
    {
        public int MHorizontalAlignment { get; set; }
        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
        public IFLevelLabel() : base()
        {
        }
    }
}
