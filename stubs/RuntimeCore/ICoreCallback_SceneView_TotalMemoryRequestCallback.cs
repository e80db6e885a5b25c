// Stand-in for the native map engine's generated wrapper: a view callback.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Listener the engine calls once, on the first draw or resize, to ask for the memory limit (answer with SetTotalMemory).</summary>
    public interface ICoreCallback_SceneView_TotalMemoryRequestCallback
    {
        /// <summary>Called once, on the first draw or resize, to ask for the memory limit (answer with SetTotalMemory).</summary>
        void TotalMemoryRequestCallback();
    }
}
