using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// A point: x, y and optionally z coordinates.
    /// </summary>
    public class MapPoint : Geometry
    {
        /// <summary>
        /// Creates a 2D point in <paramref name="spatialReference"/>.
        /// </summary>
        public MapPoint(double x, double y, SpatialReference spatialReference)
            : base(new CorePoint(x, y, spatialReference?.CoreSpatialReference))
        {
            WrapperCache.Register(CoreGeometry, this);
        }

        /// <summary>
        /// Creates a 3D point in <paramref name="spatialReference"/>.
        /// </summary>
        public MapPoint(double x, double y, double z, SpatialReference spatialReference)
            : base(new CorePoint(x, y, z, spatialReference?.CoreSpatialReference))
        {
            WrapperCache.Register(CoreGeometry, this);
        }

        private MapPoint(CorePoint core)
            : base(core)
        {
        }

        internal CorePoint CorePoint => (CorePoint)CoreGeometry;

        /// <summary>Gets the x coordinate.</summary>
        public double X => CorePoint.X;

        /// <summary>Gets the y coordinate.</summary>
        public double Y => CorePoint.Y;

        /// <summary>Gets the z coordinate (0 for a 2D point).</summary>
        public double Z => CorePoint.Z;

        /// <summary>Gets a value indicating whether the point has a z coordinate.</summary>
        public bool HasZ => CorePoint.HasZ;

        internal static MapPoint CreateFromCore(CorePoint core)
        {
            return WrapperCache.GetOrCreate(core, () => new MapPoint(core));
        }
    }
}
