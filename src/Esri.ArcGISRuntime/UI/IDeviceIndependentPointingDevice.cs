namespace Esri.ArcGISRuntime.UI
{
    /// <summary>The device that produced an input, as handed to listeners of the map view's pointer events.</summary>
    internal interface IDeviceIndependentPointingDevice
    {
    }
}
