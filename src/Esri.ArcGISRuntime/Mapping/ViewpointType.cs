namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// The kind of viewpoint to get from a view.
    /// </summary>
    public enum ViewpointType
    {
        /// <summary>A center point and a scale.</summary>
        CenterAndScale = 0,
        /// <summary>A geometry that bounds the visible area.</summary>
        BoundingGeometry = 1,
    }
}
