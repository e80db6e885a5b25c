// Stand-in for the native map engine's generated wrapper: a multipoint.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A set of points.</summary>
    public class CoreMultipoint : CoreGeometry
    {
        /// <summary>Creates the multipoint from a copy of <paramref name="points"/>.</summary>
        public CoreMultipoint(IReadOnlyList<CorePoint> points, CoreSpatialReference spatialReference)
            : base(spatialReference)
        {
            Points = (points ?? throw new ArgumentNullException(nameof(points))).ToArray();
        }

        /// <summary>Gets the points.</summary>
        public IReadOnlyList<CorePoint> Points { get; }
    }
}
