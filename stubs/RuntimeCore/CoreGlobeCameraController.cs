// Stand-in for the native map engine's generated wrapper: the default scene camera controller.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The controller that lets the camera move freely over the surface.</summary>
    public class CoreGlobeCameraController : CoreCameraController
    {
    }
}
