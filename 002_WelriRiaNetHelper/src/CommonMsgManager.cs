/*
 * Runs one background worker that takes UDP datagrams queued by AddDataToList1 and hands each to
 * Process on the main thread, through the IDispatcher given to Start. Start must run before the
 * first item is handled, because the worker dereferences M_Dispatcher for every queued item.
 * Process either forwards a raw command reply as hex text or parses a MsgData, drops replies not
 * flagged as feedback to this client, and raises one of the static events chosen by message type.
 * The Notify methods let other code raise the same static events directly; each one checks for
 * subscribers first and does nothing when there are none.
 */
using WelriRia.Common;
using WelriRia.NetHelper;
using Xamarin.Forms;
using System.Net;

namespace WelriRia.NetHelper
{
    public class CommonMsgManager
    {
        /// <summary>
        /// Set by Start and used by the worker to move Process onto the main thread; it stays null
        /// until Start runs.
        /// </summary>
        public static IDispatcher M_Dispatcher;

        /// <summary>
        /// Monitor object the worker waits on while the queue is empty and that AddDataToList1
        /// pulses; the queue itself is guarded by locking _msgList.
        /// </summary>
        private static object _lockerMsgList = new object();
        private static Queue<NetData> _msgList = new Queue<NetData>();

        /// <summary>
        /// Loop flag read by NetDataProc; Start resets it to false before it creates the thread.
        /// </summary>
        private static bool _threadEnd = false;
        private static Thread _procThread = null;

        public static event EventHandler<NetEventArgs> DeviceConnectREQ; //connect to TCP Server
        public static event EventHandler<NetEventArgs> DevicesGetted;
        public static event EventHandler<NetEventArgs> QuickIPSetted;

        public static event EventHandler<NetEventArgs> BtnSavePresetClicked;
        public static event EventHandler<NetEventArgs> GetCmdInfoRes;
        public static event EventHandler<NetEventArgs> GetCmdInfoREQ;


        public static event EventHandler<NetEventArgs> SenceChanged;
        public static event EventHandler<NetEventArgs> OpenDeviceListEvent;
        public static event EventHandler<NetEventArgs> AnalizeUserDataFailed;
        public static event EventHandler<NetEventArgs> AnalizeUserDataSuccessed;
        public static event EventHandler<NetEventArgs> MobileDeviceSearched;
        public static event EventHandler<NetEventArgs> UserFileUploading;

        public static event EventHandler<EventArgs> ScollToPlayItem;

        public static event EventHandler<NetEventArgs> RedundantSwitched;

        public static event EventHandler<EventArgs> AgreementRejectted;

        /// <summary>
        /// The item travels as the sender and the event args are null, so handlers read the item
        /// from the sender parameter.
        /// </summary>
        public static void NotifyScollToPlayItem(object item)
        {
            if (ScollToPlayItem != null)
            {
                ScollToPlayItem(item, null);
            }
        }


        public static void NotifyUserFileUploading(NetEventArgs args)
        {
            if (UserFileUploading != null)
            {
                UserFileUploading(null, args);
            }
        }


        /// <summary>
        /// The device address travels as the sender and the event args are null.
        /// </summary>
        public static void NotifyDeviceConnectREQ(IPAddress devIp)
        {
            if (DeviceConnectREQ != null)
            {
                DeviceConnectREQ(devIp, null);
            }
        }


        public static void NotifySavePresetClicked()
        {
            if (BtnSavePresetClicked != null)
            {
                BtnSavePresetClicked(null, null);
            }
        }


        public static void NotifyAnalizeUserDataFailed()
        {
            if (AnalizeUserDataFailed != null)
            {
                AnalizeUserDataFailed(null, null);
            }
        }


        public static void NotifyAnalizeUserDataSuccessed()
        {
            if (AnalizeUserDataSuccessed != null)
            {
                AnalizeUserDataSuccessed(null, null);
            }
        }

        public static void NotifyGetCmdInfoRes(NetEventArgs args)
        {
            if (GetCmdInfoRes != null)
            {
                GetCmdInfoRes(null, args);
            }
        }


        public static void NotfyGetCmdInfoREQ(NetEventArgs args)
        {
            if (GetCmdInfoREQ != null)
            {
                GetCmdInfoREQ(null, args);
            }
        }


        public static void NotifyOpenSearchList()
        {
            if (OpenDeviceListEvent != null)
            {
                OpenDeviceListEvent(null, null);
            }
        }


        /// <summary>
        /// The args are built only when a handler is attached, with IP set to the given address.
        /// </summary>
        public static void NotifySenceChanged(IPAddress ipaddr)
        {
            if (SenceChanged != null)
            {
                NetEventArgs arg = new NetEventArgs();
                arg.IP = ipaddr;
                SenceChanged(null, arg);
            }
        }



