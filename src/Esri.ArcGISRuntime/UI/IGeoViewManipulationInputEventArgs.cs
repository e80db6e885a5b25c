namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Data of one manipulation step on a view.</summary>
    internal interface IGeoViewManipulationInputEventArgs : IGeoViewInputEventArgs
    {
    }
}
