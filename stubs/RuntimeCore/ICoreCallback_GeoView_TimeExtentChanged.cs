// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the view's time extent is set.</summary>
    public interface ICoreCallback_GeoView_TimeExtentChanged
    {
        /// <summary>Called when the view's time extent is set.</summary>
        void TimeExtentChanged();
    }
}
