using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Views;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Clients.InfiniteModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Typed project of the last load: its pages and platform.
        /// </summary>
        public static ProjectJson ProjectJsonData = null;

        /// <summary>
        /// The same project as raw tokens, read by control index.
        /// </summary>
        private static JObject UserJObject = null;

        /// <summary>
        /// One view per page of the project, in ListDocs order.
        /// </summary>
        public static List<DetailPageView> DetailPageViewList = new List<DetailPageView>();

        /// <summary>
        /// App settings, saved as defaultConfig.data.
        /// </summary>
        public static DefaultConfig DefaultConfigData = new DefaultConfig();

        /// <summary>
        /// Devices found on the network; its constructor subscribes to device discovery.
        /// </summary>
        private static DSPModels.DeviceListViewModel _deviceListViewModel = new DSPModels.DeviceListViewModel();

        #region Infinite
        /// <summary>
        /// Controls of the page being built.
        /// </summary>
        private static List<ContentView> controlList = new List<ContentView>();

        /// <summary>
        /// Controls of all pages of the project.
        /// </summary>
        private static List<ContentView> mAllControlList = new List<ContentView>();

        /// <summary>
        /// Devices to connect; the value tells whether the connection is open.
        /// </summary>
        private static Dictionary<IPAddress, bool> mListIPAddrs = new Dictionary<IPAddress, bool>();

        /// <summary>
        /// Devices waiting to be reconnected; also the lock for the per-project state.
        /// </summary>
        private static List<IPAddress> mListOffLineIPs = new List<IPAddress>();

        private static List<RedundantGroup> groups = new List<RedundantGroup>();

        private static List<MirrorGroup> mirrorGroups = new List<MirrorGroup>();

        /// <summary>
        /// Meter controls keyed by ip + "|" + module id.
        /// </summary>
        private static Dictionary<string, IMeterReciver> mListMeterControl = new Dictionary<string, IMeterReciver>();

        /// <summary>
        /// Addresses (as text) of reconnects in flight.
        /// </summary>
        private static List<string> mConnectingList = new List<string>();

        private static List<IPAddress> mReconnetSuccessedList = new List<IPAddress>();

        private static List<IPAddress> mReconnetList = new List<IPAddress>();

        private static List<us_checkButton> mInfiniteMutexCheckBtns = new List<us_checkButton>();

        private static List<string> redundantDeviceIpList = new List<string>();

        /// <summary>
        /// Presets waiting to be applied to a device's parameters.
        /// </summary>
        private static Queue<Tuple<InfiniteModels.DSPModels.DSPPreset, List<DSPModuleParam>, string>> mQueueModuleParam = new Queue<Tuple<InfiniteModels.DSPModels.DSPPreset, List<DSPModuleParam>, string>>();

        /// <summary>
        /// Preset buttons keyed by device address text.
        /// </summary>
        private static Dictionary<string, List<us_button>> mPresetList = new Dictionary<string, List<us_button>>();

        private static volatile bool mIsLoadPreseting = false;
        #endregion

        #region NLP
        /// <summary>
        /// Controls of the NLP page being built.
        /// </summary>
        private static List<View> mNlpControlList = new List<View>();

        private static List<us_checkButton> mListMutexCheckBtns = new List<us_checkButton>();

        private static List<us_checkButton> mSkipPageBtns = new List<us_checkButton>();

        private static List<BindView> mAllSerialControls = new List<BindView>();

        private static List<us_userMicPhone> mMicrophoneList = new List<us_userMicPhone>();

        private static List<us_userDeviceStatus> mUserDeviceStatusList = new List<us_userDeviceStatus>();

        /// <summary>
        /// NLP devices to log in.
        /// </summary>
        private static List<IPAddress> mListIp = new List<IPAddress>();
        #endregion
    }
}
