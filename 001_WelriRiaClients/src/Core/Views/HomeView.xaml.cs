using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    /// <summary>
    /// The home page: shows the layout page its HomeViewModel selects.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
