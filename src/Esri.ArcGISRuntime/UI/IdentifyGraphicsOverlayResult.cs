using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The graphics of one overlay found by an identify.
    /// </summary>
    public sealed class IdentifyGraphicsOverlayResult
    {
        private IdentifyGraphicsOverlayResult(CoreIdentifyGraphicsOverlayResult core)
        {
            GraphicsOverlay = GraphicsOverlay.CreateFromCore(core.GraphicsOverlay);
            Graphics = (core.Graphics ?? new List<CoreGraphic>()).Select(Graphic.CreateFromCore).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the overlay that was searched.
        /// </summary>
        public GraphicsOverlay GraphicsOverlay { get; }

        /// <summary>
        /// Gets the graphics found, in the order the engine returned them.
        /// </summary>
        public IReadOnlyList<Graphic> Graphics { get; }

        internal static IdentifyGraphicsOverlayResult CreateFromCore(CoreIdentifyGraphicsOverlayResult core)
        {
            return WrapperCache.GetOrCreate(core, () => new IdentifyGraphicsOverlayResult(core));
        }
    }
}
