using System;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// A layer that shows the features of a <see cref="Data.FeatureTable"/>.
    /// </summary>
    public class FeatureLayer : Layer
    {
        /// <summary>
        /// Creates a layer showing <paramref name="featureTable"/>.
        /// </summary>
        public FeatureLayer(FeatureTable featureTable)
            : this(new CoreFeatureLayer((featureTable ?? throw new ArgumentNullException(nameof(featureTable))).CoreFeatureTable))
        {
            WrapperCache.Register(CoreLayer, this);
        }

        private FeatureLayer(CoreFeatureLayer core)
            : base(core)
        {
        }

        /// <summary>
        /// Gets or sets the renderer that gives the features their symbol.
        /// </summary>
        public Renderer Renderer { get; set; }

        internal static FeatureLayer CreateFromCore(CoreFeatureLayer core)
        {
            return WrapperCache.GetOrCreate(core, () => new FeatureLayer(core));
        }
    }
}
