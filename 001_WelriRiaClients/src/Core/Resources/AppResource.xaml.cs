/*
 * Declares a resource dictionary that fills itself by calling InitializeComponent when
 * constructed, with the unused-private-member analyzer warning switched off for this file.
 */
#pragma warning disable IDE0051 

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelriRia.Clients.Core.Views.Base;
using WelriRia.Clients.Core.Views.Controls;
using WelriRia.Clients.Core.Views.FloatingLabelEntry;
using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.Views;
using WelriRia.Clients.Core.Views.UserControls;

namespace WelriRia.Clients.Core.Resources
{
    public partial class AppResources : ResourceDictionary
    {
        public AppResources()
        {
            InitializeComponent();
        }
    }
}
