// Stand-in for the Android host API (Mono.Android): the base of every Java-peer type.
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Lang;

/// <summary>
/// Base class of the Java-peer types. The stand-in has no JVM: the handle is a process-unique number.
/// </summary>
public class Object : IJavaObject, IDisposable
{
    private static long s_nextHandle;

    /// <summary>Creates a peer with a fresh handle.</summary>
    public Object() => Handle = new IntPtr(Interlocked.Increment(ref s_nextHandle));

    /// <summary>Creates a peer for an existing handle (JNI activation constructor).</summary>
    protected Object(IntPtr handle, JniHandleOwnership transfer) => Handle = handle;

    /// <summary>Gets the peer handle; zero once disposed.</summary>
    public IntPtr Handle { get; private set; }

    /// <summary>Releases the peer.</summary>
    public void Dispose() => Dispose(true);

    /// <summary>Releases the peer; overridden by subclasses to release their own resources.</summary>
    protected virtual void Dispose(bool disposing) => Handle = IntPtr.Zero;
}
