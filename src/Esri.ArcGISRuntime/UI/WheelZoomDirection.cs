namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Which way the mouse wheel zooms.
    /// </summary>
    public enum WheelZoomDirection
    {
        /// <summary>Wheel forward zooms in.</summary>
        Default = 0,
        /// <summary>Wheel forward zooms out.</summary>
        Reversed = 1,
        /// <summary>Same as <see cref="Reversed"/>.</summary>
        Inverted = Reversed,
    }
}
