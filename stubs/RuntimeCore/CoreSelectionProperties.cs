// Stand-in for the native map engine's generated wrapper: a view's selection properties.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>How selected elements are drawn.</summary>
    public class CoreSelectionProperties
    {
    }
}
