namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The orientation of the device that took a camera image.
    /// </summary>
    public enum DeviceOrientation
    {
        /// <summary>Portrait.</summary>
        Portrait = 0,
        /// <summary>Landscape, turned right.</summary>
        LandscapeRight = 1,
        /// <summary>Portrait, upside down.</summary>
        ReversePortrait = 2,
        /// <summary>Landscape, turned left.</summary>
        LandscapeLeft = 3,
    }
}
