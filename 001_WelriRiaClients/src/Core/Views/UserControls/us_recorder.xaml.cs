/*
 * Shows a recorder item whose main frame takes its width and height from a URecorder binding
 * context, and on tap opens the player items screen for that recorder's IPAddr. The
 * binding-context handler stores the URecorder that the tap handler later reads.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Services.Navigation;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.InfiniteModels;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_recorder : ContentView, ILocation
    {
        public int ZIndex { get; set; }
        public float Pt_X { get; set; }
        public float Pt_Y { get; set; }
        /// <summary>
        /// Set on each binding-context change; null when the context is not a URecorder.
        /// </summary>
        URecorder _recorderData;
        public us_recorder()
        {
            InitializeComponent();
            // Subscribing here applies the size each time BindingContext is assigned later.
            registEvent();
        }

        private void registEvent()
        {
            BindingContextChanged += Us_recorder_BindingContextChanged;
        }

        private void Us_recorder_BindingContextChanged(object sender, EventArgs e)
        {
            // A context of any other type gives null, so the frame keeps its current size.
            _recorderData = BindingContext as URecorder;
            if (_recorderData != null)
            {
                frame_main.WidthRequest = _recorderData.MWidth;
                frame_main.HeightRequest = _recorderData.MHeight;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var navService = Locator.Instance.Resolve<INavigationService>();
            // The recorder's IPAddr is the navigation parameter for PlayerItemsViewModel.
            navService.NavigateToAsync<PlayerItemsViewModel>(_recorderData.IPAddr);
        }
    }
}
