/*
 * Navigation contract keyed by view-model type. It has generic and Type-based overloads, each with
 * or without a parameter, plus back navigation, back-stack trimming and popups.
 */
using WelriRia.Clients.Core.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync();

        /// <summary>
        /// The generic overloads constrain TViewModel to ViewModelBase; the Type-based overloads
        /// have no such compile-time check.
        /// </summary>
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;

        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;

        Task NavigateToAsync(Type viewModelType);

        Task NavigateToAsync(Type viewModelType, object parameter);

        Task NavigateBackAsync();

        Task RemoveLastFromBackStackAsync();

        /// <summary>
        /// Popup弹窗
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <returns></returns>
        Task NavigateToPopupAsync<TViewModel>(bool animate) where TViewModel : ViewModelBase;

        Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate) where TViewModel : ViewModelBase;
    }
}
