// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when a layer's view state changes.</summary>
    public interface ICoreCallback_GeoView_LayerViewStateChanged
    {
        /// <summary>Called when a layer's view state changes.</summary>
        void LayerViewStateChanged(CoreLayer coreLayer, CoreLayerViewState layerViewState);
    }
}
