// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the view's centre, scale, rotation, camera or size changes.</summary>
    public interface ICoreCallback_GeoView_ViewpointChanged
    {
        /// <summary>Called when the view's centre, scale, rotation, camera or size changes.</summary>
        void ViewpointChanged();
    }
}
