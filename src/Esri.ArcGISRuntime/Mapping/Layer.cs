using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// Base class of the layers of a map or scene.
    /// </summary>
    public abstract class Layer
    {
        internal Layer(CoreLayer coreLayer)
        {
            CoreLayer = coreLayer;
        }

        internal CoreLayer CoreLayer { get; }

        /// <summary>
        /// Gets or sets the attribution (credits) of the layer's data, shown in the view's attribution bar.
        /// </summary>
        public string Attribution
        {
            get { return CoreLayer.Attribution; }
            set { CoreLayer.Attribution = value; }
        }

        internal static Layer CreateFromCore(CoreLayer core)
        {
            return core is CoreFeatureLayer featureLayer
                ? FeatureLayer.CreateFromCore(featureLayer)
                : WrapperCache.GetOrCreate<Layer>(core, () => null);
        }
    }
}
