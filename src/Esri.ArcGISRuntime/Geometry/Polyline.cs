using System.Collections.Generic;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// A line made of one or more parts, each a path of connected segments.
    /// </summary>
    public class Polyline : Geometry
    {
        /// <summary>
        /// Creates a polyline with one part through <paramref name="points"/>.
        /// </summary>
        public Polyline(IEnumerable<MapPoint> points, SpatialReference spatialReference)
            : base(new CorePolyline(ToCoreParts(points, spatialReference), spatialReference?.CoreSpatialReference))
        {
            WrapperCache.Register(CoreGeometry, this);
        }

        private Polyline(CorePolyline core)
            : base(core)
        {
        }

        internal static Polyline CreateFromCore(CorePolyline core)
        {
            return WrapperCache.GetOrCreate(core, () => new Polyline(core));
        }
    }
}
