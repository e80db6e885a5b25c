// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the view's spatial reference changes.</summary>
    public interface ICoreCallback_GeoView_SpatialReferenceChanged
    {
        /// <summary>Called when the view's spatial reference changes.</summary>
        void SpatialReferenceChanged();
    }
}
