namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// Commonly used spatial references.
    /// </summary>
    public static class SpatialReferences
    {
        /// <summary>
        /// Gets WGS 84 (wkid 4326): longitude and latitude in degrees.
        /// </summary>
        public static SpatialReference Wgs84 { get; } = new SpatialReference(4326);

        /// <summary>
        /// Gets Web Mercator (wkid 3857): metres on a sphere of radius 6378137.
        /// </summary>
        public static SpatialReference WebMercator { get; } = new SpatialReference(3857);
    }
}
