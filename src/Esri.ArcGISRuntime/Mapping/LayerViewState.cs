using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// The state of a layer in a view.
    /// </summary>
    public class LayerViewState
    {
        private readonly CoreLayerViewState _coreLayerViewState;

        private LayerViewState(CoreLayerViewState core)
        {
            _coreLayerViewState = core;
        }

        /// <summary>
        /// Gets the status of the layer in the view.
        /// </summary>
        public LayerViewStatus Status => _coreLayerViewState.Status;

        internal static LayerViewState CreateFromCore(CoreLayerViewState core)
        {
            return WrapperCache.GetOrCreate(core, () => new LayerViewState(core));
        }
    }
}
