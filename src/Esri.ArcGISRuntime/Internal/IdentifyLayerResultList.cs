using System.Collections.ObjectModel;
using System.Linq;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Read-only list of the layer identify results held in an engine array.
    /// </summary>
    internal class IdentifyLayerResultList : ReadOnlyCollection<IdentifyLayerResult>
    {
        /// <summary>
        /// Wraps every <see cref="CoreIdentifyLayerResult"/> of <paramref name="coreArray"/> (null: empty list).
        /// </summary>
        internal IdentifyLayerResultList(CoreArray coreArray)
            : base((coreArray ?? new CoreArray()).Cast<CoreIdentifyLayerResult>()
                  .Select(IdentifyLayerResult.CreateFromCore).ToList())
        {
        }
    }
}