        /// <summary>
        /// Each call creates a new thread; IsBackground lets the process exit while the thread is
        /// still blocked waiting for data.
        /// </summary>
        public static void Start(IDispatcher dispather)
        {
            M_Dispatcher = dispather;

            _threadEnd = false;
            _procThread = new Thread(NetDataProc);
            _procThread.Name = "NetMsgThread";
            _procThread.IsBackground = true;
            _procThread.Start();
        }


        private static void NetDataProc()
        {
            while (!_threadEnd)
            {
                lock (_lockerMsgList)
                {
                    // Waits only when the queue is empty at this check; Monitor.Wait releases
                    // _lockerMsgList until AddDataToList1 pulses it.
                    if (_msgList.Count == 0) Monitor.Wait(_lockerMsgList);
                }

                lock (_msgList)
                {
                    // Drains every queued item in one pass while holding the queue lock, so
                    // AddDataToList1 callers wait only for the dequeues and not for Process, which
                    // runs later on the main thread.
                    while (_msgList.Count > 0)
                    {
                        // data is declared inside the loop, so each posted lambda captures its own
                        // item rather than the last one dequeued.
                        NetData data = _msgList.Dequeue();

                        M_Dispatcher.BeginInvokeOnMainThread(() =>
                        {
                            Process(data);
                        });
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
        public static void AddDataToList1(IPEndPoint ipinf, ref byte[] data, int sourceIndex, string tag, int port)
        {
            NetData netData = new NetData(ipinf, ref data, sourceIndex, tag, port);

            // The item is enqueued under the queue lock first and the pulse is sent afterwards
            // under the monitor lock, so the worker it wakes finds the item already queued.
            lock (_msgList)
            {
                _msgList.Enqueue(netData);
            }

            lock (_lockerMsgList)
            {
                Monitor.Pulse(_lockerMsgList);
            }

        }



        public static void Process(NetData netData)
        {
            // Any exception from parsing, struct mapping or a handler ends the handling of this
            // one message; the catch below discards it and the worker goes on with the next item.
            try
            {
                // Messages longer than two bytes whose first two bytes are 0xb3 and 0x22 bypass
                // MsgData parsing; a two-byte message B3 22 fails the length test and goes to the
                // else branch.
                if (netData.Data != null && netData.Data.Length > 2 && netData.Data[0] == 0xb3 && netData.Data[1] == 0x22)
                {
                    NetEventArgs args = new NetEventArgs();
                    // On this path the sender's port goes into tag and the whole datagram, as hex
                    // text, into obj.
                    args.IP = netData.IP.Address;
                    args.tag = netData.IP.Port;
                    args.obj = DataConvert.BytesToHex(netData.Data);

                    if (GetCmdInfoRes != null)
                    {
                        GetCmdInfoRes(null, args);
                    }
                }
                else
                {
                    MsgData msg = new MsgData();
                    msg.FromBytes(netData.Data);
                    // Replies flagged as not for this client are dropped before any event is
                    // raised.
                    if (!msg.isFeedbackToSelf)
                    {//他机应答
                        return;
                    }
                    msg.IP = netData.IP.Address;
                    msg.port = netData.IP.Port;

                    NetEventArgs args = new NetEventArgs(msg);
                    // tag holds the NetData tag for every type except the file upload case, which
                    // overwrites it.
                    args.tag = netData.Tag;

                    switch (msg.messageType)
                    {
                        case MsgType.MSG_GET_DEVINFO_RES:
                            args.obj = msg.data.ToStruct(typeof(DataStructs.devInfo));
                            object sender = null;
                            if (netData.IP.Address.Equals(IPAddress.Parse("127.0.0.1")))
                            {
                                sender = netData.Tag;
                            }

                            EventHelper.RaiseNetEvent(DevicesGetted, sender, args);
                            break;
                        case MsgType.MSG_GET_MOBILEDEVICE:
                            EventHelper.RaiseNetEvent(MobileDeviceSearched, null, args);
                            break;
                        case MsgType.MSG_UPLOAD_USERFILE:
                            args.tag = msg.totalNum;//包的总数
                            args.tag2 = msg.packIndex;//当前包的序号
                            args.obj = msg.data;
                            EventHelper.RaiseNetEvent(UserFileUploading, null, args);
                            break;

                        case MsgType.MSG_REDUNDANT_SWITCH:
                            // The payload is mapped onto the redundant_switch struct before the
                            // event; message types not listed in this switch raise no event.
                            args.obj = msg.data.ToStruct(typeof(DataStructs.redundant_switch));
                            if (RedundantSwitched != null)
                            {
                                RedundantSwitched(null, args);
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }


    }
}
