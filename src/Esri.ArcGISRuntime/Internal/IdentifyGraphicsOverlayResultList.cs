using System.Collections.ObjectModel;
using System.Linq;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Read-only list of the graphics overlay identify results held in an engine array.
    /// </summary>
    internal class IdentifyGraphicsOverlayResultList : ReadOnlyCollection<IdentifyGraphicsOverlayResult>
    {
        /// <summary>
        /// Wraps every <see cref="CoreIdentifyGraphicsOverlayResult"/> of <paramref name="coreArray"/> (null: empty list).
        /// </summary>
        internal IdentifyGraphicsOverlayResultList(CoreArray coreArray)
            : base((coreArray ?? new CoreArray()).Cast<CoreIdentifyGraphicsOverlayResult>()
                  .Select(IdentifyGraphicsOverlayResult.CreateFromCore).ToList())
        {
        }
    }
}
