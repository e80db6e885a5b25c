// Stand-in for the Android host API (Mono.Android): posts work to a looper's queue.
using System;

namespace Android.OS
{
    /// <summary>Posts work to the queue of a looper.</summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        /// <summary>Creates a handler for the current thread's looper.</summary>
        public Handler()
        {
            // Android throws a RuntimeException here; this stub throws IllegalStateException
            // instead.
            _looper = Looper.MyLooper() ?? throw new Java.Lang.IllegalStateException("Can't create handler inside thread that has not called Looper.Prepare()");
        }

        /// <summary>Creates a handler for <paramref name="looper"/>.</summary>
        public Handler(Looper looper) => _looper = looper ?? throw new ArgumentNullException(nameof(looper));

        /// <summary>Queues <paramref name="action"/>; false if the looper has quit.</summary>
        public bool Post(Action action) => _looper.Queue.Enqueue(action, 0);

        /// <summary>Queues <paramref name="action"/> to run after <paramref name="delayMillis"/> ms; false if the looper has quit.</summary>
        public bool PostDelayed(Action action, long delayMillis) => _looper.Queue.Enqueue(action, delayMillis);
    }
}
