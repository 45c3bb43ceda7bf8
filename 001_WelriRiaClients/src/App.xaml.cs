/*
 * Starts the app and runs its background network side. The static constructor builds the service
 * locator, and each instance constructor moves the static message-manager and connectivity
 * handlers from any earlier App onto itself, then opens the splash page. OnStart resets shared
 * data, starts UDP listening and reloads the saved user data and default config. A config upload
 * arrives as numbered packets that reciveConfigData assembles into recDataList while updating
 * syncProgress; showProgressAsync polls that progress, then parses and saves the finished buffer.
 * Listening is restarted and each known device logged in again on resume, on CleanUp and when WiFi
 * appears.
 */
using Xamarin.Forms;
using WelriRia.Clients.Core.ViewModels.Base;
using WelriRia.Clients.Core.Services.Navigation;
using System.Threading.Tasks;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Common.Helpers;
using WelriRia.NetHelper;
using Xamarin.Essentials;
using static WelriRia.NetHelper.DataStructs;
using System;
using System.IO;
using Acr.UserDialogs;
using WelriRia.Clients.Core.Resx;
using System.Linq;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.Core;
using NetEventArgs = WelriRia.NetHelper.NetEventArgs;
using CmdManager = WelriRia.NetHelper.CmdManager;

namespace WelriRia.Clients
{
    public partial class App : Application
    {
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static App()
        {
            // Runs once before any App instance exists, so the locator is built before
            // InitNavigation resolves the navigation service.
            BuildDependencies();
        }

        /// <summary>
        /// Buffer where reciveConfigData assembles an uploaded config; showProgressAsync parses and
        /// saves it once progress reaches 100.
        /// </summary>
        byte[] recDataList = new byte[0];
        /// <summary>
        /// Slot size for every packet except the last; packet seq lands at offset seq * perPackLen.
        /// </summary>
        int perPackLen = 1008;     
        IUserDialogs Dialogs = UserDialogs.Instance;
        /// <summary>
        /// Percent of packets received in the current upload, written by reciveConfigData and
        /// polled by showProgressAsync.
        /// </summary>
        int syncProgress = 0;

        public App()
        {
            InitializeComponent();
            Device.SetFlags(new[] { "RadioButton_Experimental", "Shapes_Experimental" });
            // The handlers sit on static events, so any held by an earlier App are removed before
            // this one adds its own; otherwise each upload or search would be handled twice.
            unregistEvent();
            registEvent();
           //初始化导航服务及参数（发送参数放在OnStart中）
           InitNavigation();
        }

        public App(Core.Services.KeyEventService keyEventService)
        {
            InitializeComponent();
            Device.SetFlags(new[] { "RadioButton_Experimental", "Shapes_Experimental" });
            // Kept in a static field so code outside this instance can reach the key service
            // passed in.
            Core.Services.KeyEventService.myKeyEventService = keyEventService;
            unregistEvent();
            registEvent();
            //初始化导航服务及参数（发送参数放在OnStart中）
            InitNavigation();
        }
        
        /// <summary>
        /// 初始化服务定位器
        /// </summary>
        public static void BuildDependencies()
        {
            Locator.Instance.Build();
        }

        /// <summary>
        /// 初始化导航服务
        /// </summary>
        private Task InitNavigation()
        {
            var navigationService = Locator.Instance.Resolve<INavigationService>();
            // The constructors do not await this task, so construction finishes before the splash
            // navigation completes.
            return navigationService.NavigateToAsync<ExtendedSplashViewModel>();
        }
              

        /// <summary>
        /// 启动App时的方法
        /// </summary>
        protected override void OnStart()
        {
            //初始化数据
            initData();
            //启动udp侦听
            initUDP();
            //初始化默认文件数据
            loadJsonData();
            //加载默认软件配置文件
            loadDefaultConfig();
        }


        /// <summary>
        /// Clears any half-received upload from before, resets the global data and starts receiving
        /// through IFMsgManager.
        /// </summary>
        private void initData()
        {
            syncProgress = 0;
            recDataList = new byte[0];
            //初始化全局数据
            CommonData.InitData();
            IFMsgManager.StartRecieve();
        }

        /// <summary>
        /// This is async void and OnStart does not await it, so loadJsonData and loadDefaultConfig
        /// run while the permission prompt may still be open; the message managers and listener
        /// start only after it is answered.
        /// </summary>
        private async void initUDP()
        {
            await GetNetworkstateAsync();
            // Devices known from before are dropped; the keys of this dictionary later drive the
            // re-login on resume and on WiFi.
            HelperCollection.DicMsgManager.Clear();
            CommonMsgManager.Start(Dispatcher);
            startListen();
        }

