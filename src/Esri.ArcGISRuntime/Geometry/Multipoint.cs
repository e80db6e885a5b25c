/*
 * Wraps an engine multipoint. The public constructor passes the points through ToCoreParts and
 * keeps its only part, so the points stay in order and each one takes spatialReference. A null
 * sequence throws ArgumentNullException before the base constructor runs.
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// An ordered collection of points.
    /// </summary>
    public class Multipoint : Geometry
    {
        /// <summary>
        /// Creates a multipoint of <paramref name="points"/>.
        /// </summary>
        public Multipoint(IEnumerable<MapPoint> points, SpatialReference spatialReference)
            : base(new CoreMultipoint(ToCoreParts(points, spatialReference)[0], spatialReference?.CoreSpatialReference))
        {
            // CreateFromCore looks up the same WrapperCache that this constructor registers the
            // new wrapper with.
            WrapperCache.Register(CoreGeometry, this);
        }

        private Multipoint(CoreMultipoint core)
            : base(core)
        {
        }

        internal static Multipoint CreateFromCore(CoreMultipoint core)
        {
            return WrapperCache.GetOrCreate(core, () => new Multipoint(core));
        }
    }
}
