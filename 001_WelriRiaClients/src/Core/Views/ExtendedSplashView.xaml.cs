/*
 * Code-behind for a content page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    public partial class ExtendedSplashView : Xamarin.Forms.ContentPage
    {
        public ExtendedSplashView()
        {
            InitializeComponent();
        }
    }
}
