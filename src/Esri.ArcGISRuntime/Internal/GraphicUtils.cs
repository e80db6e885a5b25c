using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Converts colors between <see cref="System.Drawing.Color"/> and the engine's color types.
    /// </summary>
    internal static class GraphicUtils
    {
        /// <summary>
        /// Returns an engine RGB color with the components of <paramref name="color"/>.
        /// </summary>
        internal static CoreRGBColor FromColorToCore(this System.Drawing.Color color)
        {
            return new CoreRGBColor(color.R, color.G, color.B, color.A);
        }
    }
}
