// Stand-in for the native map engine's generated wrapper: a feature layer.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A layer showing the features of a table.</summary>
    public class CoreFeatureLayer : CoreLayer
    {
        /// <summary>Creates a layer for <paramref name="featureTable"/>.</summary>
        public CoreFeatureLayer(CoreFeatureTable featureTable)
        {
            FeatureTable = featureTable ?? throw new ArgumentNullException(nameof(featureTable));
            featureTable.Layer = this;
        }

        /// <summary>Gets the table.</summary>
        public CoreFeatureTable FeatureTable { get; }
    }
}
