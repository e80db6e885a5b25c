// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls when the view needs a new frame.</summary>
    public interface ICoreCallback_GeoView_DrawRequested
    {
        /// <summary>Called when the view needs a new frame.</summary>
        void DrawRequested();
    }
}
