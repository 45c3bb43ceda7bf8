/*
 * Adds nothing to ViewModelBase, and its parameterless constructor does no work.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Common.Logs.Helper;
using WelriRia.NetHelper;
using Xamarin.Essentials;

namespace WelriRia.Clients.Core.ViewModels
{
    public class DemoViewModel : ViewModelBase
    {
        public DemoViewModel()
        {
        }
    }
}
