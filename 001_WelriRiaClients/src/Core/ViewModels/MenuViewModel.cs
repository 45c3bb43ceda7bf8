using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.ViewModels.Base;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.ViewModels
{
    /// <summary>
    /// The menu of layout pages, shared by the flyout and the popup menu: one item per page of
    /// the loaded layout; selecting one shows that page on the home page.
    /// </summary>
    public class MenuViewModel : ViewModelBase
    {
        private ObservableCollection<Models.MenuItem> menuItems = new ObservableCollection<Models.MenuItem>();
        private ProjectJson shownProject;
        private int selectedIndex;

        public ObservableCollection<Models.MenuItem> MenuItems
        {
            get { return menuItems; }
            set
            {
                menuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }

        public ICommand MenuItemSelectedCommand => new Command<Models.MenuItem>(async (item) => await SelectMenuItem(item));

        public override Task InitializeAsync(object navigationData)
        {
            InitMenuItems();

            return base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Builds the items from CommonData.ProjectJsonData (none while no layout is loaded). A
        /// newly loaded layout is shown from its first page, so its first item is the selected one.
        /// </summary>
        public void InitMenuItems()
        {
            if (shownProject != CommonData.ProjectJsonData)
            {
                shownProject = CommonData.ProjectJsonData;
                selectedIndex = 0;
            }

            MenuItems.Clear();
            if (shownProject == null)
                return;

            for (int i = 0; i < shownProject.ListDocs.Count; i++)
            {
                MenuItems.Add(new Models.MenuItem
                {
                    Title = shownProject.ListDocs[i].PageTitle,
                    Index = i,
                    // The menu labels' default font size (MenuConfig).
                    FontSize = 14,
                    IsEnabled = true,
                    IsSelected = i == selectedIndex,
                    ViewModelType = typeof(HomeViewModel)
                });
            }
        }

        private async Task SelectMenuItem(Models.MenuItem item)
        {
            if (item.IsEnabled)
            {
                foreach (var menuItem in MenuItems)
                {
                    menuItem.IsSelected = false;
                }
                item.IsSelected = true;
                selectedIndex = item.Index;

                await NavigationService.NavigateToAsync(item.ViewModelType, item);

                // A tap in the popup menu closes it.
                var popupStack = PopupNavigation.Instance.PopupStack;
                if (popupStack.Count > 0 && popupStack[popupStack.Count - 1].BindingContext == this)
                {
                    await PopupNavigation.Instance.PopAsync();
                }

                if (item.AfterNavigationAction != null)
                {
                    await item.AfterNavigationAction();
                }
            }
        }
    }
}
