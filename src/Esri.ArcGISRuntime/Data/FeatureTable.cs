using System;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Data
{
    /// <summary>
    /// A table of features, shown in a map by a <see cref="Mapping.FeatureLayer"/>.
    /// </summary>
    public class FeatureTable
    {
        /// <summary>
        /// Creates an empty feature table.
        /// </summary>
        public FeatureTable()
            : this(new CoreFeatureTable())
        {
            WrapperCache.Register(CoreFeatureTable, this);
        }

        private FeatureTable(CoreFeatureTable core)
        {
            CoreFeatureTable = core;
        }

        internal CoreFeatureTable CoreFeatureTable { get; }

        /// <summary>
        /// Gets the layer that shows this table, or null if none does.
        /// </summary>
        public FeatureLayer FeatureLayer => FeatureLayer.CreateFromCore(CoreFeatureTable.Layer);

        /// <summary>
        /// Adds <paramref name="feature"/> to the table.
        /// </summary>
        public void AddFeature(Feature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            CoreFeatureTable.AddFeature(feature.CoreFeature);
        }

        internal static FeatureTable CreateFromCore(CoreFeatureTable core)
        {
            return WrapperCache.GetOrCreate(core, () => new FeatureTable(core));
        }
    }
}
