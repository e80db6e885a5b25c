namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// How the map follows the device location.
    /// </summary>
    public enum LocationDisplayAutoPanMode
    {
        /// <summary>The map does not follow the location.</summary>
        Off = 0,
        /// <summary>The map recenters on the location.</summary>
        Recenter = 1,
        /// <summary>The map follows the location and the direction of travel.</summary>
        Navigation = 2,
        /// <summary>The map follows the location and the compass heading.</summary>
        CompassNavigation = 3,
    }
}
