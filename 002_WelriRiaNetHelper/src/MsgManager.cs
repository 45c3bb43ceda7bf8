/*
 * Decodes device messages taken from two producer queues, each drained by its own background
 * worker that Start creates and Stop ends. Items from AddDataToList1 are parsed by Process on the
 * first worker's thread and turned into instance events, chosen by message type and, for USB
 * control replies, by subtype, so handlers run on that worker and not on a UI thread. Replies that
 * arrive in several packets are gathered by a MultiPackProcess kept per response type in
 * _dicMultiPack, and an event is raised only once that process reports FINISHED. The Notify and
 * Raise methods let other code fire the same events directly, and any exception thrown while
 * processing drops only that one message.
 */
using WelriRia.Common;
using System.Net;
using System.Text;

namespace WelriRia.NetHelper
{
    public class MsgManager
    {
        #region private Field

        public const int MSG_DATA_LEN = 1024;
        private const int MAX_DATA_NUM = 20;

        /// <summary>
        /// Public flag that is true while no worker runs; it starts true, Start creates workers
        /// only while it is true, and Stop sets it back.
        /// </summary>
        public bool _threadEnd = true;
        /// <summary>
        /// Stop flag for the second worker, cleared by Start and set by Stop.
        /// </summary>
        private bool _threadEnd2;
        private Thread _procThread;
        private Thread _procThread2;
        /// <summary>
        /// Each queue has its own monitor object for Wait and Pulse, while the queue object itself
        /// is the lock around Enqueue, Dequeue and Clear.
        /// </summary>
        private object _lockerMsgList = new object();
        private object _lockerMsgList2 = new object();
        private Queue<NetData> _msgList = new Queue<NetData>();
        private Queue<NetData> _msgList2 = new Queue<NetData>();
        /// <summary>
        /// Keyed by response type; the MultiPackProcess entries created in Process hold the
        /// matching request type in msgType, while StartParamTimeoutTimer stores the same type it
        /// uses as the key.
        /// </summary>
        private Dictionary<MsgType, MultiPackProcess> _dicMultiPack = new Dictionary<MsgType, MultiPackProcess>();

        ////用于设置子类型的
        private Dictionary<SubMsgType, MultiPackProcess> _dicMultiPackSub = new Dictionary<SubMsgType, MultiPackProcess>();
        #endregion

        #region public Event
        public event EventHandler<NetEventArgs> DevicesGetted;
        public event EventHandler<NetEventArgs> ProcParamGetted;
        public event EventHandler<NetEventArgs> ProcParamSetted;
        public event EventHandler<NetEventArgs> ProcParamLoading;
        public event EventHandler<NetEventArgs> LevelReported;
        public event EventHandler<NetEventArgs> DevPulsed;
        public event EventHandler<NetEventArgs> DisconnectSetted;
        public event EventHandler<NetEventArgs> DeviceInfoSetted;
        public event EventHandler<NetEventArgs> SenceReupload;
        public event EventHandler<NetEventArgs> GetSenceTimeout;
        public event EventHandler<NetEventArgs> GetLocalDanteInfoTimeOut;
        public event EventHandler<NetEventArgs> GetRemoteDanteInfoTimeOut;
        public event EventHandler<NetEventArgs> NotifyGetSence;
        public event EventHandler<NetEventArgs> GpioGetted;
        public event EventHandler<NetEventArgs> GpioSetted;
        public event EventHandler<NetEventArgs> TopParamSetted;
        public event EventHandler<NetEventArgs> SenceSaved;
        public event EventHandler<MessageEventArgs> MsgNotifyed;
        public event EventHandler<NetEventArgs> InputViewDetailMouseHeeled;
        public event EventHandler<NetEventArgs> OutputViewDetailMouseHeeled;
        public event EventHandler<NetEventArgs> CmdGenerated;
        public event EventHandler<NetEventArgs> UploadTimeOut;
        public event EventHandler<NetEventArgs> UploadDevUpgradeFileTimeOut;
        public event EventHandler<NetEventArgs> ConfirmUpgradeEvent;
        public event EventHandler<NetEventArgs> DevUpgradeFileReupload;
        public event EventHandler<NetEventArgs> DevLoginRes;
        public event EventHandler<NetEventArgs> AllInfoGetted;
        public event EventHandler<NetEventArgs> MatrixValueChanged;
        public event EventHandler<NetEventArgs> MatrixInfoGetted;
        public event EventHandler<NetEventArgs> MatrixInfoReportted;
        public event EventHandler<NetEventArgs> GroupSetRes;
        public event EventHandler<NetEventArgs> GroupDataSetted;
        public event EventHandler<NetEventArgs> PlayListGetted;
        public event EventHandler<NetEventArgs> ProgressReportted;
        public event EventHandler<NetEventArgs> Paused;
        public event EventHandler<NetEventArgs> RecordStartted;
        public event EventHandler<NetEventArgs> RecordContinued;
        public event EventHandler<NetEventArgs> RecordPaused;
        public event EventHandler<NetEventArgs> RecordStopped;
        public event EventHandler<NetEventArgs> GetCmdInfoRes;
        public event EventHandler<NetEventArgs> VideoMixerGetted;
        public event EventHandler<NetEventArgs> HostMicInfoGetted;
        public event EventHandler<NetEventArgs> AtsCmdSetting;
        public event EventHandler<NetEventArgs> AtsStateProc;
        public event EventHandler<NetEventArgs> AtsCmdGetted;
        public event EventHandler<NetEventArgs> GetMixGain;

