// Stand-in for the native map engine's generated wrapper: a scene camera controller.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Base of the controllers that govern a scene view's camera.</summary>
    public class CoreCameraController
    {
    }
}
