namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Data of an input event on a view.</summary>
    internal interface IGeoViewInputEventArgs
    {
    }
}
