/*
 * Scrolls ItemsListView to an item announced by the static CommonMsgManager event, and tracks the
 * bound PlayerItemsViewModel. Subscriptions are made in the constructor, dropped on disappearing
 * and remade on appearing, where the view model is disposed and then restored.
 */
using System.ComponentModel;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.NetHelper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    [DesignTimeVisible(false)]
    public partial class PlayerItemsPage : ContentPage
    {
        /// <summary>
        /// Null until a PlayerItemsViewModel is bound.
        /// </summary>
        PlayerItemsViewModel _viewModel;
        public PlayerItemsPage()
        {
            InitializeComponent();
            registEvent();
        }

        private void registEvent()
        {
            // A static event holds this page until the handler is removed.
            CommonMsgManager.ScollToPlayItem += CommonMsgManager_ScollToPlayItem;
            this.BindingContextChanged += PlayerItemsPage_BindingContextChanged;
        }

        private void unregistEvent()
        {
            CommonMsgManager.ScollToPlayItem -= CommonMsgManager_ScollToPlayItem;
            this.BindingContextChanged -= PlayerItemsPage_BindingContextChanged;
        }

        private void PlayerItemsPage_BindingContextChanged(object sender, System.EventArgs e)
        {
            _viewModel = this.BindingContext as PlayerItemsViewModel;
        }

        /// <summary>
        /// The sender is the item to scroll to.
        /// </summary>
        private void CommonMsgManager_ScollToPlayItem(object sender, System.EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            // Scrolling is marshalled to the main thread.
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                ItemsListView.ScrollTo(sender, ScrollToPosition.Center, true);
            });
        }

        protected override void OnDisappearing()
        {
            this.unregistEvent();
            this._viewModel?.Dispose();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Unsubscribing first keeps a single handler attached, since the constructor already
            // subscribed.
            this.unregistEvent();
            this.registEvent();
            if (this._viewModel != null)
            {
                this._viewModel.Restore();
            }
            base.OnAppearing();
        }

        private void ibtn_sound_Clicked(object sender, System.EventArgs e)
        {

        }
    }
}
