/*
 * Runs a repeating System.Timers.Timer and raises Tick on the Android main thread. Each Elapsed
 * callback arrives on a worker thread and is posted through Dispatcher.RunAsyncAction. The posted
 * action checks that the timer is still enabled, so a tick queued before Stop or Dispose is
 * dropped. Interval and IsEnabled pass straight through to the inner timer; after Dispose they
 * read as zero and false, and writes to them are ignored.
 */
using System;
using System.Timers;

namespace Esri.ArcGISRuntime.Internal
{
    internal class DispatcherTimer : IDisposable
    {
        private Timer _timer;

        private bool _isInitialized;

        /// <summary>
        /// A user supplied Tick callback
        /// </summary>
        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get
            {
                return _timer != null ? TimeSpan.FromMilliseconds(_timer.Interval) : TimeSpan.Zero;
            }

            set
            {
                if (_timer != null)
                {
                    _timer.Interval = value.TotalMilliseconds;
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return (_timer != null) && _timer.Enabled;
            }

            set
            {
                if (_timer != null)
                {
                    _timer.Enabled = value;
                }
            }
        }

        public DispatcherTimer()
        {
            _timer = new Timer();
            _timer.AutoReset = true;
            _isInitialized = false;
        }

        public void Start()
        {
            if (_timer == null) return;

            // Elapsed is subscribed only on the first Start, so repeated Stop and Start cycles
            // never attach the handler twice; Dispose relies on this flag to know whether to
            // unsubscribe.
            if (!_isInitialized)
            {
                _timer.Interval = Interval.TotalMilliseconds;
                _timer.Elapsed += Timer_Elapsed;
                _isInitialized = true;
            }

            _timer.Start();
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With no Tick subscriber at the moment the timer fires, nothing is posted to the main
            // thread at all.
            if (Tick != null)
            {
                Dispatcher.RunAsyncAction(() =>
                {
                    if (_timer?.Enabled ?? false)
                    {
                        Tick?.Invoke(sender, e);
                    }
                });
            }
        }

        #region IDisposable

        public void Dispose()
        {
            if (_timer != null)
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }

                if (_isInitialized)
                {
                    _timer.Elapsed -= Timer_Elapsed;
                }

                _timer.Dispose();
                _timer = null;
            }
        }

        #endregion IDisposable
    }
}
