using Xamarin.Forms;
using System.Threading.Tasks;

namespace WelriRia.Clients.Core.ViewModels.Base
{
    // Contract for ViewModels that need to handle the 
    // Appearing event in the View CodeBehind
    public interface IHandleViewAppearing
    {
        /// <summary>
        /// Runs when the view appears and receives that view.
        /// </summary>
        Task OnViewAppearingAsync(VisualElement view);
    }
}
