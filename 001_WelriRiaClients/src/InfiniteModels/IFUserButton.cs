/*
 * IFUserBase gathers the styling for user-defined controls: border thickness defaulting to 1, font
 * size, colours, title, corner radius, text alignment and a background image. IFUserButton adds
 * the list of custom commands that the button holds.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFUserBase : IFControlBase
    {

        public int MBorderThickness { get; set; } = 1;
        public float FSize { get; set; }
        public string FgColor { get; set; }
        public string BgColor { get; set; }
        public string Title { get; set; }
        public int Corner { get; set; }
        public Enum_TextAlignment TxtAlign { get; set; }
        public BgImage BgImage { get; set; }
    }

    public class IFUserButton : IFUserBase
    {
        public List<CustomCmd> ListCmd { get; set; }
    }
}
