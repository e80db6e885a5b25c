using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// The elements of one layer found at a screen location.
    /// </summary>
    public class IdentifyLayerResult
    {
        private IdentifyLayerResult(CoreIdentifyLayerResult core)
        {
            Layer = Layer.CreateFromCore(core.Layer);
            GeoElements = core.GeoElements.Select(Feature.CreateFromCore).ToList<GeoElement>();
        }

        /// <summary>
        /// Gets the layer that was identified.
        /// </summary>
        public Layer Layer { get; }

        /// <summary>
        /// Gets the features found.
        /// </summary>
        public IReadOnlyList<GeoElement> GeoElements { get; }

        internal static IdentifyLayerResult CreateFromCore(CoreIdentifyLayerResult core)
        {
            return WrapperCache.GetOrCreate(core, () => new IdentifyLayerResult(core));
        }
    }
}
