namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// How a scene view is lit by the sun.
    /// </summary>
    public enum LightingMode
    {
        /// <summary>No sun light.</summary>
        NoLight = 0,
        /// <summary>Sun light without shadows.</summary>
        Light = 1,
        /// <summary>Sun light and shadows.</summary>
        LightAndShadows = 2,
    }
}
