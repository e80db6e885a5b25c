// Stand-in for the Android host API (Mono.Android): an ARGB colour.
namespace Android.Graphics
{
    /// <summary>An ARGB colour.</summary>
    public struct Color
    {
        private readonly int _argb;

        /// <summary>Creates a colour from a packed ARGB value.</summary>
        public Color(int argb) => _argb = argb;

        /// <summary>Opaque black.</summary>
        public static Color Black => Argb(255, 0, 0, 0);

        /// <summary>Fully transparent black.</summary>
        public static Color Transparent => new Color(0);

        /// <summary>Makes a colour from components 0-255.</summary>
        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(((alpha & 0xff) << 24) | ((red & 0xff) << 16) | ((green & 0xff) << 8) | (blue & 0xff));
        }

        /// <summary>Makes an opaque colour from components 0-255.</summary>
        public static Color Rgb(int red, int green, int blue) => Argb(255, red, green, blue);

        /// <summary>Gets the packed ARGB value.</summary>
        public int ToArgb() => _argb;
    }
}
