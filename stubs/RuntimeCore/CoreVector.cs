// Stand-in for the native map engine's generated wrapper: a vector of engine objects (overlays, graphics, layers).
using System.Collections.ObjectModel;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A list of engine objects that the engine reads (overlays, graphics, layers, features).</summary>
    public class CoreVector : Collection<object>
    {
    }
}
