/*
 * Wraps Device.StartTimer with cancellation. A one-shot or recurring callback runs on each tick
 * until Stop cancels the current token source, and calling Start after Stop builds a new source.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Helpers
{

    public class Timer
    {
        readonly TimeSpan _timespan;
        readonly Action _callback;
        readonly bool _isRecurring;
        CancellationTokenSource? _cancellation;

        public bool IsRunning
            => _cancellation != null && !_cancellation.IsCancellationRequested;

        public Timer(TimeSpan timespan, Action callback, bool isRecurring = false)
        {
            _timespan = timespan;
            _callback = callback;
            _isRecurring = isRecurring;
            _cancellation = new CancellationTokenSource();
        }

        public void Start()
        {
            if (_cancellation == null)
            {
                Interlocked.Exchange(ref _cancellation, new CancellationTokenSource());
            }
            // Each started run keeps its own source, so calling Stop and then Start leaves the old
            // run cancelled instead of reviving it.
            var cts = _cancellation;
            Device.StartTimer(_timespan, () =>
            {
                if (cts.IsCancellationRequested) return false;

                _callback.Invoke();
                return _isRecurring;
            });
        }

        /// <summary>
        /// Exchange hands back the old source and leaves null behind, so a second Stop finds null
        /// and does nothing.
        /// </summary>
        public void Stop()
            => Interlocked.Exchange(ref _cancellation, null)?.Cancel();
    }
}
