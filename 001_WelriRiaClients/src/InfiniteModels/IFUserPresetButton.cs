/*
 * Preset button model with a title, an action type and a border thickness that defaults to 1.
 */
using WelriRia.Models.Enum;
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFUserPresetButton : IFLabel 
    {
        public Enum_PresetActionType ActionType { get; set; }

        public string Title { get; set; }
        public int MBorderThickness { get; set; } = 1;
    }
}