        /// <summary>
        /// The USB player's last progress report (tag_playtime_inf), null before the first.
        /// </summary>
        public DataStructs.tag_playtime_inf? Playtime { get; private set; }




        #endregion

        private MsgManager instance;


        /// <summary>
        /// Returns a separate MsgManager created on first access and kept by this object, not this
        /// object itself.
        /// </summary>
        public MsgManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MsgManager();
                }
                return instance;
            }
        }


        public void NotifyParamSetted()
        {
            NetEventArgs args = new NetEventArgs();
            EventHelper.RaiseNetEvent(this.TopParamSetted, null, args);
        }



        /// <summary>
        /// Handlers get the input and output indices as an int array in obj, for example {2, 5},
        /// and the new state in tag.
        /// </summary>
        public void NotifyMatrixValueChanged(int inIndex, int outIndex, bool value)
        {
            NetEventArgs args = new NetEventArgs();
            args.obj = new int[] { inIndex, outIndex };
            args.tag = value;
            EventHelper.RaiseNetEvent(this.MatrixValueChanged, null, args);
        }


        /// <summary>
        /// Both of these pass null event args to RaiseNetEvent, with a null sender.
        /// </summary>
        public void NotfyMatrixInfoGetted()
        {
            EventHelper.RaiseNetEvent(this.MatrixInfoGetted, null, null);
        }


        public void NotfyGroupDataSetted()
        {
            EventHelper.RaiseNetEvent(this.GroupDataSetted, null, null);
        }


        public void NotifyCmdGenerated(string[] msgs)
        {
            NetEventArgs args = new NetEventArgs();
            args.obj = msgs;
            EventHelper.RaiseNetEvent(this.CmdGenerated, null, args);
        }


        public void MsgNotify(MessageEventArgs args)
        {
            EventHelper.RaiseNetEvent(this.MsgNotifyed, null, args);
        }


        /// <summary>
        /// The timeout raisers below pass both a null sender and null args.
        /// </summary>
        public void RaiseGetSenceTimeOut()
        {
            EventHelper.RaiseNetEvent(this.GetSenceTimeout, null, null);
        }


        public void RaiseGetLocalDanteInfoTimeOut()
        {
            EventHelper.RaiseNetEvent(this.GetLocalDanteInfoTimeOut, null, null);
        }


        public void RaiseUploadTimeOut()
        {
            EventHelper.RaiseNetEvent(this.UploadTimeOut, null, null);
        }



        public void RaiseGetRemoteDanteInfoTimeOut()
        {
            EventHelper.RaiseNetEvent(this.GetRemoteDanteInfoTimeOut, null, null);
        }


        public void RaiseInputDetailViewMouseHeeled()
        {
            EventHelper.RaiseNetEvent(this.InputViewDetailMouseHeeled, null, null);
        }

        public void RaiseOutputDetailViewMouseHeeled()
        {
            EventHelper.RaiseNetEvent(this.OutputViewDetailMouseHeeled, null, null);
        }


        public void RaiseUploadDevUpgradeFileTimeOut()
        {
            EventHelper.RaiseNetEvent(this.UploadDevUpgradeFileTimeOut, null, null);
        }


        /// <summary>
        /// The message text travels to handlers in obj.
        /// </summary>
        public void RaiseConfirmUpgradeEvent(string msg)
        {
            NetEventArgs args = new NetEventArgs();
            args.obj = msg;
            EventHelper.RaiseNetEvent(this.ConfirmUpgradeEvent, null, args);
        }





        public void Process(NetData netData)
        {
            try
            {

                MsgData msg = new MsgData();

                msg.IP = netData.IP.Address;

                NetEventArgs args = new NetEventArgs(msg);
                // tag starts as the NetData tag; several cases below overwrite it.
                args.tag = netData.Tag;


                // Datagrams whose port equals UDPCollection.PortCCDes are parsed with FromCmdBytes
                // and passed raw to GetCmdInfoRes before the feedback check, so that event fires
                // even for messages dropped below, and it fires inline instead of through
                // EventHelper.
                if (netData.Port == UDPCollection.PortCCDes)//指令
                {
                    msg.FromCmdBytes(netData.Data);
                    if (GetCmdInfoRes != null)
                    {
                        args.obj = netData.Data;
                        GetCmdInfoRes(null, args);
                    }
                }
                else
                {
                    msg.FromBytes(netData.Data);
                }

                // A message not flagged as feedback to this client stops here, whichever parser
                // filled it.
                if (!msg.isFeedbackToSelf)
                {//无效反馈
                    return;
                }

                switch (msg.messageType)
                {
                    case MsgType.MSG_GET_DEVINFO_RES:
                        args.obj = msg.data.ToStruct(typeof(DataStructs.devInfo));
                        object sender = null;
                        // Only replies from the loopback address get the NetData tag as sender;
                        // all others get null.
                        if (netData.IP.Address.Equals(IPAddress.Parse("127.0.0.1")))
                        {
                            sender = netData.Tag;
                        }

                        EventHelper.RaiseNetEvent(DevicesGetted, sender, args);
                        break;


                    case MsgType.MSG_LOGIN_RES:
                        EventHelper.RaiseNetEvent(this.DevLoginRes, null, args);
                        break;


                    case MsgType.MSG_GET_NCP_STATUS_RES: //状态信息 
                        // The collector is created on the first status reply and reused for every
                        // later one on this instance.
                        if (!_dicMultiPack.ContainsKey(MsgType.MSG_GET_NCP_STATUS_RES))
                        {/* 报头的状态 0-开始发送报文头; 1-正在发送数据包; 2-包已接受完成，设备接受成功; 3-设备接受数据包不完整，需要重新发送当前包。
 如果仅一个数据包，设备接受状态用2表示成功；如果多个数据包，则最后一个数据接受成功，返回 2
 先发送来的是总数据包，再是当前的序号*/
                            MultiPackProcess multi = new MultiPackProcess();
                            multi.msgType = MsgType.MSG_GET_NCP_STATUS_REQ;
                            _dicMultiPack.Add(MsgType.MSG_GET_NCP_STATUS_RES, multi);
                        }

                        // Each packet is fed with the tag as text, the target struct type and the
                        // subtype; nothing is raised until the result is FINISHED, and resultObj
                        // is then cast to NetEventArgs for AllInfoGetted.
                        ProcessResult prresultStatus = _dicMultiPack[MsgType.MSG_GET_NCP_STATUS_RES].ProcParamDownProc(msg,
                            netData.Tag.ToString(), typeof(DataStructs.sInfo_status), msg.subtype);

                        switch (prresultStatus.pType)
                        {
                            case ProcessType.FINISHED:
                                EventHelper.RaiseNetEvent(this.AllInfoGetted, null, (NetEventArgs?)prresultStatus.resultObj);
                                break;
                        }

                        break;


                    case MsgType.MSG_ATS_ORDER_GET_RES: //ATS状态信息 
                        if (!_dicMultiPack.ContainsKey(MsgType.MSG_ATS_ORDER_GET_RES))
                        {
                            MultiPackProcess multi = new MultiPackProcess();
                            multi.msgType = MsgType.MSG_ATS_ORDER_GET_REQ;
                            _dicMultiPack.Add(MsgType.MSG_ATS_ORDER_GET_RES, multi);
                        }

                        // Same pattern as the status reply, gathering tag_AtsModel data;
                        // PROCESSING means more packets are expected, and nothing is raised.
                        ProcessResult prresultAts = _dicMultiPack[MsgType.MSG_ATS_ORDER_GET_RES].ProcParamDownProc(msg,
                            netData.Tag.ToString(), typeof(DataStructs.tag_AtsModel), msg.subtype);

                        switch (prresultAts.pType)
                        {
                            case ProcessType.PROCESSING:
                                break;
                            case ProcessType.FINISHED:
                                EventHelper.RaiseNetEvent(this.AtsCmdGetted, null, (NetEventArgs?)prresultAts.resultObj);
                                break;
                        }

                        break;

                    case MsgType.MSG_USB_CONTROL_RES:  //获取视频切换器参数回复
                        // The USB player/recorder answers with the SubMsgType it reports; subtype 0
                        // is the video mixer's report.
                        switch ((SubMsgType)msg.subtype)
                        {
                            case SubMsgType.USB_PLAY_PASTTIME:
                            case SubMsgType.USB_PLAY_PAUSE:
                                // Progress and pause reports both map onto tag_playtime_inf and
                                // update Playtime before the event; the subtype then picks Paused
                                // or ProgressReportted.
                                args.obj = msg.data.ToStruct(typeof(DataStructs.tag_playtime_inf));
                                Playtime = (DataStructs.tag_playtime_inf)args.obj;
                                EventHelper.RaiseNetEvent(msg.subtype == (byte)SubMsgType.USB_PLAY_PAUSE ? this.Paused : this.ProgressReportted, null, args);
                                break;
                            case SubMsgType.USB_REPORT_PLAYLIST:
                                args.obj = msg.data.ToStruct(typeof(DataStructs.tag_playerlist));
                                // Playlist packets are raised one at a time, with the total packet
                                // count in tag and this packet's index in tag2.
                                args.tag = msg.totalNum;
                                args.tag2 = msg.packIndex;
                                EventHelper.RaiseNetEvent(this.PlayListGetted, null, args);
                                break;
                            case SubMsgType.USB_RECORD_START:
                            case SubMsgType.USB_RECORD_PAUSE:
                            case SubMsgType.USB_RECORD_CONTINUE:
                            case SubMsgType.USB_RECORD_STOP:
                                // The result code is the first four bytes of data, read by
                                // BitConverter in machine byte order; a payload shorter than four
                                // bytes throws, and the message is dropped without an event.
                                args.result = (strCode)BitConverter.ToInt32(msg.data, 0);
                                // START, PAUSE and CONTINUE have their own events; STOP reaches
                                // the discard arm and raises RecordStopped.
                                EventHelper.RaiseNetEvent((SubMsgType)msg.subtype switch
                                {
                                    SubMsgType.USB_RECORD_START => this.RecordStartted,
                                    SubMsgType.USB_RECORD_PAUSE => this.RecordPaused,
                                    SubMsgType.USB_RECORD_CONTINUE => this.RecordContinued,
                                    _ => this.RecordStopped,
                                }, null, args);
                                break;
                            default:
                                // Any subtype not listed above is also read as a tag_videoMixer
                                // report.
                                args.obj = msg.data.ToStruct(typeof(DataStructs.tag_videoMixer));
                                EventHelper.RaiseNetEvent(this.VideoMixerGetted, null, args);
                                break;
                        }
                        break;

                    case MsgType.MSG_HOST_MIC_GET_RES:  //获取主机麦克风信息回复
                        args.obj = msg.data.ToStruct(typeof(DataStructs.tag_hostMicInfo));
                        EventHelper.RaiseNetEvent(this.HostMicInfoGetted, null, args);
                        break;

                    case MsgType.MSG_DISCONNECT:
                        EventHelper.RaiseNetEvent(this.DisconnectSetted, null, args);
                        break;

                    case MsgType.MSG_GET_DEVINFO:
                        break;
                    case MsgType.MSG_SET_DEVINFO:
                        break;
                    case MsgType.MSG_SET_DEVINFO_RES:
                        args.obj = msg.data;
                        EventHelper.RaiseNetEvent(this.DeviceInfoSetted, null, args);
                        break;
                    case MsgType.MSG_GET_GPIO:
                        break;
                    case MsgType.MSG_GET_GPIO_RES:
                        break;
                    case MsgType.MSG_LOADSENCE_RES:
                        // Only the first payload byte is passed on; an empty payload throws, and
                        // no event is raised.
                        args.obj = msg.data[0];
                        EventHelper.RaiseNetEvent(this.NotifyGetSence, null, args);
                        break;
                    case MsgType.MSG_SET_GPIO:
                        break;
                    case MsgType.MSG_SET_GPIO_RES:
                        args.obj = msg.data;
                        EventHelper.RaiseNetEvent(this.GpioSetted, null, args);
                        break;
                    case MsgType.MSG_SAVESENCE:
                        break;
                    case MsgType.MSG_SAVESENCE_RES:
                        EventHelper.RaiseNetEvent(this.SenceSaved, null, args);
                        break;
                    case MsgType.MSG_SET_DEVPARAM:
                        args.obj = msg.data;
                        // For this type tag is replaced by the sender's port.
                        args.tag = netData.IP.Port;
                        EventHelper.RaiseNetEvent(this.ProcParamSetted, null, args);
                        break;
                    case MsgType.MSG_SET_DEVPARAM_RES:
                        break;
                    case MsgType.MSG_UPLOADSENCE:
                        args.obj = msg.packIndex;
                        break;
                    case MsgType.MSG_UPLOADSENCE_RES:
                        args.obj = msg.packIndex;
                        EventHelper.RaiseNetEvent(this.SenceReupload, null, args);
                        break;
                    case MsgType.MSG_DEV_UPGRATE_RES:
                        args.obj = msg.packIndex;
                        EventHelper.RaiseNetEvent(this.DevUpgradeFileReupload, null, args);
                        break;
                    case MsgType.MSG_START_LEVEL:
                        ProcLevel(msg, netData.Tag);
                        break;
                    case MsgType.MSG_PULS:
                        EventHelper.RaiseNetEvent(this.DevPulsed, null, args);
                        break;
                    case MsgType.MSG_DEV_SET_GROUP_RES:
                        args.obj = msg.data;
                        EventHelper.RaiseNetEvent(this.GroupSetRes, null, args);
                        break;

                    case MsgType.MSG_ATS_ORDER_SET_RES: //网关应答
                        args.obj = msg.data;
                        // Unlike the playlist, level and ATS state cases, tag here holds the
                        // packet index and tag2 the total count.
                        args.tag = msg.packIndex;
                        args.tag2 = msg.totalNum;
                        EventHelper.RaiseNetEvent(this.AtsCmdSetting, null, args);
                        break;

                    case MsgType.MSG_ATS_STATE_GET_REQ: //网关状态监控
                        ProcAtsState(msg, netData.Tag);
                        break;

                    case MsgType.MSG_DEV_GET_MIXGAIN:
                        // The payload is decoded as UTF-8 and written to the console; GetMixGain
                        // fires only for text that begins with get:mixer#gain, with the text in
                        // obj.
                        string getmsg = System.Text.Encoding.UTF8.GetString(msg.data);
                        Console.WriteLine(getmsg);
                        if (getmsg != null && getmsg.StartsWith("get:mixer#gain"))
                        {
                            args.obj = getmsg;
                            GetMixGain?.Invoke(null, args);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Does nothing when no collector exists for msgType.
        /// </summary>
        public void StopMultiPackProcess(MsgType msgType)
        {
            if (_dicMultiPack.ContainsKey(msgType))
            {
                _dicMultiPack[msgType].Stop();
            }
        }


        /// <summary>
        /// Registers a collector for msgType only if none exists; an existing one is left
        /// untouched.
        /// </summary>
        public void StartParamTimeoutTimer(IPAddress ip, MsgType msgType, string tag)
        {
            if (!_dicMultiPack.ContainsKey(msgType))
            {
                MultiPackProcess multi = new MultiPackProcess();
                multi.msgType = msgType;
                _dicMultiPack.Add(msgType, multi);

            }

        }



        /// <summary>
        /// Builds its own args with the payload in obj, the sender IP, the total count in tag and
        /// the packet index in tag2; its own catch keeps a handler exception from reaching Process.
        /// </summary>
        private void ProcLevel(MsgData msg, string tag)
        {
            try
            {

                NetEventArgs args = new NetEventArgs();
                args.obj = msg.data;
                args.IP = msg.IP;
                args.tag = msg.totalNum;
                args.tag2 = msg.packIndex;

                EventHelper.RaiseNetEvent(LevelReported, null, args);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Same shape as ProcLevel, but raises AtsStateProc.
        /// </summary>
        private void ProcAtsState(MsgData msg, string tag) //网关状态监控
        {
            try
            {
                NetEventArgs args = new NetEventArgs();
                args.obj = msg.data;
                args.IP = msg.IP;
                args.tag = msg.totalNum;
                args.tag2 = msg.packIndex;

                EventHelper.RaiseNetEvent(AtsStateProc, null, args);
            }
            catch (System.Exception ex)
            {
            }
        }


        /// <summary>
        /// Only starts the workers, one for each queue, when none is running, as tracked by
        /// _threadEnd.
        /// </summary>
        public void Start()
        {
            if (_threadEnd)
            {
                _threadEnd = false;
                // Both workers are created together, so the second one is also restarted only
                // while _threadEnd is true.
                _procThread = new Thread(NetDataProc);
                _procThread.Name = "NetMsgThread";
                _procThread.IsBackground = true;
                _procThread.Start();

                _threadEnd2 = false;
                _procThread2 = new Thread(NetDataProc2);
                _procThread2.Name = "NetMsgThread2";
                _procThread2.IsBackground = true;
                _procThread2.Start();
            }
        }

        /// <summary>
        /// If a worker is in the middle of a batch, each Clear waits on that queue's lock until the
        /// batch is done.
        /// </summary>
        public void Stop()
        {
            _threadEnd = true;
            lock (_msgList)
            {
                _msgList.Clear();
            }

            _threadEnd2 = true;
            lock (_msgList2)
            {
                _msgList2.Clear();
            }

            // The pulses come after the clears, so a worker woken in Wait finds an empty queue,
            // sees its flag set and leaves the loop.
            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }

            lock (_lockerMsgList2)
            {
                Monitor.Pulse(_lockerMsgList2);
            }
        }


        private void NetDataProc()
        {
            while (!_threadEnd)
            {
                lock (_lockerMsgList)
                {
                    // Waits only when the queue is empty at this check; Wait releases
                    // _lockerMsgList until a pulse from AddDataToList1 or Stop.
                    if (_msgList.Count == 0) Monitor.Wait(_lockerMsgList);
                }

                lock (_msgList)
                {
                    // Process and every handler it calls run while the _msgList lock is held, so
                    // AddDataToList1 callers on other threads block until the whole batch is
                    // handled.
                    while (_msgList.Count > 0)
                    {
                        NetData data = _msgList.Dequeue();
                        Process(data);
                    }
                }
            }
        }

        private void NetDataProc2()
        {
            while (!_threadEnd2)
            {
                lock (_lockerMsgList2)
                {
                    if (_msgList2.Count == 0) Monitor.Wait(_lockerMsgList2);
                }

                lock (_msgList2)
                {
                    while (_msgList2.Count > 0)
                    {
                        _msgList2.Dequeue();
                    }
                }
            }
        }


        /// <summary>
        /// 添加来自UDP的网络数据
        /// </summary>
        /// <param name="ipinf"></param>
        /// <param name="data"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="tag"></param>
        public void AddDataToList1(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag, int port)
        {
            NetData netData = new NetData(ipinf, ref data, sourceIndex, tag, port);

            // The enqueue comes before the pulse, so the worker it wakes finds the item; with no
            // worker running, the item waits until Start or is removed by Stop.
            lock (_msgList)
            {
                _msgList.Enqueue(netData);
            }
            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }
        }



        /// <summary>
        /// Same handoff as AddDataToList1, but for the second queue and its worker.
        /// </summary>
        public void AddDataToList2(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag, int port)
        {
            NetData netData = new NetData(ipinf, ref data, sourceIndex, tag, port);

            lock (_msgList2)
            {
                _msgList2.Enqueue(netData);
            }

            lock (_lockerMsgList2)
            {
                Monitor.Pulse(_lockerMsgList2);
            }
        }


    }

}
