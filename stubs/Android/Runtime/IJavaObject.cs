// Stand-in for the Android host API (Mono.Android): the interface of Java peers.
using System;

namespace Android.Runtime
{
    /// <summary>An object with a Java peer.</summary>
    public interface IJavaObject : IDisposable
    {
    }
}
