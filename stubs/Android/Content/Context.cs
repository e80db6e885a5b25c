// Stand-in for the Android host API (Mono.Android): the context views are created in.
using Android.App;
using Android.Views;

namespace Android.Content
{
    /// <summary>The context views are created in; gives the system services.</summary>
    public abstract class Context : Java.Lang.Object
    {
        private static readonly WindowManager s_windowManager = new WindowManager();

        /// <summary>The name of the window service (an <see cref="IWindowManager"/>).</summary>
        public const string WindowService = "window";

        /// <summary>Creates a context.</summary>
        protected Context()
        {
        }

        /// <summary>Gets a system service: "window" (an <see cref="IWindowManager"/>) or "activity" (an <see cref="ActivityManager"/>); else null.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            // Only these two names are known here, so other services Android serves give null. All
            // contexts share one window manager, and each "activity" call makes a new
            // ActivityManager.
            switch (name)
            {
                case WindowService:
                    return s_windowManager;
                case "activity":
                    return new ActivityManager();
                default:
                    return null;
            }
        }
    }
}
