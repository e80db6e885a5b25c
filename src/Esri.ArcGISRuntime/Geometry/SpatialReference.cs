using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// A coordinate system, identified by its well-known ID.
    /// </summary>
    public class SpatialReference
    {
        /// <summary>
        /// Creates a spatial reference from a well-known ID (4326 = WGS 84 degrees, 3857 = Web Mercator metres).
        /// </summary>
        public SpatialReference(int wkid)
            : this(new CoreSpatialReference(wkid))
        {
            WrapperCache.Register(CoreSpatialReference, this);
        }

        private SpatialReference(CoreSpatialReference core)
        {
            CoreSpatialReference = core;
        }

        internal CoreSpatialReference CoreSpatialReference { get; }

        /// <summary>
        /// Gets the well-known ID.
        /// </summary>
        public int Wkid => CoreSpatialReference.Wkid;

        /// <summary>
        /// Returns true if <paramref name="other"/> has the same well-known ID.
        /// </summary>
        public bool IsEqual(SpatialReference other)
        {
            return other != null && other.Wkid == Wkid;
        }

        internal static SpatialReference CreateFromCore(CoreSpatialReference core)
        {
            return WrapperCache.GetOrCreate(core, () => new SpatialReference(core));
        }
    }
}
