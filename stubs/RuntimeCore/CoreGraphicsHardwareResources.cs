// Stand-in for the native map engine's generated wrapper: what a paused view does with its GPU resources.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>What a paused view does with its graphics resources.</summary>
    public enum CoreGraphicsHardwareResources
    {
        /// <summary>Release them.</summary>
        Discard = 0,
    }
}
