using System.Collections.Generic;
using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.NLPModels
{
    /// <summary>
    /// Layout, style and device fields every NLP control of the layout file carries.
    /// BgColor and BgImage are never null, even when the layout says null, since the builders
    /// read them without a check.
    /// </summary>
    public class NControlBase
    {
        public string IPAddr { get; set; }
        public int InIndex { get; set; }
        public int OutIndex { get; set; }
        public int ZIndex { get; set; }
        public float Pt_X { get; set; }
        public float Pt_Y { get; set; }
        public double MWidth { get; set; }
        public double MHeight { get; set; }
        public Enum_ControlType ControlType { get; set; }
        public Enum_TextAlignment TxtAlign { get; set; }
        public int Corner { get; set; }
        public int MBorderThickness { get; set; }
        public string SkipPageID { get; set; }
        public string Title { get; set; }
        public float FSize { get; set; }
        public string FgColor { get; set; }
        private string bgColor = "";
        public string BgColor
        {
            get => bgColor;
            set => bgColor = value ?? "";
        }
        private BgImage bgImage = new BgImage();
        public BgImage BgImage
        {
            get => bgImage;
            set => bgImage = value ?? new BgImage();
        }
        public string BorderColor { get; set; }
    }

    public class NUserButton : NControlBase
    {
        public List<CustomCmd> ListCmd { get; set; } = new List<CustomCmd>();
    }
}
