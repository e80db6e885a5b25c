namespace Esri.ArcGISRuntime.Data
{
    /// <summary>
    /// An element with a geometry shown in a view, such as a feature or a graphic.
    /// </summary>
    public interface GeoElement
    {
        /// <summary>
        /// Gets the geometry of the element.
        /// </summary>
        Geometry.Geometry Geometry { get; }
    }
}
