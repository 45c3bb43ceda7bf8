// Stands in for Acr.UserDialogs' UserDialogs, which no registry here serves. Instance needs no
// page, so it can be taken before the app shows one. An alert is the current page's DisplayAlert
// (the top modal page, else the application's MainPage), shown on the main thread, so the phone
// shows it as it shows every alert.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogsImpl();
    }

    internal class UserDialogsImpl : IUserDialogs
    {
        public void Alert(string message)
        {
            AlertAsync(message);
        }

        public Task AlertAsync(string message)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                var page = CurrentPage();
                return page == null ? Task.CompletedTask : page.DisplayAlert(null, message, "OK");
            });
        }

        public IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show)
        {
            var dialog = new ProgressDialog(title, onCancel, cancelText);
            if (show)
            {
                dialog.Show();
            }
            return dialog;
        }

        private static Page CurrentPage()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
            {
                return null;
            }
            var modalStack = mainPage.Navigation.ModalStack;
            return modalStack.Count > 0 ? modalStack[modalStack.Count - 1] : mainPage;
        }
    }
}
