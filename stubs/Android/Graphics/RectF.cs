// Stand-in for the Android host API (Mono.Android): a float rectangle.
namespace Android.Graphics
{
    /// <summary>A float rectangle.</summary>
    public class RectF : Java.Lang.Object
    {
        /// <summary>The edges.</summary>
        public float Left, Top, Right, Bottom;

        /// <summary>Creates the rectangle.</summary>
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
