using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// A 3D scene: a spatial reference and layers, shown by a SceneView.
    /// </summary>
    public class Scene
    {
        private readonly CoreVectorCollection<Layer> _operationalLayers;

        /// <summary>
        /// Creates an empty scene in <paramref name="spatialReference"/>.
        /// </summary>
        public Scene(SpatialReference spatialReference)
        {
            CoreScene = new CoreScene(spatialReference?.CoreSpatialReference);
            _operationalLayers = new CoreVectorCollection<Layer>(CoreScene.OperationalLayers, l => l.CoreLayer);
            WrapperCache.Register(CoreScene, this);
        }

        internal CoreScene CoreScene { get; }

        /// <summary>
        /// Gets the load status (the scene loads when it is set on a view).
        /// </summary>
        public LoadStatus LoadStatus => CoreScene.LoadStatus;

        /// <summary>
        /// Gets the layers shown on the scene, bottom first.
        /// </summary>
        public IList<Layer> OperationalLayers => _operationalLayers;

        /// <summary>
        /// Gets a snapshot of all the layers of the scene.
        /// </summary>
        public IReadOnlyList<Layer> AllLayers => _operationalLayers.ToArray();
    }
}
