using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Data
{
    /// <summary>
    /// A geographic feature: a geometry stored in a <see cref="Data.FeatureTable"/>.
    /// </summary>
    public class Feature : GeoElement
    {
        /// <summary>
        /// Creates a feature with <paramref name="geometry"/>; add it to a table with <see cref="FeatureTable.AddFeature"/>.
        /// </summary>
        public Feature(Geometry.Geometry geometry)
            : this(new CoreFeature(geometry?.CoreGeometry))
        {
            WrapperCache.Register(CoreFeature, this);
        }

        private Feature(CoreFeature core)
        {
            CoreFeature = core;
        }

        internal CoreFeature CoreFeature { get; }

        /// <summary>
        /// Gets the geometry of the feature.
        /// </summary>
        public Geometry.Geometry Geometry => Esri.ArcGISRuntime.Geometry.Geometry.CreateFromCore(CoreFeature.Geometry);

        /// <summary>
        /// Gets the table that holds the feature, or null before it is added to one.
        /// </summary>
        public FeatureTable FeatureTable => FeatureTable.CreateFromCore(CoreFeature.FeatureTable);

        internal static Feature CreateFromCore(CoreFeature core)
        {
            return WrapperCache.GetOrCreate(core, () => new Feature(core));
        }
    }
}
