// Stand-in for the native map engine's generated wrapper: the result of identifying a graphics overlay.
using System.Collections.Generic;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The graphics of one overlay found by an identify, topmost first.</summary>
    public class CoreIdentifyGraphicsOverlayResult
    {
        /// <summary>Creates the result.</summary>
        public CoreIdentifyGraphicsOverlayResult(CoreGraphicsOverlay graphicsOverlay, IReadOnlyList<CoreGraphic> graphics)
        {
            GraphicsOverlay = graphicsOverlay;
            Graphics = graphics;
        }

        /// <summary>Gets the overlay.</summary>
        public CoreGraphicsOverlay GraphicsOverlay { get; }

        /// <summary>Gets the graphics found.</summary>
        public IReadOnlyList<CoreGraphic> Graphics { get; }
    }
}
