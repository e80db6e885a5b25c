// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the map view's scale changes.</summary>
    public interface ICoreCallback_MapView_ScaleChanged
    {
        /// <summary>Called when the map view's scale changes.</summary>
        void ScaleChanged();
    }
}
