// Stand-in for the native map engine's generated wrapper: a feature.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A feature: a geometry held in a feature table.</summary>
    public class CoreFeature
    {
        /// <summary>Creates a feature with the given geometry.</summary>
        public CoreFeature(CoreGeometry geometry)
        {
            Geometry = geometry;
        }

        /// <summary>Gets or sets the geometry.</summary>
        public CoreGeometry Geometry { get; set; }

        /// <summary>Gets the table the feature was added to.</summary>
        public CoreFeatureTable FeatureTable { get; internal set; }
    }
}
