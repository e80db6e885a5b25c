// Stand-in for the native map engine's generated wrapper: a spatial reference.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A spatial reference given by its well-known id (4326 = WGS84 degrees, 3857 = Web Mercator metres).</summary>
    public class CoreSpatialReference
    {
        /// <summary>Creates the spatial reference with the given well-known id.</summary>
        public CoreSpatialReference(int wkid)
        {
            Wkid = wkid;
        }

        /// <summary>Gets the well-known id.</summary>
        public int Wkid { get; }

        // True when both are null or have the same well-known id.
        internal static bool AreEqual(CoreSpatialReference a, CoreSpatialReference b) => a?.Wkid == b?.Wkid;

        // Metres per x/y unit: 111319.49 for degrees (wkid 4326), else 1.
        internal static double MetresPerUnit(CoreSpatialReference sr) => sr?.Wkid == 4326 ? 111319.49 : 1;
    }
}
