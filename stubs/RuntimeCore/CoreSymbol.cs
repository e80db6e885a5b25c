// Stand-in for the native map engine's generated wrapper: a symbol.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A symbol: a color and a size in DIPs.</summary>
    public class CoreSymbol
    {
        /// <summary>Creates the symbol.</summary>
        public CoreSymbol(CoreColor color, double size)
        {
            Size = size;
        }

        /// <summary>Gets the size in DIPs.</summary>
        public double Size { get; }

        /// <summary>Creates a square swatch image of the symbol's size at <paramref name="dpi"/> (result: <see cref="CoreImage"/>).</summary>
        public CoreTask CreateSwatchAsync(float dpi)
        {
            return CoreTask.Run(() => new CoreImage(Math.Max(1, (int)Math.Ceiling(Size * dpi / 96)), Math.Max(1, (int)Math.Ceiling(Size * dpi / 96))));
        }
    }
}
