// Stand-in for the Android host API (Mono.Android): the synchronization context of a looper thread (internal).
using System.Threading;

namespace Android.OS
{
    /// <summary>Posts work to a looper, as the UI thread's context does in an Android app.</summary>
    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        internal LooperSynchronizationContext(Looper looper) => _looper = looper;

        /// <summary>Posts the work to the looper.</summary>
        public override void Post(SendOrPostCallback d, object state) => _looper.Queue.Enqueue(() => d(state), 0);

        /// <summary>Runs the work on the looper and waits for it (runs it at once on the looper's thread).</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _looper.Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                System.Exception error = null;
                _looper.Queue.Enqueue(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (System.Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0);
                done.Wait();
                if (error != null)
                {
                    throw new System.Reflection.TargetInvocationException(error);
                }
            }
        }

        /// <summary>Returns a context for the same looper.</summary>
        public override SynchronizationContext CreateCopy() => new LooperSynchronizationContext(_looper);
    }
}
