namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// The state of a layer in a view.
    /// </summary>
    public enum LayerViewStatus
    {
        /// <summary>The layer is shown.</summary>
        Active = 0,
        /// <summary>The layer is not visible.</summary>
        NotVisible = 1,
    }
}
