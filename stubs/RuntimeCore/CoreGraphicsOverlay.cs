// Stand-in for the native map engine's generated wrapper: a graphics overlay.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>An overlay of graphics, drawn in list order (the last on top).</summary>
    public class CoreGraphicsOverlay
    {
        /// <summary>Gets the graphics (items are <see cref="CoreGraphic"/>).</summary>
        public CoreVector Graphics { get; } = new CoreVector();

        /// <summary>Adds a graphic and makes this its overlay.</summary>
        public void AddGraphic(CoreGraphic graphic)
        {
            graphic.GraphicsOverlay = this;
            Graphics.Add(graphic);
        }
    }
}
