// Stand-in for the Android host API (Mono.Android): display metrics, with a host-set density.
namespace Android.Util
{
    /// <summary>Metrics of a display, filled by <see cref="Android.Views.Display.GetMetrics"/>.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        private static float s_hostDensity = 1f;

        /// <summary>Creates empty metrics.</summary>
        public DisplayMetrics()
        {
        }

        /// <summary>
        /// Host-side (not Android API): the density of the stand-in's display (pixels per DIP), default 1.
        /// Set it before creating views; gesture slops and the views' scale factor read it.
        /// </summary>
        public static float HostDensity
        {
            get { return s_hostDensity; }
            set { s_hostDensity = value > 0 ? value : 1f; }
        }

        /// <summary>Gets or sets the density (pixels per DIP).</summary>
        public float Density { get; set; }
    }
}
