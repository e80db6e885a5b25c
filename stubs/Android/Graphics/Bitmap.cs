// Stand-in for the Android host API (Mono.Android): a bitmap (size only; pixels are not decoded).
namespace Android.Graphics
{
    /// <summary>A bitmap; the stand-in knows its size only.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// Stores only the size; unlike an Android bitmap, no pixel memory is held.
        /// </summary>
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>Gets the width in pixels.</summary>
        public int Width { get; }

        /// <summary>Gets the height in pixels.</summary>
        public int Height { get; }
    }
}
