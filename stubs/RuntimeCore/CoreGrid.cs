// Stand-in for the native map engine's generated wrapper: a map view's coordinate grid.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A coordinate grid drawn over a map.</summary>
    public class CoreGrid
    {
    }
}
