namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Whether a view has finished drawing.
    /// </summary>
    public enum DrawStatus
    {
        /// <summary>Drawing is in progress.</summary>
        InProgress = 0,
        /// <summary>Drawing is completed.</summary>
        Completed = 1,
    }
}
