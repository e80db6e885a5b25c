namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// The result of a nearest-coordinate or nearest-vertex search.
    /// </summary>
    public class ProximityResult
    {
        internal ProximityResult(MapPoint coordinate, double distance)
        {
            Coordinate = coordinate;
            Distance = distance;
        }

        /// <summary>
        /// Gets the nearest coordinate found.
        /// </summary>
        public MapPoint Coordinate { get; }

        /// <summary>
        /// Gets the planar distance from the input point to <see cref="Coordinate"/>, in the geometry's units.
        /// </summary>
        public double Distance { get; }
    }
}
