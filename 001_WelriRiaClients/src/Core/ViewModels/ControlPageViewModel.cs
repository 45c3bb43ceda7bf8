/*
 * Adds no state or behaviour to ViewModelBase: its constructor and its registEvent method are both
 * empty.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Common.Logs.Helper;
using WelriRia.NetHelper;
using Xamarin.Essentials;

namespace WelriRia.Clients.Core.ViewModels
{
    public class ControlPageViewModel : ViewModelBase
    {
        public ControlPageViewModel()
        {

        }

        private void registEvent()
        {
        }
    }
}
