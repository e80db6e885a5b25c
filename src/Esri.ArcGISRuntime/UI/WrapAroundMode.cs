namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Whether a map view wraps around the date line.
    /// </summary>
    public enum WrapAroundMode
    {
        /// <summary>Wrap around when the map supports it.</summary>
        EnabledWhenSupported = 0,
        /// <summary>Never wrap around.</summary>
        Disabled = 1,
    }
}
