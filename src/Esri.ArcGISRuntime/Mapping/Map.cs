using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// A 2D map: a spatial reference and layers, shown by a MapView.
    /// </summary>
    public class Map
    {
        private readonly CoreVectorCollection<Layer> _operationalLayers;

        /// <summary>
        /// Creates an empty map in <paramref name="spatialReference"/>.
        /// </summary>
        public Map(SpatialReference spatialReference)
        {
            CoreMap = new CoreMap(spatialReference?.CoreSpatialReference);
            _operationalLayers = new CoreVectorCollection<Layer>(CoreMap.OperationalLayers, l => l.CoreLayer);
            WrapperCache.Register(CoreMap, this);
        }

        internal CoreMap CoreMap { get; }

        /// <summary>
        /// Gets the load status (the map loads when it is set on a view).
        /// </summary>
        public LoadStatus LoadStatus => CoreMap.LoadStatus;

        /// <summary>
        /// Gets the layers shown on the map, bottom first.
        /// </summary>
        public IList<Layer> OperationalLayers => _operationalLayers;

        /// <summary>
        /// Gets a snapshot of all the layers of the map.
        /// </summary>
        public IReadOnlyList<Layer> AllLayers => _operationalLayers.ToArray();
    }
}
