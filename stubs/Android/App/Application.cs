// Stand-in for the Android host API (Mono.Android): the application and its context.
using Android.Content;

namespace Android.App
{
    /// <summary>The application; <see cref="Context"/> is the application context.</summary>
    public class Application : Context
    {
        private static readonly Application s_application = new Application();

        /// <summary>Creates an application object (a host may pass one as a view's context in design mode).</summary>
        public Application()
        {
        }

        /// <summary>Gets the application context; null while the host is a designer (<see cref="DesignMode"/>).</summary>
        public static Context Context
        {
            // Android's Application.Context is the running app's context; this stub returns one
            // shared Application to every caller, or null when DesignMode is set.
            get { return DesignMode ? null : s_application; }
        }

        /// <summary>
        /// Host-side (not Android API): true when the host is a layout designer. Then views report
        /// IsInEditMode true and there is no application context (<see cref="Context"/> is null), both at once.
        /// Default false. Set it before the first view is created.
        /// </summary>
        public static bool DesignMode { get; set; }
    }
}
