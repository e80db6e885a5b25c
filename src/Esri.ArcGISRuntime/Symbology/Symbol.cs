using System.Threading.Tasks;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.Symbology
{
    /// <summary>
    /// A symbol that draws a geometry with a color and a size.
    /// </summary>
    public class Symbol
    {
        /// <summary>
        /// Creates a symbol of <paramref name="color"/> and <paramref name="size"/> (in device-independent pixels).
        /// </summary>
        public Symbol(System.Drawing.Color color, double size)
            : this(new CoreSymbol(color.FromColorToCore(), size))
        {
            WrapperCache.Register(CoreSymbol, this);
        }

        private Symbol(CoreSymbol core)
        {
            CoreSymbol = core;
        }

        internal CoreSymbol CoreSymbol { get; }

        /// <summary>
        /// Creates an image of the symbol for a screen of <paramref name="dpi"/> dots per inch.
        /// </summary>
        internal async Task<RuntimeImage> CreateSwatchAsync(float dpi)
        {
            var image = await CoreSymbol.CreateSwatchAsync(dpi).AsTask<CoreImage>().ConfigureAwait(false);
            return RuntimeImage.CreateFromCore(image, dpi);
        }
    }
}
