// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when a frame starts and when it completes.</summary>
    public interface ICoreCallback_GeoView_DrawStatusChanged
    {
        /// <summary>Called when a frame starts and when it completes.</summary>
        void DrawStatusChanged(CoreDrawStatus status);
    }
}
