// Stand-in for the native map engine's generated wrapper: a screen coordinate.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A screen coordinate in pixels (origin top-left, y down).</summary>
    public class CoreCoordinate2D
    {
        /// <summary>Gets or sets x.</summary>
        public double X { get; set; }

        /// <summary>Gets or sets y.</summary>
        public double Y { get; set; }
    }
}
