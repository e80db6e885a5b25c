// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the map view's rotation changes.</summary>
    public interface ICoreCallback_MapView_RotationChanged
    {
        /// <summary>Called when the map view's rotation changes.</summary>
        void RotationChanged();
    }
}
