using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    /// <summary>
    /// The main page: the menu of layout pages in the flyout, and in Detail the home page, on
    /// which the navigation service pushes the pages opened from it. A FlyoutPage needs its
    /// Detail before it is shown, hence HomeView here; the navigation service binds it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : FlyoutPage
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
