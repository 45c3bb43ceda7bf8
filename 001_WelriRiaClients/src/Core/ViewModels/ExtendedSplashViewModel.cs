/*
 * Runs the navigation service's own startup when it is initialized, and reports itself busy for as
 * long as that startup is awaited.
 */
using System.Threading.Tasks;
using WelriRia.Clients.Core.Services.Navigation;
using WelriRia.Clients.Core.ViewModels.Base;

namespace WelriRia.Clients.Core.ViewModels
{
    public class ExtendedSplashViewModel : ViewModelBase
    {
        public override async Task InitializeAsync(object navigationData)
        {
            IsBusy = true;

            await NavigationService.InitializeAsync();

            IsBusy = false;
        }
    }
}
