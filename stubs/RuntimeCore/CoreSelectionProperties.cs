// Stand-in for the native map engine's generated wrapper: a view's selection properties.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>How selected elements are drawn.</summary>
    public class CoreSelectionProperties
    {
        /// <summary>Gets or sets the selection color (cyan by default).</summary>
        public CoreColor Color { get; set; } = new CoreRGBColor(0, 255, 255, 255);
    }
}
