// Stand-in for the Android host API (Mono.Android): java.lang.Thread on a real .NET thread.
using System;
using Android.Runtime;
using Android.Util;

namespace Java.Lang
{
    /// <summary>
    /// A thread of execution: <see cref="Start"/> runs <see cref="Run"/> on a new background thread.
    /// </summary>
    public class Thread : Object
    {
        private System.Threading.Thread _thread;

        /// <summary>Creates a thread whose <see cref="Run"/> is overridden.</summary>
        public Thread()
        {
        }

        /// <summary>JNI activation constructor.</summary>
        protected Thread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Gets or sets the thread name.</summary>
        public string Name { get; set; }

        /// <summary>Gets whether the thread was started and has not ended.</summary>
        public bool IsAlive => _thread?.IsAlive == true;

        /// <summary>The thread body, overridden by subclasses.</summary>
        public virtual void Run()
        {
        }

        /// <summary>
        /// Starts the thread (a background thread); an exception escaping <see cref="Run"/> is logged. Returns once
        /// <see cref="Run"/> has ended or has entered Looper.Loop (waiting at most one second), so a looper thread
        /// takes posts as soon as Start returns.
        /// </summary>
        public void Start()
        {
            var ready = new System.Threading.ManualResetEventSlim();
            lock (this)
            {
                if (_thread != null)
                {
                    throw new IllegalStateException("Thread already started");
                }
                _thread = new System.Threading.Thread(() =>
                {
                    Android.OS.Looper.LoopEntered = ready.Set;
                    try
                    {
                        Run();
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error("Thread", "Uncaught exception in thread " + Name + ": " + ex);
                    }
                    finally
                    {
                        ready.Set();
                    }
                })
                { IsBackground = true, Name = Name ?? "Thread" };
                _thread.Start();
            }
            ready.Wait(1000);
        }
    }
}
