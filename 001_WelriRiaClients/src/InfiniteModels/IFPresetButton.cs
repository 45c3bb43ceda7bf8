/*
 * Preset button model that pairs a label with the preset action type, the preset name, and corner,
 * border colour and border size styling.
 */
using WelriRia.Models.DSPTemplates;
using WelriRia.Models.Enum;

namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// 预设功能按键
    /// </summary>
    public class IFPresetButton : IFLabel
    {
        public Enum_PresetActionType ActionType { get; set; }

        #region 按钮属性
        public int Corner { get; set; }
        public string BoderColor { get; set; }
        public string PresetName { get; set; }
        public int MBorderSize { get; set; }        
        #endregion
    }
}
