/*
 * Slider model that adds a direction, property bindings, the thumb background's width and height,
 * and background and foreground colour strings. Its range and current value come from the base
 * MinValue, MaxValue and Value.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;
using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFSliderExt : IFControlBase
    {
        /// <summary>
        /// 方向
        /// </summary>
        public Enum_Direction Direction { get; set; }

        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
        public float ThumbBackGroudWidth { get; set; }
        public float ThumbBackGroudHeight { get; set; }
        public string BgColor { get; set; }
        public string FgColor { get; set; }
    }
}
