/*
 * Shows one UPlayer as a tappable frame: when the binding context changes, the frame is sized from
 * the player's MWidth and MHeight, and a tap navigates to PlayerItemsViewModel with the player's
 * IPAddr. ZIndex, Pt_X and Pt_Y hold placement values for ILocation.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Services.Navigation;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.InfiniteModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_player : ContentView, ILocation
    {
        /// <summary>
        /// Replaced on every binding context change and read by the tap handler.
        /// </summary>
        UPlayer _playerData;
        public int ZIndex { get; set; }
        public float Pt_X { get; set; }
        public float Pt_Y { get; set; }
        public us_player()
        {
            InitializeComponent();
            registEvent();
        }

        void registEvent()
        {
            this.BindingContextChanged += Us_player_BindingContextChanged;
        }

        private void Us_player_BindingContextChanged(object sender, EventArgs e)
        {
            // A context of another type yields null here, so the frame keeps its previous size.
            _playerData = this.BindingContext as UPlayer;
            if (_playerData != null)
            {
                this.frame_main.WidthRequest = _playerData.MWidth;
                this.frame_main.HeightRequest = _playerData.MHeight;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            INavigationService navigationService = Locator.Instance.Resolve<INavigationService>();
            // The navigation task is not awaited, so the tap handler returns before navigation
            // finishes.
            navigationService.NavigateToAsync<PlayerItemsViewModel>(_playerData.IPAddr);
        }
    }
}
