/*
 * Extends the label model into a toggle button. It adds border colour, size and thickness, a
 * corner radius, colours for the checked and unchecked states, and bindings keyed by control
 * property. It also holds the command to send, either a system command or a list of custom
 * commands, selected by IsSystemCmd and IsCustomCmd.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFCornerToogleButton : IFLabel
    {
        public string BoderColor { get; set; }
        public string CheckedForeground { get; set; }
        public string CheckBackground { get; set; }
        public string CheckedBackground { get; set; }
        public string CheckedTextColor { get; set; }
        public float Corner { get; set; }
        public int MBorderSize { get; set; } = 1;
        public int MBorderThickness { get; set; } = 1;
        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
      
        public string Title { get; set; }
        public bool IsSystemCmd { get; set; }
        public bool IsCustomCmd { get; set; }

        public SystemCmd SystemCmd { get; set; }
        public List<CustomCmd> ListCmd { get; set; }

    }
}
