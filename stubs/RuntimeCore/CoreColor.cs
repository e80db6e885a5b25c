// Stand-in for the native map engine's generated wrapper: a color.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Base of the engine colors.</summary>
    public class CoreColor
    {
    }
}
