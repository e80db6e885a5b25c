// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the attribution text changes.</summary>
    public interface ICoreCallback_GeoView_AttributionChanged
    {
        /// <summary>Called when the attribution text changes.</summary>
        void AttributionChanged();
    }
}
