// Stand-in for the Android host API (Mono.Android): a thread's message loop; the main looper runs on its own thread.
using System;
using System.Threading;
using Android.Util;

namespace Android.OS
{
    /// <summary>Runs a message loop for a thread.</summary>
    public sealed class Looper
    {
        [ThreadStatic]
        private static Looper t_looper;
        private static readonly object s_mainLock = new object();
        private static Looper s_mainLooper;

        /// <summary>Called once by <see cref="Loop"/> on this thread before it takes work (Java.Lang.Thread.Start waits for it).</summary>
        [ThreadStatic]
        internal static Action LoopEntered;

        internal readonly MessageQueue Queue = new MessageQueue();
        internal readonly Thread Thread;
        internal Android.Views.Choreographer Choreographer;

        private Looper() => Thread = Thread.CurrentThread;

        /// <summary>
        /// Gets the looper of the application's main (UI) thread. The stand-in starts that thread, a background
        /// thread named "main", on first use; while it runs posted work, SynchronizationContext.Current posts to it.
        /// </summary>
        public static Looper MainLooper
        {
            get
            {
                lock (s_mainLock)
                {
                    if (s_mainLooper == null)
                    {
                        using (var ready = new ManualResetEventSlim())
                        {
                            var thread = new Thread(() =>
                            {
                                Prepare();
                                s_mainLooper = t_looper;
                                ready.Set();
                                Loop();
                            })
                            { IsBackground = true, Name = "main" };
                            thread.Start();
                            ready.Wait();
                        }
                    }
                    return s_mainLooper;
                }
            }
        }

        /// <summary>Gets the looper of the current thread, or null.</summary>
        public static Looper MyLooper() => t_looper;

        /// <summary>Makes a looper for the current thread.</summary>
        public static void Prepare()
        {
            if (t_looper != null)
            {
                throw new Java.Lang.IllegalStateException("Only one Looper may be created per thread");
            }
            t_looper = new Looper();
        }

        /// <summary>
        /// Runs the current thread's loop until <see cref="Quit"/>. Exceptions thrown by posted work are written to
        /// the console and the loop goes on.
        /// </summary>
        public static void Loop()
        {
            Looper me = t_looper ?? throw new Java.Lang.IllegalStateException("No Looper; Looper.Prepare() wasn't called on this thread.");
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(me));
            Action entered = LoopEntered;
            LoopEntered = null;
            entered?.Invoke();
            try
            {
                Action action;
                while ((action = me.Queue.Next()) != null)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Looper", "Exception in posted work on thread " + me.Thread.Name + ": " + ex);
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Ends the loop; pending work is dropped.</summary>
        public void Quit() => Queue.Quit();
    }
}
