// Stand-in for the native map engine's generated wrapper: a scene location's screen position.
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Where a location appears on screen and whether it is seen.</summary>
    public class CoreLocationToScreenResult
    {
        /// <summary>Creates the result.</summary>
        public CoreLocationToScreenResult(CoreCoordinate2D screenPoint, LocationVisibility visibility)
        {
            ScreenPoint = screenPoint;
            Visibility = visibility;
        }

        /// <summary>Gets the screen point in pixels.</summary>
        public CoreCoordinate2D ScreenPoint { get; }

        /// <summary>Gets the visibility.</summary>
        public LocationVisibility Visibility { get; }
    }
}
