/*
 * Pairs an engine camera controller with a wrapper object, registering each new wrapper under its
 * engine object in the wrapper cache.
 */
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Decides how a scene view's camera moves during navigation.
    /// </summary>
    public class CameraController
    {
        internal CameraController(CoreCameraController coreCameraController)
        {
            CoreCameraController = coreCameraController;
            WrapperCache.Register(coreCameraController, this);
        }

        internal CoreCameraController CoreCameraController { get; }

        internal static CameraController CreateFromCore(CoreCameraController core)
        {
            // An engine globe controller is wrapped as a GlobeCameraController; any other engine
            // controller gets the base class.
            return WrapperCache.GetOrCreate(core, () => core is CoreGlobeCameraController globe
                ? new GlobeCameraController(globe)
                : new CameraController(core));
        }
    }
}
