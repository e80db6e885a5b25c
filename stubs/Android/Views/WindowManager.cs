// Stand-in for the Android host API (Mono.Android): the window service's implementation (internal).
namespace Android.Views
{
    /// <summary>The stand-in's window manager: one display.</summary>
    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        private readonly Display _display = new Display();

        /// <summary>Gets the default display.</summary>
        public Display DefaultDisplay
        {
            get { return _display; }
        }
    }
}
