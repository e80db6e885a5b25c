namespace Esri.ArcGISRuntime.UI
{
    /// <summary>The device that produced an input, as handed to listeners of the map view's pointer events.</summary>
    internal interface IDeviceIndependentPointingDevice
    {
        /// <summary>Gets the kind of device.</summary>
        PointerDeviceType Type { get; }

        /// <summary>Gets the number of pointers currently down.</summary>
        int PointerCount { get; }
    }
}
