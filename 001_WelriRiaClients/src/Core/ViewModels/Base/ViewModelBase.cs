using System.Threading.Tasks;
using MvvmHelpers;
using WelriRia.Clients.Core.Services.Dialog;
using WelriRia.Clients.Core.Services.Navigation;

namespace WelriRia.Clients.Core.ViewModels.Base
{
    /// <summary>
    /// Base of every view model: IsBusy and Title come from BaseViewModel; the services come from
    /// the Locator. The navigation service calls InitializeAsync with its parameter once the view
    /// model's page is placed.
    /// </summary>
    public abstract class ViewModelBase : BaseViewModel
    {
        protected readonly IDialogService DialogService;
        protected readonly INavigationService NavigationService;

        public ViewModelBase()
        {
            DialogService = Locator.Instance.Resolve<IDialogService>();
            NavigationService = Locator.Instance.Resolve<INavigationService>();
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.CompletedTask;
        }
    }
}
