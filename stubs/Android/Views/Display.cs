// Stand-in for the Android host API (Mono.Android): a display whose density the host sets.
using Android.Util;

namespace Android.Views
{
    /// <summary>A display.</summary>
    public class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        /// <summary>Fills <paramref name="outMetrics"/>: density from <see cref="DisplayMetrics.HostDensity"/>.</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            float density = DisplayMetrics.HostDensity;
            outMetrics.Density = density;
        }
    }
}
