// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when navigation starts or ends.</summary>
    public interface ICoreCallback_GeoView_NavigationChanged
    {
        /// <summary>Called when navigation starts or ends.</summary>
        void NavigationChanged(bool isNavigating);
    }
}
