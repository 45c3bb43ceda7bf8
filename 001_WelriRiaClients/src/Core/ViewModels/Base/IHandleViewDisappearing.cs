using Xamarin.Forms;
using System.Threading.Tasks;

namespace WelriRia.Clients.Core.ViewModels.Base
{
    // Contract for ViewModels that need to handle the 
    // Disappearing event in the view's codebehind
    public interface IHandleViewDisappearing
    {
        /// <summary>
        /// Runs when the view disappears and receives that view.
        /// </summary>
        Task OnViewDisappearingAsync(VisualElement view);
    }
}
