using WelriRia.Clients.Core.Models.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models
{
    public class UButton : UText
    {
        /// <summary>
        /// Commands sent in order on a click; null for buttons that send none.
        /// </summary>
        public ObservableCollection<CustomCmd> ListCmd { get; set; }

        public bool IsCustomCmd => ListCmd != null && ListCmd.Count > 0;

        /// <summary>
        /// With IsPresetCmd, a click loads scene CPreset on IPAddr.
        /// </summary>
        public bool IsPresetCmd { get; set; }
        public int CPreset { get; set; }
    }

    public class UCheckButton : UText
    {
        private Color checkedForeground;
        private Color checkedBackground;

        public Color CheckedForeground
        {
            get => checkedForeground;
            set {
                checkedForeground = value;
                OnPropertyChanged(nameof(CheckedForeground));
            }
        }
        public Color CheckedBackground
        {
            get => checkedBackground;
            set {
                checkedBackground = value;
                OnPropertyChanged(nameof(CheckedBackground));
            }
        }

        /// <summary>
        /// A system command toggles a channel or crosspoint of the device in SystemCmd.
        /// </summary>
        public bool IsSystemCmd { get; set; }
        public SystemCmd SystemCmd { get; set; }
        public SystemCmd systemCmd => SystemCmd;

        /// <summary>
        /// Custom commands are sent on checking, on unchecking, and (ListCmdGet) to read the state
        /// back after a login.
        /// </summary>
        public bool IsCustomCmd => ListCmdChecked.Count > 0 || ListCmdUnChecked.Count > 0 || ListCmdGet.Count > 0;
        public List<CustomCmd> ListCmdChecked { get; } = new List<CustomCmd>();
        public List<CustomCmd> ListCmdUnChecked { get; } = new List<CustomCmd>();
        public List<CustomCmd> ListCmdGet { get; } = new List<CustomCmd>();
    }

    public class USkipButton : UCheckButton
    {
    }
}
