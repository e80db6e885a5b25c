using System;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// What a view shows: a center and scale, or a geometry to fit, with a rotation.
    /// </summary>
    public class Viewpoint
    {
        /// <summary>
        /// Creates a viewpoint at <paramref name="center"/> and <paramref name="scale"/>, not rotated.
        /// </summary>
        public Viewpoint(MapPoint center, double scale)
            : this(center, scale, 0)
        {
        }

        /// <summary>
        /// Creates a viewpoint at <paramref name="center"/> and <paramref name="scale"/>, rotated by <paramref name="rotation"/> degrees.
        /// </summary>
        public Viewpoint(MapPoint center, double scale, double rotation)
            : this(new CoreViewpoint((center ?? throw new ArgumentNullException(nameof(center))).CorePoint, scale, rotation))
        {
            WrapperCache.Register(CoreViewpoint, this);
        }

        private Viewpoint(CoreViewpoint core)
        {
            CoreViewpoint = core;
        }

        internal CoreViewpoint CoreViewpoint { get; }

        /// <summary>
        /// Gets the center point or the geometry to fit.
        /// </summary>
        public Geometry.Geometry TargetGeometry => Esri.ArcGISRuntime.Geometry.Geometry.CreateFromCore(CoreViewpoint.TargetGeometry);

        /// <summary>
        /// Gets the scale (NaN for a geometry viewpoint).
        /// </summary>
        public double TargetScale => CoreViewpoint.TargetScale;

        internal static Viewpoint CreateFromCore(CoreViewpoint core)
        {
            return WrapperCache.GetOrCreate(core, () => new Viewpoint(core));
        }
    }
}
