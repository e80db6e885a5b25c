// Stand-in for the native map engine's generated wrapper: a map.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A map: a spatial reference and operational layers.</summary>
    public class CoreMap
    {
        /// <summary>Creates an empty map in <paramref name="spatialReference"/>.</summary>
        public CoreMap(CoreSpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        /// <summary>Gets the spatial reference.</summary>
        public CoreSpatialReference SpatialReference { get; }

        /// <summary>Gets the operational layers (items are <see cref="CoreLayer"/>), bottom first.</summary>
        public CoreVector OperationalLayers { get; } = new CoreVector();

        /// <summary>Gets or sets the load status (a view loads the map when it is set on it).</summary>
        public LoadStatus LoadStatus { get; set; } = LoadStatus.NotLoaded;
    }
}
