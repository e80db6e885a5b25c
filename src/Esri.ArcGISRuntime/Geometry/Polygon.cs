using System.Collections.Generic;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// An area bounded by one or more closed rings.
    /// </summary>
    public class Polygon : Geometry
    {
        /// <summary>
        /// Creates a polygon with one ring through <paramref name="points"/> (the ring closes by itself).
        /// </summary>
        public Polygon(IEnumerable<MapPoint> points, SpatialReference spatialReference)
            : base(new CorePolygon(ToCoreParts(points, spatialReference), spatialReference?.CoreSpatialReference))
        {
            WrapperCache.Register(CoreGeometry, this);
        }

        private Polygon(CorePolygon core)
            : base(core)
        {
        }

        internal static Polygon CreateFromCore(CorePolygon core)
        {
            return WrapperCache.GetOrCreate(core, () => new Polygon(core));
        }
    }
}
