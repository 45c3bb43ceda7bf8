using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelriRia.Clients.Core.Exceptions;
using WelriRia.Clients.Core.Services.Device;
using WelriRia.Clients.Core.Services.File;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Common.Logs.Helper;

namespace WelriRia.Clients.Core.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        private readonly IFileService fileService;
        public HomeViewModel(IFileService fileService)
        {
            this.fileService = fileService;  
        }
        public override async Task InitializeAsync(object navigationData)
        {
            // Connectivity failures are shown to the user as an alert; any other exception is
            // swallowed.
            try
            {
            }
            catch (ConnectivityException cex)
            {
                await DialogService.ShowAlertAsync(cex.Message, "Error", "Ok");
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit path, so the busy flag is cleared even after an error.
                IsBusy = false;
            }
        }
    }
}
