/*
 * Watches one device for heartbeats. Start launches a background thread and a timer that calls
 * CmdManager.Puls for the device's address every 2 seconds. Puls, called when a heartbeat arrives,
 * wakes the thread's wait. If 10 seconds pass without a Puls, the thread stops the timer, starts
 * the device's login timer and disconnects the device, then goes on waiting.
 */
using WelriRia.NetHelper;
using System.Threading;
using Timer = System.Timers.Timer;

namespace WelriRia.Clients.Core.DSPModels
{
    /// <summary>
    /// 接收线程
    /// </summary>
    public class MThread
    {
        public Thread ThreadObj;
        public bool ThreadEnd = false;
        private object _timeoutLocker = new object();
        private Timer _pulsTimer = new Timer();
        private DSPDevice _device;
        public MThread(DSPDevice device)
        {
            this._device = device;
        }

        public void Start()
        {
            ThreadObj = new Thread(checkOnline);
            ThreadObj.Name = "timeoutCheckThread";
            ThreadObj.IsBackground = true;
            ThreadObj.Start();
            _pulsTimer.Interval = 1000 * 2;
            _pulsTimer.Elapsed += _pulsTimer_Elapsed;
            _pulsTimer.Start();
        }

        private void _pulsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_device != null)
            {
                CmdManager.Puls(_device.IPAddr, string.Empty);
            }
        }

        /// <summary>
        /// 心跳包到了，线程可用
        /// </summary>
        public void Puls()
        {
            lock (_timeoutLocker)
            {
                Monitor.Pulse(_timeoutLocker);
            }
        }

        public void checkOnline()
        {
            while (ThreadEnd == false)
            {
                lock (_timeoutLocker)
                {
                    bool b = Monitor.Wait(_timeoutLocker, 10 * 1000);//10秒内没收到心跳包，断开设备
                    if (!b)
                    {
                        _pulsTimer.Stop();
                        if (_device != null)
                        {
                            _device._timerLogin.Start();
                            _device.DisConnectDev();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Start must have run first, because ThreadObj is only created there.
        /// </summary>
        public void Dispose()
        {
            _pulsTimer.Stop();
            ThreadEnd = true;
            // Wakes the loop from its wait so it sees ThreadEnd and exits without waiting out the
            // 10 seconds.
            Puls();
            try
            {
                ThreadObj.Abort();
            }
            catch (ThreadAbortException)
            {

            }
            catch (System.PlatformNotSupportedException)
            {
                // .NET has no Thread.Abort; ThreadEnd already ends the loop.
            }
        }
    }
}
