// Stand-in for the native map engine's generated wrapper: a polygon.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A polygon: rings of points (each ring implicitly closed).</summary>
    public class CorePolygon : CoreGeometry
    {
        /// <summary>Creates the polygon from a copy of <paramref name="parts"/>.</summary>
        public CorePolygon(IReadOnlyList<IReadOnlyList<CorePoint>> parts, CoreSpatialReference spatialReference)
            : base(spatialReference)
        {
            Parts = (parts ?? throw new ArgumentNullException(nameof(parts))).Select(p => (IReadOnlyList<CorePoint>)p.ToArray()).ToArray();
        }

        /// <summary>Gets the parts.</summary>
        public IReadOnlyList<IReadOnlyList<CorePoint>> Parts { get; }
    }
}
