// Stand-in for the native map engine's generated wrapper: a map view's location display.
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The device location shown on a map.</summary>
    public class CoreLocationDisplay
    {
        /// <summary>Gets or sets how the map follows the location.</summary>
        public LocationDisplayAutoPanMode AutoPanMode { get; set; } = LocationDisplayAutoPanMode.Off;

        /// <summary>Gets or sets whether the location is shown.</summary>
        public bool IsEnabled { get; set; }
    }
}
