/*
 * Code-behind for a popup page whose layout comes entirely from its compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreItemMenu : PopupPage
    {
        public MoreItemMenu()
        {
            // Builds the XAML content, so named elements are set only after this call.
            InitializeComponent();

        }
    }
}
