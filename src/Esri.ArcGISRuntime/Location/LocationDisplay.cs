using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.Location
{
    /// <summary>
    /// Shows the device location on a map view and may keep the map following it.
    /// </summary>
    public sealed class LocationDisplay
    {
        private readonly CoreLocationDisplay _coreLocationDisplay;

        private LocationDisplay(CoreLocationDisplay coreLocationDisplay)
        {
            _coreLocationDisplay = coreLocationDisplay;
        }

        /// <summary>
        /// Gets or sets how the map follows the location.
        /// </summary>
        public LocationDisplayAutoPanMode AutoPanMode
        {
            get { return _coreLocationDisplay.AutoPanMode; }
            set { _coreLocationDisplay.AutoPanMode = value; }
        }

        /// <summary>
        /// Gets or sets whether the location is shown.
        /// </summary>
        public bool IsEnabled
        {
            get { return _coreLocationDisplay.IsEnabled; }
            set { _coreLocationDisplay.IsEnabled = value; }
        }

        internal static LocationDisplay CreateFromCore(CoreLocationDisplay core)
        {
            return WrapperCache.GetOrCreate(core, () => new LocationDisplay(core));
        }
    }
}
