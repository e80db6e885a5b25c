// Stand-in for the native map engine's generated wrapper: a layer's view state.
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The state of a layer in a view.</summary>
    public class CoreLayerViewState
    {
        /// <summary>Creates the state.</summary>
        public CoreLayerViewState(LayerViewStatus status)
        {
            Status = status;
        }

        /// <summary>Gets the status.</summary>
        public LayerViewStatus Status { get; }
    }
}
