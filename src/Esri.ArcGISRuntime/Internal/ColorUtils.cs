using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using System;
using System.Drawing;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Utility class to help colors work on the Android platform
    /// </summary>
    internal static class ColorUtils
    {
        /// <summary>
        /// Convert a <see cref="CoreColor"/> to platform <see cref="Color"/>
        /// </summary>
        public static Color FromCoreToPlatformColor(CoreColor coreColor)
        {
            // A null engine color becomes transparent white. So does any engine color that is not
            // an RGB color, so callers always get a color back.
            if (coreColor == null)
            {
                return Color.FromArgb(0, 255, 255, 255);
            }

            if (coreColor is CoreRGBColor color)
            {
                return Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
            }

            return Color.FromArgb(0, 255, 255, 255);
        }
    }
}
