/*
 * Each NavigateToAsync overload ends in InternalNavigateToAsync, which chooses where the page goes
 * from what MainPage is at that moment. Popups use a separate table and go through
 * PopupNavigation. NavigateBackAsync and RemoveLastFromBackStackAsync act on whichever navigation
 * page CurrentNavigationPage finds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.Core.Views;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Services.Navigation
{
    /// <summary>
    /// Shows the view of a view model: creates the page from the tables below, binds it to the
    /// view model from the Locator, places it, then runs the view model's InitializeAsync.
    /// The splash and MainView become the application's MainPage; under MainView the pages go on
    /// the flyout's Detail navigation page, whose first page is MainView's HomeView.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Keys are view-model types. A type missing here makes the indexer in
        /// InternalNavigateToAsync throw KeyNotFoundException before any page changes.
        /// </summary>
        private readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>
        {
            { typeof(ExtendedSplashViewModel), typeof(ExtendedSplashView) },
            { typeof(MainViewModel), typeof(MainView) },
            { typeof(HomeViewModel), typeof(HomeView) },
            { typeof(DemoViewModel), typeof(DemoView) },
            { typeof(PlayerItemsViewModel), typeof(PlayerItemsPage) },
        };

        /// <summary>
        /// Every view listed here must derive from PopupPage, because NavigateToPopupAsync casts
        /// the created page to it.
        /// </summary>
        private readonly Dictionary<Type, Type> _popupMappings = new Dictionary<Type, Type>
        {
            { typeof(MenuViewModel), typeof(MoreItemMenu) },
        };

        protected Application CurrentApplication
        {
            get { return Application.Current; }
        }

        public Task InitializeAsync()
        {
            return NavigateToAsync<MainViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return InternalNavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return InternalNavigateToAsync(viewModelType, parameter);
        }

        /// <summary>
        /// Under MainView this pops the flyout's Detail stack. When there is no navigation page,
        /// nothing happens.
        /// </summary>
        public async Task NavigateBackAsync()
        {
            NavigationPage navigationPage = CurrentNavigationPage();
            if (navigationPage != null)
            {
                await navigationPage.PopAsync();
            }
        }

        public Task RemoveLastFromBackStackAsync()
        {
            NavigationPage navigationPage = CurrentNavigationPage();
            // With stack [Home, A, B], stack.Count - 2 is 1, so A is removed and going back from B
            // lands on Home. The Count > 1 check keeps the index valid.
            if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                var stack = navigationPage.Navigation.NavigationStack;
                navigationPage.Navigation.RemovePage(stack[stack.Count - 2]);
            }
            return Task.CompletedTask;
        }

        public Task NavigateToPopupAsync<TViewModel>(bool animate) where TViewModel : ViewModelBase
        {
            return NavigateToPopupAsync<TViewModel>(null, animate);
        }

        public async Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate) where TViewModel : ViewModelBase
        {
            Page page = CreatePage(typeof(TViewModel), _popupMappings[typeof(TViewModel)]);
            await PopupNavigation.Instance.PushAsync((PopupPage)page, animate);
            // Initialization runs after the push, so the popup is already showing. MenuViewModel
            // is a single instance, so the same menu is initialized again each time.
            await ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        private async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            Type viewType = _mappings[viewModelType];
            Page page;

            // These two replace the whole MainPage, and any navigation stack under it is dropped.
            if (viewType == typeof(ExtendedSplashView) || viewType == typeof(MainView))
            {
                page = CreatePage(viewModelType, viewType);
                CurrentApplication.MainPage = page;
            }
            else if (CurrentApplication.MainPage is MainView mainView)
            {
                // A page of the type already shown is shown again with the new parameter, not
                // created anew (HomeView shows one layout page at a time, and a layout page can
                // have one parent only).
                NavigationPage detailPage = (NavigationPage)mainView.Detail;
                // Only the top page of the Detail stack is compared. For example, picking a menu
                // item while HomeView is on top reuses that HomeView, and only InitializeAsync
                // runs with the new item.
                if (detailPage.CurrentPage.GetType() == viewType)
                {
                    page = detailPage.CurrentPage;
                    // MainView's own HomeView has only the view model it inherits from MainView.
                    if (page.BindingContext == null || page.BindingContext.GetType() != viewModelType)
                    {
                        // HomeViewModel is not registered as a single instance, so Resolve gives a
                        // new view model here.
                        page.BindingContext = Locator.Instance.Resolve(viewModelType);
                    }
                }
                else
                {
                    page = CreatePage(viewModelType, viewType);
                    await detailPage.PushAsync(page);
                }
                // Closes the flyout after a menu selection.
                mainView.IsPresented = false;
            }
            else
            {
                page = CreatePage(viewModelType, viewType);
                if (CurrentApplication.MainPage is NavigationPage navigationPage)
                {
                    await navigationPage.PushAsync(page);
                }
                else
                {
                    // With no navigation page yet, the new page becomes the root of a fresh
                    // NavigationPage.
                    CurrentApplication.MainPage = new NavigationPage(page);
                }
            }

            // Runs in every branch once the page is placed, using the page's current
            // BindingContext.
            await ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        private NavigationPage CurrentNavigationPage()
        {
            if (CurrentApplication.MainPage is FlyoutPage flyoutPage)
            {
                // A Detail that is not a NavigationPage gives null, and the back-stack methods
                // then do nothing.
                return flyoutPage.Detail as NavigationPage;
            }
            return CurrentApplication.MainPage as NavigationPage;
        }

        private Page CreatePage(Type viewModelType, Type viewType)
        {
            // The view needs a public parameterless constructor, or Activator.CreateInstance
            // throws.
            Page page = (Page)Activator.CreateInstance(viewType);
            page.BindingContext = Locator.Instance.Resolve(viewModelType);
            return page;
        }
    }
}
