using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// A geometry with an optional symbol, shown when added to a <see cref="UI.GraphicsOverlay"/>.
    /// </summary>
    public class Graphic : GeoElement
    {
        /// <summary>
        /// Initializes a new graphic.
        /// </summary>
        /// <param name="geometry">The shape and location of the graphic.</param>
        /// <param name="symbol">The symbol to draw it with; null lets the overlay's renderer choose.</param>
        public Graphic(Geometry.Geometry geometry, Symbol symbol)
        {
            CoreGraphic = new CoreGraphic(geometry?.CoreGeometry);
            Symbol = symbol;
            WrapperCache.Register(CoreGraphic, this);
        }

        private Graphic(CoreGraphic coreGraphic)
        {
            CoreGraphic = coreGraphic;
        }

        internal CoreGraphic CoreGraphic { get; }

        /// <summary>
        /// Gets or sets the shape and location of the graphic.
        /// </summary>
        public Geometry.Geometry Geometry
        {
            get { return Esri.ArcGISRuntime.Geometry.Geometry.CreateFromCore(CoreGraphic.Geometry); }
            set { CoreGraphic.Geometry = value?.CoreGeometry; }
        }

        /// <summary>
        /// Gets or sets the symbol of the graphic; null lets the overlay's renderer choose.
        /// </summary>
        public Symbol Symbol { get; set; }

        /// <summary>
        /// Gets the overlay the graphic is in, or null.
        /// </summary>
        public GraphicsOverlay GraphicsOverlay
        {
            get { return GraphicsOverlay.CreateFromCore(CoreGraphic.GraphicsOverlay); }
        }

        internal static Graphic CreateFromCore(CoreGraphic core)
        {
            return WrapperCache.GetOrCreate(core, () => new Graphic(core));
        }
    }
}
