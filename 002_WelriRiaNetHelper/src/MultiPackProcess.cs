using System.Net;
using WelriRia.Common;

namespace WelriRia.NetHelper
{
    public class ProcessResult
    {
        public ProcessType pType;
        /// <summary>
        /// NetEventArgs with the decoded struct once pType is FINISHED.
        /// </summary>
        public object resultObj;
    }

    /// <summary>
    /// Puts a reply that a device sends in several packs back together. Each pack is stored at
    /// its packIndex and the first missing one is asked for with msgType; a pack that does not
    /// come within TIMEOUT ms is asked for again, MAX_RETRY times, before the transfer is dropped.
    /// Pack 0 starts a new transfer.
    /// </summary>
    public class MultiPackProcess
    {
        private const int TIMEOUT = 1000;
        private const int MAX_RETRY = 3;

        /// <summary>
        /// Request type that asks the device for a pack.
        /// </summary>
        public MsgType msgType;

        private object _locker = new object();
        private byte[][] _packs;
        private int _retry;
        private IPAddress _ip;
        private string _tag;
        private byte _subtype;
        private System.Timers.Timer _timerTimeout = new System.Timers.Timer(TIMEOUT);

        public MultiPackProcess()
        {
            _timerTimeout.AutoReset = false;
            _timerTimeout.Elapsed += _timerTimeout_Elapsed;
        }

        /// <summary>
        /// Stores one pack. When the last is in, the packs are decoded as type: for a status
        /// report (sInfo_status) subtype 0 means the first layout, sInfo_status_v1, with ver
        /// "ver1", any other subtype sInfo_status with "ver2".
        /// </summary>
        public ProcessResult ProcParamDownProc(MsgData msg, string tag, Type type, byte subtype)
        {
            ProcessResult result = new ProcessResult();
            lock (_locker)
            {
                if (msg.totalNum <= 0 || msg.packIndex >= msg.totalNum)
                {
                    result.pType = ProcessType.FAILD;
                    return result;
                }
                if (_packs == null || msg.packIndex == 0 || _packs.Length != msg.totalNum || _subtype != subtype)
                {
                    _packs = new byte[msg.totalNum][];
                    _ip = msg.IP;
                    _tag = tag;
                    _subtype = subtype;
                }
                _packs[msg.packIndex] = msg.data;
                _retry = 0;

                if (Array.IndexOf(_packs, null) >= 0)
                {
                    askMissingPack();
                    result.pType = ProcessType.PROCESSING;
                    return result;
                }

                _timerTimeout.Stop();
                byte[] datas = _packs.SelectMany(a => a).ToArray();
                _packs = null;

                string ver = subtype == 0 ? "ver1" : "ver2";
                if (type == typeof(DataStructs.sInfo_status) && subtype == 0)
                {
                    type = typeof(DataStructs.sInfo_status_v1);
                }
                object obj = DataPack.ToStruct(datas, type);
                if (obj == null)
                {
                    result.pType = ProcessType.FAILD;
                    return result;
                }
                NetEventArgs args = new NetEventArgs(msg);
                args.tag = tag;
                args.obj = obj;
                args.ver = ver;
                result.pType = ProcessType.FINISHED;
                result.resultObj = args;
                return result;
            }
        }

        public void Stop()
        {
            lock (_locker)
            {
                _timerTimeout.Stop();
                _packs = null;
            }
        }

        private void askMissingPack()
        {
            CmdManager.GetNextPack(_ip, _packs.Length, Array.IndexOf(_packs, null), _tag, msgType, _subtype);
            _timerTimeout.Stop();
            _timerTimeout.Start();
        }

        private void _timerTimeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_locker)
            {
                if (_packs == null)
                {
                    return;
                }
                if (++_retry > MAX_RETRY)
                {
                    _packs = null;
                    return;
                }
                askMissingPack();
            }
        }
    }
}
