/*
 * A lazily created singleton that listens on TCP port 6414 and rebuilds framed messages from the
 * byte stream. The receive callback appends each chunk to a shared byte list and pulses a monitor.
 * A background thread started in Start waits on that monitor, then parses the list as a
 * tcp_msg_header followed by data_len payload bytes. Only MSG_UPLOAD_USERFILE payloads go on to
 * CommonMsgManager; other complete messages are removed and dropped. Start must run first, because
 * it measures the header size the parser depends on.
 */
using WelriRia.Common;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.NetHelper {
    public class FileTCPServer {
        private static readonly Lazy<FileTCPServer> lazy = new Lazy<FileTCPServer>(() => new FileTCPServer());
        public static FileTCPServer Instance => lazy.Value;

        private AsyncTcpServer _server;

        private int _port = 6414;
        /// <summary>
        /// Shared with the receive callback; both sides lock on the list itself.
        /// </summary>
        private List<byte> _receivedData = new List<byte>();
        private Thread _procThread;
        /// <summary>
        /// Used only to wait and pulse, and Monitor.Wait and Pulse require holding it.
        /// </summary>
        private object _lockerMsgList = new object();
        private int _msgHeadLen;
        private int _dataLen;

        // 线程控制变量
        private bool _threadEnd = false;

        public void Start() {
            // Measured at run time because the header's size depends on the underlying type of
            // MsgType.
            _msgHeadLen = Marshal.SizeOf(typeof(tcp_msg_header));
            _server = new AsyncTcpServer(_port);
            _server.Start();
            _server.DatagramReceived -= _server_DatagramReceived;
            _server.DatagramReceived += _server_DatagramReceived;
            _threadEnd = false;
            _procThread = new Thread(process);
            _procThread.Name = "NetMsgThread"; // 添加线程名称
            _procThread.IsBackground = true;
            _procThread.Start();
        }

        private void _server_DatagramReceived(object sender, TcpDatagramReceivedEventArgs<byte[]> e) {
            lock (_receivedData) {
                _receivedData.AddRange(e.Datagram);
            }
            lock (_lockerMsgList) {
                Monitor.Pulse(_lockerMsgList);
            }
        }

        private void process() {
            // What the last pass left in the buffer (an unfinished message); only the receive
            // path adds to it, so more than that means data arrived, pulsed or not.
            int leftCount = 0;
            while (!_threadEnd) {
                lock (_lockerMsgList) {
                    if (_receivedData.Count == leftCount) Monitor.Wait(_lockerMsgList);
                }
                lock (_receivedData) {
                    // Consumes as many whole messages as the buffer holds. For example, a header
                    // plus 10 bytes with data_len 10 is removed whole, while data_len 30 breaks
                    // out of the loop until more bytes arrive.
                    while (_receivedData.Count > 0) {
                        if (_receivedData.Count >= _msgHeadLen) {
                            byte[] headerData = new byte[_msgHeadLen];
                            Array.ConstrainedCopy(_receivedData.ToArray(), 0, headerData, 0, _msgHeadLen);
                            tcp_msg_header header = (tcp_msg_header)DataPack.ToStruct(headerData, typeof(tcp_msg_header));
                            // The upper bound on data_len keeps data_len + _msgHeadLen from
                            // overflowing int in the length check below.
                            if (header.tag == 0xa55a && header.data_len >= 0 && header.data_len <= int.MaxValue - _msgHeadLen) {
                                _dataLen = header.data_len;
                                if (_receivedData.Count >= _dataLen + _msgHeadLen) {
                                    // 读取指定长度数据
                                    byte[] data = new byte[_dataLen];
                                    Array.ConstrainedCopy(_receivedData.ToArray(), _msgHeadLen, data, 0, data.Length);
                                    if (header.msg_type == MsgType.MSG_UPLOAD_USERFILE) {
                                        // tag carries the total pack count, tag2 the pack index
                                        // and obj the copied payload.
                                        CommonMsgManager.NotifyUserFileUploading(new NetEventArgs() { tag = header.total_pack_num, tag2 = header.pack_index, obj = data });
                                    }
                                    _receivedData.RemoveRange(0, _dataLen + _msgHeadLen);
                                } else {
                                    break;
                                }
                            } else {
                                // A wrong tag or length drops one byte and re-scans from the next
                                // offset, so the parser slides forward until it lines up with a
                                // header again.
                                _receivedData.RemoveAt(0);
                            }
                        } else {
                            break;
                        }
                    }
                    leftCount = _receivedData.Count;
                }
            }
        }
    }
}
