// Stands in for Acr.UserDialogs' IUserDialogs and IProgressDialog, which no registry here
// serves: the alerts and the progress dialog the app shows.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message);

        Task AlertAsync(string message);

        IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show);
    }

    public interface IProgressDialog : IDisposable
    {
        int PercentComplete { get; set; }
    }
}
