namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The kind of device that points at a view.
    /// </summary>
    public enum PointerDeviceType
    {
        /// <summary>A finger on a touch screen.</summary>
        Touch = 0,
        /// <summary>A mouse.</summary>
        Mouse = 2,
    }
}