        /// <summary>
        /// 申请权限
        /// </summary>
        async System.Threading.Tasks.Task GetNetworkstateAsync()
        {
            var status = await CheckAndRequestPermissionAsync(new Permissions.NetworkState());

            // A denial ends this method the same way a grant does, and initUDP goes on to listen
            // either way.
            if (status != PermissionStatus.Granted)
            {
                // Notify user permission was denied
                return;
            }

        }

        /// <summary>
        /// 检查权限，如果没有权限就申请权限
        /// </summary>
        async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
            where T : Xamarin.Essentials.Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                // The user is prompted only when the permission is not yet granted, and the status
                // returned is then the answer to that prompt.
                status = await permission.RequestAsync();
            }

            return status;
        }

        /// <summary>
        /// 启动侦听
        /// </summary>
        private void startListen()
        {
            // The interface address list is rebuilt on every call because a WiFi change or resume
            // can change it; sendDeviceInfo reports its first entry.
            UDPCollection.MultiNetIpList.Clear();
            UDPCollection.GetMultiNetIp();
            //计算机启动udp侦听          
            FileUDPServer.Instance.Start();
        }        

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only reacts when WiFi is among the active profiles; other network changes do nothing
            // here.
            if (e.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
            {
                startListen();
                //WiFi连接后重新登录
                foreach (var ip in HelperCollection.DicMsgManager.Keys)
                {
                    // State held for a device is cleared before it is logged in to again.
                    if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                    {
                        UDPCollection.DicUDPHelper[ip].Clear();
                    }
                    CmdManager.LoginDev(ip);
                }
            }
        }


        /// <summary>
        /// 注册网络监控事件
        /// </summary>
        private void registEvent()
        {            
            CommonMsgManager.AnalizeUserDataFailed += CommonMsgManager_AnalizeUserDataFailed;//解析用户数据文件失败
            CommonMsgManager.MobileDeviceSearched += CommonMsgManager_MobileDeviceSearched;
            CommonMsgManager.UserFileUploading += CommonMsgManager_UserFileUploading;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            CommonMsgManager.AgreementRejectted += CommonMsgManager_AgreementRejectted;
            // Remembered so that the next App's unregistEvent can detach these exact delegates.
            registeredApp = this;
        }

        /// <summary>
        /// The App whose handlers are on the static events; a new App (the activity recreated)
        /// takes them off it.
        /// </summary>
        static App registeredApp;

        private void CommonMsgManager_AgreementRejectted(object sender, EventArgs e)
        {
            // Ends the whole process at once, without saving any page or state first.
            Environment.Exit(0);
        }

        /// <summary>
        /// 注销网络监控事件
        /// </summary>
        private void unregistEvent()
        {
            // For the first App, registeredApp is null and none of its own handlers are attached
            // yet, so this removal takes nothing off.
            var app = registeredApp ?? this;
            CommonMsgManager.MobileDeviceSearched -= app.CommonMsgManager_MobileDeviceSearched;
            CommonMsgManager.UserFileUploading -= app.CommonMsgManager_UserFileUploading;
            CommonMsgManager.AnalizeUserDataFailed -= app.CommonMsgManager_AnalizeUserDataFailed;
            Connectivity.ConnectivityChanged -= app.Connectivity_ConnectivityChanged;
            CommonMsgManager.AgreementRejectted -= app.CommonMsgManager_AgreementRejectted;
        }

        /// <summary>
        /// 解析用户数据文件失败
        /// </summary>
        private async void CommonMsgManager_AnalizeUserDataFailed(object sender, WelriRia.NetHelper.NetEventArgs e)
        {
            await Dialogs.AlertAsync(AppResources.tip_FailedParseData);
        }

        /// <summary>
        /// 遥控器正在上传用户数据
        /// </summary>
        private void CommonMsgManager_UserFileUploading(object sender, NetEventArgs e)
        {
            reciveConfigData(e);
        }

        /// <summary>
        /// 搜索设备请求回复
        /// </summary>
        private void CommonMsgManager_MobileDeviceSearched(object sender, NetEventArgs e)
        {
            sendDeviceInfo(e);
        }

        /// <summary>
        /// 向服务器发送移动设备信息
        /// </summary>
        private void sendDeviceInfo(NetEventArgs e)
        {
            var deviceinfo = new mobile_deviceInfo();

            var info = DeviceDisplay.MainDisplayInfo;
            deviceinfo.width = (float)info.Width;
            deviceinfo.height = (float)info.Height;
            deviceinfo.density = (float)info.Density;
            deviceinfo.device_name = Xamarin.Essentials.DeviceInfo.Name;
            deviceinfo.devcie_idom = (byte)DeviceHelper.GetIdom();
            deviceinfo.device_platform = (byte)DeviceHelper.GetPlatform();
            deviceinfo.manufactuers = Xamarin.Essentials.DeviceInfo.Manufacturer;
            deviceinfo.system_version = Xamarin.Essentials.DeviceInfo.VersionString;
            // The list is filled by startListen; when it is empty, ipaddr is left unset.
            if (UDPCollection.MultiNetIpList.Count > 0)
            {
                deviceinfo.ipaddr = UDPCollection.MultiNetIpList[0].ip.GetAddressBytes();
            }
            // The reply goes back to the IP and port that the search came from.
            ServerCmdManager.SendDeviceInfo(e.IP, deviceinfo, e.port);
        }

        /// <summary>
        /// 接收配置文件
        /// </summary>        
        private void reciveConfigData(NetEventArgs e)
        {
            try
            {
                // tag carries the total packet count, tag2 this packet's sequence number and obj
                // its bytes; a packet missing any of them is dropped.
                if (e.tag2 != null && e.tag != null && e.obj != null)
                {
                    byte[] buff = (byte[])e.obj;
                    int totalPacks = Int32.Parse(e.tag.ToString());
                    int seq = Int32.Parse(e.tag2.ToString());
                    // Empty transfers and out-of-range sequence numbers are ignored.
                    if (totalPacks > 0 && seq >= 0 && seq < totalPacks)
                    {
                        // Bytes taken by all the full packets before the last one; for example, 3
                        // packets give 2 * 1008 = 2016. The checked arithmetic makes a huge count
                        // throw instead of wrapping, and the catch below swallows that exception.
                        int bodyLen = checked((totalPacks - 1) * perPackLen);
                        // A packet before the last that is longer than one slot would overrun its
                        // slot, so it is dropped.
                        if (seq < totalPacks - 1 && buff.Length > perPackLen)
                        {
                            return;
                        }
                        // Packet 0 starts a new transfer: the buffer is sized for the full slots
                        // and the progress dialog is started without awaiting it.
                        if (seq == 0)
                        {
                            if (totalPacks == 1)
                            {
                                // A single-packet transfer has no full slots; its only packet is
                                // appended below.
                                recDataList = new byte[0];
                            }
                            else
                            {
                                recDataList = new byte[bodyLen];
                            }                            
                            //只能在主线程上使用UI控件
                            showProgressAsync(AppResources.tip_synchronizing);
                        }
                        else if (recDataList.Length < bodyLen)
                        {
                            // A later packet is dropped when the buffer was never sized for this
                            // transfer, for example after a cancel has emptied it.
                            return;
                        }
                        if (seq < totalPacks - 1)
                        {
                            // Full packets are copied into fixed slots, so after packet 0 they may
                            // arrive in any order.
                            Array.ConstrainedCopy(buff, 0, recDataList, seq * perPackLen, buff.Length);
                        }
                        else if (seq == totalPacks - 1)
                        {
                            // The last packet is appended after the slots and may be shorter than
                            // one slot; with 3 packets and a 500-byte last packet, the buffer ends
                            // at 2016 + 500 = 2516 bytes.
                            recDataList = recDataList.Take(bodyLen).Concat(buff).ToArray();
                        }

                        // For example, seq 0, 1 and 2 of 3 give 33, 66 and 100; reaching 100 on
                        // the last packet is what lets showProgressAsync finish.
                        syncProgress = (int)Math.Floor(((seq + 1) * 1f / totalPacks * 100));
                        // Each accepted packet is acknowledged to its sender with its total and
                        // sequence number.
                        ServerCmdManager.ResponseConfigDataUpload(e.IP, totalPacks, seq, e.port);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        private async Task showProgressAsync(String title)
        {
            var cancelled = false;
            // Cancel only sets a flag that the loop checks; it does not stop the transfer itself.
            using (var dlg = Dialogs.Progress(title, () => { cancelled = true; }, AppResources.cancel, true))
            {
                // Copies syncProgress into the dialog every 10 ms until it reaches 100 or the user
                // cancels.
                while (!cancelled && dlg.PercentComplete < 100)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(10));
                    dlg.PercentComplete = syncProgress;
                }
                if (!cancelled && dlg.PercentComplete == 100)
                {
                    //接收成功后进行数据解析                          
                    if (CommonData.AnalizeUserData(recDataList))
                    {
                        // Only data that parses is written to disk, so defaultUser.data holds the
                        // last upload that parsed.
                        saveJsonData(recDataList);
                    }
                }
                if (cancelled)
                {
                    // Emptying the buffer makes later non-zero packets of the cancelled transfer
                    // fail the length check in reciveConfigData.
                    recDataList = new byte[0];
                }
            }
        }


        /// <summary>
        /// 保存Json文件
        /// </summary>
        /// <param name="data"></param>
        private void saveJsonData(byte[] data)
        {
            try
            {                
                // This is the same file that loadJsonData reads at start, so the next launch
                // reloads this upload.
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "defaultUser.data");
                File.WriteAllBytes(filePath, data);
            }
            catch (Exception e)
            {
                Dialogs.Alert(e.Message);
            }
        }

        /// <summary>
        /// 启动时读取已保存的Json文件
        /// </summary>
        private void loadJsonData()
        {
            try
            {              
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "defaultUser.data");
                if (File.Exists(filePath))
                {
                    //读取文件
                    byte[] data = File.ReadAllBytes(filePath);
                    if (data != null)
                    {
                        // The parse result is not checked when the app starts.
                        CommonData.AnalizeUserData(data);                        
                    }
                }
            }
            catch (Exception e)
            {
                Dialogs.Alert(e.Message);
            }
        }

        /// <summary>
        /// 加载默认配置文件，参考dsprointerApp模式
        /// </summary>
        private void loadDefaultConfig()
        {
            try
            {
                // Set whenever the Privacy popup should be shown.
                bool isSaveConfig = false;
                var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "defaultConfig.data");
                if (File.Exists(filePath))
                {
                    //读取文件
                    string data = File.ReadAllText(filePath);
                    if (!String.IsNullOrEmpty(data))
                    {
                        // A stored config replaces the in-memory defaults, and the popup shows
                        // only while its IsFirstLoad is still true.
                        CommonData.DefaultConfigData = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Models.DefaultConfig>(data);
                        if (CommonData.DefaultConfigData.IsFirstLoad == true)
                        {                           
                            isSaveConfig = true;
                        }
                    }
                    else
                    {
                        //启动后写入默认值
                        data = Newtonsoft.Json.JsonConvert.SerializeObject(CommonData.DefaultConfigData);
                        // An empty file is overwritten with the current in-memory defaults and
                        // treated as a first start.
                        File.WriteAllText(filePath, data);
                        isSaveConfig = true;
                    }
                }
                else
                {
                    //启动后写入默认值(软件默认语言是简体中文)
                    CommonData.DefaultConfigData.IsFirstLoad = true;
                    // The new file is written with IsFirstLoad true, so the popup keeps appearing
                    // on later starts until something stores it as false.
                    CommonData.DefaultConfigData.DefaultLanguage = Core.Models.EnumLanguage.CN_HANS;
                    string data = Newtonsoft.Json.JsonConvert.SerializeObject(CommonData.DefaultConfigData);
                    File.WriteAllText(filePath, data);
                    isSaveConfig = true;
                }
                if (isSaveConfig)
                {
                    // The popup is pushed without awaiting, so OnStart returns while it is still
                    // shown.
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Core.Views.Privacy());
                }
            }
            catch (Exception e)
            {
                Dialogs.Alert(e.Message);
            }
        }

        protected override void CleanUp()
        {
            // Performs the same restart-and-relogin steps as OnResume and the WiFi handler.
            startListen();
            //重新登录设备
            foreach (var ip in HelperCollection.DicMsgManager.Keys)
            {
                if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                {
                    UDPCollection.DicUDPHelper[ip].Clear();
                }
                CmdManager.LoginDev(ip);
            }
        }

        protected override void OnResume()
        {
            // When the app resumes, the listener is restarted and every known device is logged in
            // again.
            startListen();
            //重新登录设备
            foreach (var ip in HelperCollection.DicMsgManager.Keys)
            {
                if (UDPCollection.DicUDPHelper.ContainsKey(ip))
                {
                    UDPCollection.DicUDPHelper[ip].Clear();
                }
                CmdManager.LoginDev(ip);
            }
        }
    }
}
