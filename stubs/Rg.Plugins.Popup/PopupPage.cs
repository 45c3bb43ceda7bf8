// Stands in for Rg.Plugins.Popup's PopupPage, which no registry here serves. A popup is a
// ContentPage that PopupNavigation shows over the current page. CloseWhenBackgroundIsClicked
// (default true) tells whoever shows the page whether a tap outside the popup closes it.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }
    }
}
