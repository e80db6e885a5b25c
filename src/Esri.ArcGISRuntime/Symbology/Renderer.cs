using Esri.ArcGISRuntime.Data;

namespace Esri.ArcGISRuntime.Symbology
{
    /// <summary>
    /// A simple renderer: gives every element the same symbol.
    /// </summary>
    public class Renderer
    {
        private readonly Symbol _symbol;

        /// <summary>
        /// Creates a renderer that draws every element with <paramref name="symbol"/>.
        /// </summary>
        public Renderer(Symbol symbol)
        {
            _symbol = symbol;
        }

        /// <summary>
        /// Returns the symbol used to draw <paramref name="geoElement"/>.
        /// </summary>
        public Symbol GetSymbol(GeoElement geoElement)
        {
            return _symbol;
        }
    }
}
