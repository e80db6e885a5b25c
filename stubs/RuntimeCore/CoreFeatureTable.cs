// Stand-in for the native map engine's generated wrapper: a feature table.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A table of features.</summary>
    public class CoreFeatureTable
    {
        /// <summary>Gets the features (items are <see cref="CoreFeature"/>).</summary>
        public CoreVector Features { get; } = new CoreVector();

        /// <summary>Gets the layer that shows this table.</summary>
        public CoreFeatureLayer Layer { get; internal set; }

        /// <summary>Adds a feature and makes this its table.</summary>
        public void AddFeature(CoreFeature feature)
        {
            feature.FeatureTable = this;
            Features.Add(feature);
        }
    }
}
