namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// The result of a nearest-coordinate or nearest-vertex search.
    /// </summary>
    public class ProximityResult
    {
        internal ProximityResult(MapPoint coordinate)
        {
            Coordinate = coordinate;
        }

        /// <summary>
        /// Gets the nearest coordinate found.
        /// </summary>
        public MapPoint Coordinate { get; }
    }
}
