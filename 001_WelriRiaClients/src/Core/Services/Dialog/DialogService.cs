using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Services.Dialog
{
    /// <summary>
    /// Alerts, confirmations and action sheets shown over the application's main page.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, buttonLabel);
        }

        /// <summary>
        /// Shows the message without waiting for the user; the platform has no toast that closes
        /// itself, so the duration is not used.
        /// </summary>
        public void ShowToast(string message, int duration = 5000)
        {
            UserDialogs.Instance.Alert(message);
        }

        public Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, okLabel, cancelLabel);
        }

        public Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options)
        {
            return SelectActionAsync(message, title, null, options);
        }

        /// <summary>
        /// An action sheet has a title only, so the message is shown as its title when no title
        /// is given.
        /// </summary>
        public Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options)
        {
            return Application.Current.MainPage.DisplayActionSheet(title ?? message, cancelLabel, null, options.ToArray());
        }
    }
}
