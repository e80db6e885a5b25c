// Stand-in for the native map engine's generated wrapper: an RGB color.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A color given by red, green, blue and alpha (0-255).</summary>
    public class CoreRGBColor : CoreColor
    {
        /// <summary>Creates the color.</summary>
        public CoreRGBColor(int red, int green, int blue, int alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        /// <summary>Gets red.</summary>
        public int Red { get; }

        /// <summary>Gets green.</summary>
        public int Green { get; }

        /// <summary>Gets blue.</summary>
        public int Blue { get; }

        /// <summary>Gets alpha.</summary>
        public int Alpha { get; }
    }
}
