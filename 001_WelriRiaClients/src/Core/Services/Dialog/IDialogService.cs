/*
 * Contract for user dialogs: alerts, timed toasts, yes/no confirmation, and picking one string
 * from a list of options.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriRia.Clients.Core.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
        void ShowToast(string message, int duration = 5000);
        Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel);
		Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options);
		/// <summary>
		/// Overload that adds a cancelLabel; the other SelectActionAsync takes none.
		/// </summary>
		Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options);
	}
}
