// Stand-in for the native map engine's generated wrapper: a point.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A point with x, y and optionally z.</summary>
    public class CorePoint : CoreGeometry
    {
        /// <summary>Creates a 3D point without a spatial reference.</summary>
        public CorePoint(double x, double y, double z)
            : this(x, y, z, null)
        {
        }

        /// <summary>Creates a 2D point.</summary>
        public CorePoint(double x, double y, CoreSpatialReference spatialReference)
            : base(spatialReference)
        {
            X = x;
            Y = y;
        }

        /// <summary>Creates a 3D point.</summary>
        public CorePoint(double x, double y, double z, CoreSpatialReference spatialReference)
            : this(x, y, spatialReference)
        {
            Z = z;
            HasZ = true;
        }

        /// <summary>Gets x.</summary>
        public double X { get; }

        /// <summary>Gets y.</summary>
        public double Y { get; }

        /// <summary>Gets z (0 for a 2D point).</summary>
        public double Z { get; }

        /// <summary>Gets whether the point has z.</summary>
        public bool HasZ { get; }
    }
}
