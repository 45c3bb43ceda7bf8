// Stands in for Rg.Plugins.Popup's PopupNavigation, which no registry here serves. A pushed
// popup is shown as a modal page through the application's navigation, so it lies over the
// current page and whatever shows pages shows it (Navigation.ModalStack); PopupStack keeps the
// popups in the order they were pushed. PopAsync closes the last pushed popup; with no popup
// open it does nothing, as the callers that close a popup twice expect. Both run on the main
// thread, because the callers also close popups from network events.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        private PopupNavigation()
        {
        }

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { return _popupStack; }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                _popupStack.Add(page);
                await Application.Current.MainPage.Navigation.PushModalAsync(page, animate);
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                if (_popupStack.Count == 0)
                {
                    return;
                }
                var page = _popupStack[_popupStack.Count - 1];
                _popupStack.RemoveAt(_popupStack.Count - 1);
                // The popup may already be gone from the screen (closed with the back key);
                // then only its record goes.
                var navigation = Application.Current.MainPage.Navigation;
                if (navigation.ModalStack.Count > 0 && navigation.ModalStack[navigation.ModalStack.Count - 1] == page)
                {
                    await navigation.PopModalAsync(animate);
                }
            });
        }
    }
}
