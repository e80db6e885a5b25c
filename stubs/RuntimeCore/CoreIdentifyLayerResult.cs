// Stand-in for the native map engine's generated wrapper: the result of identifying a layer.
using System.Collections.Generic;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The features of one layer found by an identify, topmost first.</summary>
    public class CoreIdentifyLayerResult
    {
        /// <summary>Creates the result.</summary>
        public CoreIdentifyLayerResult(CoreLayer layer, IReadOnlyList<CoreFeature> elements)
        {
            Layer = layer;
            GeoElements = elements;
        }

        /// <summary>Gets the layer.</summary>
        public CoreLayer Layer { get; }

        /// <summary>Gets the features found.</summary>
        public IReadOnlyList<CoreFeature> GeoElements { get; }
    }
}
