// Stand-in for the native map engine's generated wrapper: a graphic.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A graphic: a geometry shown in a graphics overlay.</summary>
    public class CoreGraphic
    {
        /// <summary>Creates a graphic with the given geometry.</summary>
        public CoreGraphic(CoreGeometry geometry)
        {
            Geometry = geometry;
        }

        /// <summary>Gets or sets the geometry.</summary>
        public CoreGeometry Geometry { get; set; }

        /// <summary>Gets the overlay the graphic was added to.</summary>
        public CoreGraphicsOverlay GraphicsOverlay { get; internal set; }
    }
}
