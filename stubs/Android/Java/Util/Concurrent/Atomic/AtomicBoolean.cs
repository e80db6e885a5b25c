// Stand-in for the Android host API (Mono.Android): java.util.concurrent.atomic.AtomicBoolean.
using System.Threading;

namespace Java.Util.Concurrent.Atomic
{
    /// <summary>A boolean updated atomically.</summary>
    public class AtomicBoolean : Java.Lang.Object
    {
        private int _value;

        /// <summary>Creates the value.</summary>
        public AtomicBoolean(bool initialValue) => _value = initialValue ? 1 : 0;

        /// <summary>Sets <paramref name="update"/> if the value is <paramref name="expect"/>; true if it was set.</summary>
        public bool CompareAndSet(bool expect, bool update)
        {
            int e = expect ? 1 : 0;
            return Interlocked.CompareExchange(ref _value, update ? 1 : 0, e) == e;
        }

        /// <summary>Gets the value.</summary>
        public bool Get() => Volatile.Read(ref _value) != 0;

        /// <summary>Sets the value and returns the old one.</summary>
        public bool GetAndSet(bool newValue) => Interlocked.Exchange(ref _value, newValue ? 1 : 0) != 0;
    }
}
