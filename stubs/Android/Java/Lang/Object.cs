// Stand-in for the Android host API (Mono.Android): the base of every Java-peer type.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base class of the Java-peer types. The stand-in has no JVM and keeps no handle.
    /// </summary>
    public class Object : IJavaObject, IDisposable
    {
        /// <summary>Creates a peer.</summary>
        public Object()
        {
        }

        /// <summary>Creates a peer for an existing handle (JNI activation constructor).</summary>
        protected Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        /// <summary>Releases the peer.</summary>
        public void Dispose() => Dispose(true);

        /// <summary>Releases the peer; overridden by subclasses to release their own resources.</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
