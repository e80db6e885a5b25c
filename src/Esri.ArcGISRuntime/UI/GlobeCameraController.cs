using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The default camera controller: free navigation around the whole globe.
    /// </summary>
    public class GlobeCameraController : CameraController
    {
        /// <summary>
        /// Initializes a new globe camera controller.
        /// </summary>
        public GlobeCameraController()
            : this(new CoreGlobeCameraController())
        {
        }

        internal GlobeCameraController(CoreGlobeCameraController coreCameraController)
            : base(coreCameraController)
        {
        }
    }
}
