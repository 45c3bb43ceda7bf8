/*
 * Shows one page of the loaded layout and keeps Title in step with it. The page index comes from a
 * MenuItem passed in at navigation, or is reset to 0 whenever CommonMsgManager raises
 * AnalizeUserDataSuccessed. Both paths end in showSelectedPage, which reads the shared CommonData
 * lists. The toolbar command opens the menu as a popup.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using WelriRia.Clients.Core.Exceptions;
using WelriRia.Clients.Core.Services.Device;
using WelriRia.Clients.Core.Services.File;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.Core.Views;
using WelriRia.Common.Logs.Helper;
using WelriRia.NetHelper;

namespace WelriRia.Clients.Core.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        private readonly IFileService fileService;
        /// <summary>
        /// Indexes both CommonData.DetailPageViewList and CommonData.ProjectJsonData.ListDocs, and
        /// starts at 0.
        /// </summary>
        private int selectedIndex;
        private DetailPageView selectedPage;

        public HomeViewModel(IFileService fileService)
        {
            this.fileService = fileService;  
            // The static event keeps a reference to this instance for as long as the subscription
            // lasts.
            CommonMsgManager.AnalizeUserDataSuccessed += CommonMsgManager_AnalizeUserDataSuccessed;
        }

        /// <summary>
        /// The layout page shown: CommonData.DetailPageViewList[selected], or null while no layout
        /// is loaded.
        /// </summary>
        public DetailPageView SelectedPage
        {
            get { return selectedPage; }
            set { SetProperty(ref selectedPage, value); }
        }

        /// <summary>
        /// The popup menu of the layout's pages (MoreItemMenu), from the toolbar.
        /// </summary>
        public ICommand MoreItemMenuCommand => new Xamarin.Forms.Command(async () => await NavigationService.NavigateToPopupAsync<MenuViewModel>(true));

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Any other navigation data, null included, keeps the previous index.
                if (navigationData is Models.MenuItem menuItem)
                {
                    selectedIndex = menuItem.Index;
                }
                showSelectedPage();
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
                // Runs on every outcome, swallowed exceptions included, so IsBusy is cleared after
                // each call.
                IsBusy = false;
            }
        }

        /// <summary>
        /// A newly loaded layout is shown from its first page.
        /// </summary>
        private void CommonMsgManager_AnalizeUserDataSuccessed(object sender, NetEventArgs e)
        {
            // The bound properties are set on the main thread, whichever thread raised the event.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                selectedIndex = 0;
                showSelectedPage();
            });
        }

        private void showSelectedPage()
        {
            // Only DetailPageViewList's count is checked, so ListDocs must be at least as long.
            // For example, index 3 with 3 views takes the else branch, which clears both the page
            // and the title.
            if (selectedIndex < CommonData.DetailPageViewList.Count)
            {
                SelectedPage = CommonData.DetailPageViewList[selectedIndex];
                Title = CommonData.ProjectJsonData.ListDocs[selectedIndex].PageTitle;
            }
            else
            {
                SelectedPage = null;
                Title = null;
            }
        }
    }
}
