// Stand-in for the native map engine's generated wrapper: a polyline.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A polyline: paths of points.</summary>
    public class CorePolyline : CoreGeometry
    {
        /// <summary>Creates the polyline from a copy of <paramref name="parts"/>.</summary>
        public CorePolyline(IReadOnlyList<IReadOnlyList<CorePoint>> parts, CoreSpatialReference spatialReference)
            : base(spatialReference)
        {
            Parts = (parts ?? throw new ArgumentNullException(nameof(parts))).Select(p => (IReadOnlyList<CorePoint>)p.ToArray()).ToArray();
        }

        /// <summary>Gets the parts.</summary>
        public IReadOnlyList<IReadOnlyList<CorePoint>> Parts { get; }
    }
}
