/*
 * Owns the menu view model and, when initialized, starts menu setup and navigation to
 * HomeViewModel together. On AnalizeUserDataSuccessed it rebuilds the menu items. It then sends
 * one device-info request for each distinct control IP address found across every page of
 * CommonData.ProjectJsonData.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Common.Logs.Helper;
using WelriRia.NetHelper;
using Xamarin.Essentials;

namespace WelriRia.Clients.Core.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private MenuViewModel menuViewModel;

        public MainViewModel(MenuViewModel menuViewModel)
        {
            this.menuViewModel = menuViewModel;
            registEvent();
        }
        private void registEvent()
        {
            CommonMsgManager.AnalizeUserDataSuccessed += CommonMsgManager_AnalizeUserDataSuccessed;
        }

        private void CommonMsgManager_AnalizeUserDataSuccessed(object sender, NetEventArgs e)
        {
            menuViewModel.InitMenuItems();

            getDeviceInfo();
        }
        private void getDeviceInfo()
        {
            // Holds the addresses already seen, so a shared address is queried only once.
            List<string> ipList = new List<string>();
            foreach (ListDocsItem doc in CommonData.ProjectJsonData.ListDocs)
            {
                foreach (ControlJson item in doc.ListControls)
                {
                    if (string.IsNullOrEmpty(item.IpAddr) || item.IpAddr.Equals("127.0.0.1"))
                        continue;
                    if (ipList.Contains(item.IpAddr))
                        continue;

                    // Added before parsing, so an address that fails TryParse is also skipped when
                    // it repeats.
                    ipList.Add(item.IpAddr);
                    if (IPAddress.TryParse(item.IpAddr, out IPAddress ip))
                    {
                        CmdManager.GetDeviceInfo(ip);
                    }
                }
            }
        }
        public MenuViewModel MenuViewModel
        {
            get { return menuViewModel; }
            set
            {
                menuViewModel = value;
                OnPropertyChanged(nameof(MenuViewModel));
            }
        }

        public override Task InitializeAsync(object navigationData)
        {
            // Both tasks start before either is awaited, and the returned task faults if either
            // one faults.
            return Task.WhenAll(
                menuViewModel.InitializeAsync(navigationData),
                NavigationService.NavigateToAsync<HomeViewModel>()
                );
        }
    }
}
