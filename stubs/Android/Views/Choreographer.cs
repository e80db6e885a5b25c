// Stand-in for the Android host API (Mono.Android): frame callbacks, one frame (16 ms) later on the looper.
using System.Collections.Generic;
using System.Diagnostics;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>Calls frame callbacks on the next frame (about 16 ms later) on its looper's thread.</summary>
    public sealed class Choreographer : Java.Lang.Object
    {
        private const int FrameMillis = 16;
        private readonly Handler _handler;
        private readonly List<IFrameCallback> _callbacks = new List<IFrameCallback>();

        private Choreographer(Looper looper) => _handler = new Handler(looper);

        /// <summary>Gets the choreographer of the current thread's looper.</summary>
        public static Choreographer Instance
        {
            get
            {
                Looper looper = Looper.MyLooper() ?? throw new Java.Lang.IllegalStateException("The current thread must have a looper!");
                lock (looper)
                {
                    return looper.Choreographer ?? (looper.Choreographer = new Choreographer(looper));
                }
            }
        }

        /// <summary>Calls <paramref name="callback"/>.DoFrame once, on the next frame.</summary>
        public void PostFrameCallback(IFrameCallback callback)
        {
            if (callback == null)
            {
                throw new Java.Lang.IllegalArgumentException("callback must not be null");
            }
            lock (_callbacks)
            {
                _callbacks.Add(callback);
            }
            _handler.PostDelayed(() =>
            {
                lock (_callbacks)
                {
                    if (!_callbacks.Remove(callback))
                    {
                        return;
                    }
                }
                callback.DoFrame((long)(Stopwatch.GetTimestamp() * (1e9 / Stopwatch.Frequency)));
            }, FrameMillis);
        }

        /// <summary>Removes pending posts of <paramref name="callback"/>.</summary>
        public void RemoveFrameCallback(IFrameCallback callback)
        {
            if (callback == null)
            {
                throw new Java.Lang.IllegalArgumentException("callback must not be null");
            }
            lock (_callbacks)
            {
                _callbacks.RemoveAll(c => c == callback);
            }
        }

        /// <summary>A frame callback.</summary>
        public interface IFrameCallback : IJavaObject
        {
            /// <summary>Called on the frame, with the frame time in nanoseconds.</summary>
            void DoFrame(long frameTimeNanos);
        }
    }
}
