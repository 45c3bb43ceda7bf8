/*
 * Models one networked DSP device for data binding: each property setter stores its value and
 * raises PropertyChanged with the property's name. A device is built either from an IP address
 * alone or from a devInfo record, whose raw bytes are turned into addresses, a hyphenated MAC
 * string and a trimmed version string. ConnectDev and DisConnectDev drive the session through
 * CmdManager and the per-address MsgManager kept in HelperCollection.DicMsgManager, while
 * DevManager tracks online devices. StartPuls manages heartbeats: it replaces the MThread workers
 * in a locked list and hooks the MsgManager pulse event, so each pulse for this address reaches
 * the newest worker.
 */
using WelriRia.NetHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Timers;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// 设备对象类
    /// </summary>
    public class DSPDevice : INotifyPropertyChanged
    {
        #region - "字段与属性" -

        int devNo;//设备编号
        int scene;//场景号
        int ipType;//ip类型
        IPAddress ipaddr;//设备ip地址
        IPAddress netmask;//子网掩码
        IPAddress gateway;//网关
        string macaddr;//mac地址
        string name;//设备名称
        int ssid;//ssid
        /// <summary>
        /// Public field behind DevMaster; assigning it directly skips the DevMaster change
        /// notification.
        /// </summary>
        public bool dev_master;//是否是设备主机
        IPAddress dm_ipaddr;//设备主机ip地址
        public byte tag;//连接tag值
        public int localtx;//本地输出通道个数
        public int localrx;//本地输入个数
        public int dantetx;//dante输出通道个数
        public int danterx;//dante输入通道个数
        /// <summary>
        /// Backing field of Version; writing it directly raises no PropertyChanged, unlike going
        /// through the Version property.
        /// </summary>
        public string version;//设备平台版本号
        public int sourceIndex;//本地输入通道按键的状态 1为按下状态 0 为弹起状态
        public string conTag;//连接设备的标记
        public byte dspType;//芯片类型
        public Enum_ProductType DeviceType;//device type
        private bool ccSwitch;//开关模式

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; setters pass their property name
        /// as a literal string, so renaming a property means updating that string too or bound
        /// views stop refreshing.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool CCSwitch
        {
            get { return ccSwitch; }
            set
            {
                ccSwitch = value;
                this.NotifyPropertyChanged("CCSwitch");
            }
        }

        /// <summary>
        /// 是否是设备主机
        /// </summary>
        public bool DevMaster
        {
            get { return dev_master; }
            set
            {
                dev_master = value;
                this.NotifyPropertyChanged("DevMaster");
            }
        }

        /// <summary>
        /// 设备主机 IP
        /// </summary>
        public IPAddress DmIpaddr
        {
            get { return dm_ipaddr; }
            set
            {
                dm_ipaddr = value;
                this.NotifyPropertyChanged("DmIpaddr");
            }
        }

        private Int32 udpPort;//远程端口号

        /// <summary>
        /// 远程端口号
        /// </summary>
        public Int32 UDPPort
        {
            get { return udpPort; }
            set
            {
                udpPort = value;
                this.NotifyPropertyChanged("UDPPort");
            }
        }
        #endregion

        /// <summary>
        /// 是否在线
        /// </summary>
        private bool isOnline = false;

        /// <summary>
        /// 当时判断是否存在路由回复的计时器,循环进行请求
        /// </summary>
        public System.Timers.Timer _timerLogin = new System.Timers.Timer();

        /// <summary>
        /// Always yields an empty string; nothing in this class produces an error text.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// 在设备重启更新或参数连接时禁用连接和断开 true 为连接中 false 为断开
        /// </summary>
        private bool isConnectOver = true;

        /// <summary>
        /// Heartbeat workers created by StartPuls; every access locks on the list itself because
        /// StartPuls, StopPuls and the pulse event handler all read or change it.
        /// </summary>
        private List<MThread> _listtimeoutCheckThread = new List<MThread>();

        #region - "操作方法" -

        /// <summary>
        /// 创建设备对象
        /// </summary>
        /// <param name="ipaddr">IP地址</param>
        public DSPDevice(IPAddress ipaddr)
        {
            // Goes through the IPAddr setter, so a PropertyChanged notification fires here, though
            // no handler can be attached yet.
            this.IPAddr = ipaddr;
            initData();
            // Must follow the IPAddr assignment, because registEvent looks up the MsgManager by
            // this address.
            registEvent();
        }

        private void initData()
        {
            // 3000 ms: while the timer runs, Elapsed sends a login request every three seconds
            // (System.Timers.Timer repeats by default) until a login reply stops it.
            _timerLogin.Interval = 3000;
        }

        /// <summary>
        /// Builds the copy through the IP constructor, so it gets its own login timer, empty worker
        /// list and event hooks, with IsOnline false and IsConnectOver true; IPType, tag and the
        /// online state are not copied. Values go through the properties, raising PropertyChanged
        /// on the new object.
        /// </summary>
        public DSPDevice Clone()
        {
            DSPDevice device = new DSPDevice(this.IPAddr);
            device.DeviceType = this.DeviceType;
            device.DevNo = this.DevNo;
            device.IPAddr = this.IPAddr;
            device.Scene = this.Scene;
            device.Ssid = this.Ssid;
            device.Netmask = this.Netmask;
            device.DmIpaddr = this.DmIpaddr;
            device.DevMaster = this.DevMaster;
            device.Name = this.Name;
            device.Gateway = this.Gateway;
            device.MacAddr = this.MacAddr;
            device.sourceIndex = this.sourceIndex;
            device.conTag = this.conTag;
            device.Version = this.Version;
            device.localrx = this.localrx;
            device.localtx = this.localtx;
            device.danterx = this.danterx;
            device.dantetx = this.dantetx;
            device.dspType = this.dspType;
            device.CCSwitch = this.ccSwitch;
            device.UDPPort = this.udpPort;
            return device;
        }

        /// <summary>
        /// 创建设备对象[添加设备后的构造方法]
        /// </summary>
        /// <param name="s_devInfo"></param>
        public DSPDevice(NetHelper.DataStructs.devInfo s_devInfo)
        {
            // Sets the same start state as the field initialisers; event hooks for this instance
            // are attached later, when StartPuls calls registEvent.
            isOnline = false;
            _timerLogin = new System.Timers.Timer();
            initData();
            isConnectOver = true;
            _listtimeoutCheckThread = new List<MThread>();

            this.DevNo = s_devInfo.no; //设备编号
            // Numbers outside 0..16 are stored as -1, e.g. 17 becomes -1 while 16 is kept.
            if (this.DevNo > 16 || this.DevNo < 0)
            {//非法编号
                this.DevNo = -1;
            }
            this.Scene = s_devInfo.scene;//场景号
            // Cast without validation: an unknown device_type number is kept as an unnamed enum
            // value.
            this.DeviceType = (Enum_ProductType)s_devInfo.device_type;
            this.IPAddr = new IPAddress(s_devInfo.ipaddr);//ip地址
            // Only the value 1 means master; any other value gives false.
            this.DevMaster = s_devInfo.dm_master == 1 ? true : false;

            // new IPAddress(byte[]) throws on a null array or one of the wrong length; in that
            // case the master address is left null instead of failing the whole construction.
            try
            {
                this.DmIpaddr = new IPAddress(s_devInfo.dm_ipaddr);
            }
            catch (Exception)
            {
                this.DmIpaddr = null;
            }
            // Not guarded like the other addresses, so a null or badly sized netmask array makes
            // the constructor throw.
            this.Netmask = new IPAddress(s_devInfo.netmask);//子网掩码
            if (s_devInfo.gateway != null)
            {
                this.Gateway = new IPAddress(s_devInfo.gateway);//网关IP
            }
            if (s_devInfo.macaddr != null)
            {
                // Each byte becomes two uppercase hex digits joined by '-', e.g. bytes 0x00, 0x1A,
                // 0xFF give "00-1A-FF"; a null array leaves MacAddr null.
                this.MacAddr = string.Join("-", s_devInfo.macaddr.Select(t => t.ToString("X2")).ToArray());//mac地址
            }
            this.Name = s_devInfo.name;//设备名称
            this.Version = s_devInfo.version;//平台版本号
            this.localrx = s_devInfo.localrx;
            this.localtx = s_devInfo.localtx;
            this.danterx = s_devInfo.danterx;
            this.dantetx = s_devInfo.dantetx;
            this.dspType = s_devInfo.dspType;

            if (this.Version != null)
            {
                // Only the last '\0' and everything after it is cut, e.g. "2.1.0\0" becomes
                // "2.1.0".
                int index = this.Version.LastIndexOf('\0');
                if (index >= 0)
                {//命令尾部带 \0 
                    this.Version = this.Version.Remove(this.Version.LastIndexOf('\0'));
                }
            }
        }

        /// <summary>
        /// 加载时注册消息
        /// </summary>
        private void registEvent()
        {
            // Network handlers are attached only when a manager already exists for this address;
            // the login timer hook is always attached.
            // Removed first, since StartPuls runs this on every status report.
            if (HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                HelperCollection.DicMsgManager[this.IPAddr].DevPulsed -= new EventHandler<NetEventArgs>(MsgManager_DevPulsed);
                HelperCollection.DicMsgManager[this.IPAddr].DevLoginRes -= new EventHandler<NetEventArgs>(Device_DevLoginRes);
                HelperCollection.DicMsgManager[this.IPAddr].DevPulsed += new EventHandler<NetEventArgs>(MsgManager_DevPulsed);
                HelperCollection.DicMsgManager[this.IPAddr].DevLoginRes += new EventHandler<NetEventArgs>(Device_DevLoginRes);
            }
            _timerLogin.Elapsed -= new ElapsedEventHandler(_timerLogin_Elapsed);
            _timerLogin.Elapsed += new ElapsedEventHandler(_timerLogin_Elapsed);
        }

        /// <summary>
        /// 时间到发送登录请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timerLogin_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread at each tick and sends the login request to this
            // device's current address.
            CmdManager.LoginDev(IPAddr);
        }

        /// <summary>
        /// 收到回复后的事件，停止计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Device_DevLoginRes(object sender, NetEventArgs e)
        {
            // A login reply raised by this device's MsgManager ends the periodic login requests.
            _timerLogin.Stop();
        }

        /// <summary>
        /// 注销消息
        /// </summary>
        private void unregistEvent()
        {
            // Detaches only the heartbeat handler; the login-reply handler stays subscribed.
            if (HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                HelperCollection.DicMsgManager[this.IPAddr].DevPulsed -= new EventHandler<NetEventArgs>(MsgManager_DevPulsed);
            }
        }

        #region - "属性get set" -

        /// <summary>
        /// 设备编号 0-16
        /// </summary>
        public int DevNo
        {
            get { return this.devNo; }
            set
            {
                this.devNo = value;
                this.NotifyPropertyChanged("DevNo");
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 场景号
        /// </summary>
        public int Scene
        {
            get { return this.scene; }
            set
            {
                this.scene = value;
                this.NotifyPropertyChanged("Scene");
            }
        }
        /// <summary>
        /// IP类型
        /// </summary>
        public int IPType
        {
            get { return this.ipType; }
            set
            {
                this.ipType = value;
                this.NotifyPropertyChanged("IPType");
            }
        }
        /// <summary>
        /// IP地址
        /// </summary>
        public IPAddress IPAddr
        {
            get { return this.ipaddr; }
            set
            {
                this.ipaddr = value;
                this.NotifyPropertyChanged("IPAddr");
            }
        }
        /// <summary>
        /// 子网掩码
        /// </summary>
        public IPAddress Netmask
        {
            get { return this.netmask; }
            set
            {
                this.netmask = value;
                this.NotifyPropertyChanged("Netmask");
            }
        }
        /// <summary>
        /// 网关
        /// </summary>
        public IPAddress Gateway
        {
            get { return this.gateway; }
            set
            {
                this.gateway = value;
                this.NotifyPropertyChanged("Gateway");
            }
        }
        /// <summary>
        /// MAC地址
        /// </summary>
        public string MacAddr
        {
            get { return this.macaddr; }
            set
            {
                this.macaddr = value;
                this.NotifyPropertyChanged("MacAddr");
            }
        }
        /// <summary>
        /// SSID
        /// </summary>
        public int Ssid
        {
            get { return this.ssid; }
            set
            {
                this.ssid = value;
                this.NotifyPropertyChanged("Ssid");
            }
        }

        /// <summary>
        /// 设备固件版本号
        /// </summary>
        public string Version
        {
            get { return this.version; }
            set
            {
                this.version = value;
                this.NotifyPropertyChanged("Version");
            }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline
        {
            get { return this.isOnline; }
            set
            {
                this.isOnline = value;
                this.NotifyPropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// 参数是否发送完成 
        /// true 为参数连接发送完毕 false为发送中
        /// </summary>
        public bool IsConnectOver
        {
            get { return this.isConnectOver; }
            set
            {
                this.isConnectOver = value;
                this.NotifyPropertyChanged("IsConnectOver");
            }
        }

        /// <summary>
        /// 在线则断开，否则连接
        /// </summary>
        private void netConnect()
        {
            // Toggle: an online device is disconnected; otherwise a connection starts with an
            // empty tag.
            if (this.isOnline)
            {
                DisConnectDev();
            }
            else
            {
                this.ConnectDev(string.Empty);
            }
        }
        #endregion


        /// <summary>
        /// 与设备连接
        /// </summary>
        public void ConnectDev(string tag)
        {
            // Marks the connection as in progress before anything is sent; nothing in this method
            // sets it back to true.
            IsConnectOver = false;
            CommonMsgManager.NotifyDeviceConnectREQ(IPAddr);
            // The MsgManager must exist before the indexer on the last line, which would otherwise
            // throw KeyNotFoundException; an existing manager is reused.
            if (!HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                HelperCollection.DicMsgManager.Add(IPAddr, new MsgManager());
            }
            // The same tag goes to the parameter request and to the timeout timer that waits for a
            // ParamNotifyRes reply.
            CmdManager.GetParam(IPAddr, tag);
            HelperCollection.DicMsgManager[this.IPAddr].StartParamTimeoutTimer(IPAddr, MsgType.ParamNotifyRes, tag);
        }

        /// <summary>
        /// 断开与设备的连接
        /// </summary>
        public void DisConnectDev()
        {
            // A ThreadAbortException from stopping the heartbeat is swallowed; the finally block
            // makes sure the disconnect command is sent and the offline bookkeeping runs even if
            // StopPuls throws something else.
            try
            {
                this.StopPuls();
            }
            catch (ThreadAbortException)
            { }
            finally
            {
                CmdManager.DisConnect(this.IPAddr, string.Empty);
                // The registered online entry may be a different object from this one, so both are
                // marked offline, and the entry's own pulse handler and workers are stopped before
                // DevManager.OfflineDevice is called.
                if (DevManager.OnlinedDevices.ContainsKey(IPAddr) && DevManager.OnlinedDevices[IPAddr] != null)
                {
                    this.IsOnline = false;
                    DevManager.OnlinedDevices[IPAddr].IsOnline = false;
                    DevManager.OnlinedDevices[IPAddr].unregistEvent();
                    try
                    {
                        DevManager.OnlinedDevices[IPAddr].StopPuls();
                    }
                    catch (ThreadAbortException)
                    { }
                    DevManager.OfflineDevice(IPAddr);
                }
            }
        }

        #region - "心跳处理" -

        /// <summary>
        /// 多线程处理收到心跳命令包
        /// </summary>
        public void StartPuls()
        {
            // Any exception from stopping old workers is ignored so the finally block always
            // re-hooks events and starts a fresh worker; when StopPuls succeeds, the list then
            // holds only the new worker.
            try
            {
                StopPuls();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.registEvent();
                MThread node = new MThread(this);
                node.Start();
                lock (_listtimeoutCheckThread)
                {
                    _listtimeoutCheckThread.Add(node);
                }
            }
        }

        /// <summary>
        /// Detaches the pulse handler, then disposes and clears every worker under the lock, so the
        /// pulse handler, which takes the same lock, never sees a half-cleared list.
        /// </summary>
        public void StopPuls()
        {
            this.unregistEvent();
            lock (_listtimeoutCheckThread)
            {
                foreach (MThread thread in _listtimeoutCheckThread)
                {
                    thread.Dispose();
                }
                _listtimeoutCheckThread.Clear();
            }
        }

        /// <summary>
        /// 收到心跳命令包后，自增设备线程循环次数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgManager_DevPulsed(object sender, NetEventArgs e)
        {
            // A pulse reported from loopback is remapped by its tag: the searched device whose
            // conTag equals e.tag as a string (tag 5 matches "5") supplies the real IP. The change
            // is written into the shared event args, so handlers running afterwards see the
            // remapped address.
            if (e.IP.Equals(IPAddress.Parse("127.0.0.1")))
            {
                var dev = DevManager.SearchedDevices.Values.FirstOrDefault(c => c.conTag == e.tag.ToString());
                if (dev != null)
                {
                    e.IP = dev.IPAddr;
                }
            }
            // Only pulses for this device's address count; with no worker the pulse is dropped,
            // otherwise only the newest worker receives it.
            if (e.IP.Equals(this.ipaddr))
            {
                lock (_listtimeoutCheckThread)
                {
                    if (_listtimeoutCheckThread.Count > 0)
                    {
                        _listtimeoutCheckThread.Last().Puls();
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
