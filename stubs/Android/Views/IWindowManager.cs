// Stand-in for the Android host API (Mono.Android): the window manager service.
using Android.Runtime;

namespace Android.Views
{
    /// <summary>The window manager service.</summary>
    public interface IWindowManager : IJavaObject
    {
        /// <summary>Gets the default display.</summary>
        Display DefaultDisplay { get; }
    }
}
