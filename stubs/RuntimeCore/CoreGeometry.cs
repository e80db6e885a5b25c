// Stand-in for the native map engine's generated wrapper: the base of all geometries.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Base of the engine geometries.</summary>
    public abstract class CoreGeometry
    {
        internal CoreGeometry(CoreSpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        /// <summary>Gets the spatial reference (null when none).</summary>
        public CoreSpatialReference SpatialReference { get; }
    }
}
