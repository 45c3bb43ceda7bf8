using System.Collections.ObjectModel;

namespace WelriRia.Clients.Core.Models.Base
{
    /// <summary>
    /// The preset list of one combobox. Guid pairs it with the CurrentPresetItem that shows its
    /// selection.
    /// </summary>
    public class UCombobox
    {
        public string Guid { get; set; }

        public ObservableCollection<ComboboxItem> MyList { get; set; } = new ObservableCollection<ComboboxItem>();
    }
}
