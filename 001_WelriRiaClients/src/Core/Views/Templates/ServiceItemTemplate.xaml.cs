/*
 * Xamarin.Forms content view whose layout is loaded from its XAML markup.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Views.Templates
{
    public partial class ServiceItemTemplate : ContentView
    {
        public ServiceItemTemplate()
        {
            // Without this call the view shows none of its XAML content.
            InitializeComponent();
        }
    }
}
