// Stand-in for the native map engine's generated wrapper: a view's label properties.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>How a view draws labels.</summary>
    public class CoreViewLabelProperties
    {
    }
}
