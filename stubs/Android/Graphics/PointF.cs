// Stand-in for the Android host API (Mono.Android): a point with float coordinates.
namespace Android.Graphics
{
    /// <summary>A point with float coordinates.</summary>
    public class PointF : Java.Lang.Object
    {
        /// <summary>The x coordinate.</summary>
        public float X;

        /// <summary>The y coordinate.</summary>
        public float Y;

        /// <summary>Creates the point.</summary>
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
