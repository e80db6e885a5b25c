// Stand-in for the native map engine's generated wrapper: a view's draw status.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Whether a view is drawing (same values as the public DrawStatus).</summary>
    public enum CoreDrawStatus
    {
        /// <summary>A frame is being drawn.</summary>
        InProgress = 0,

        /// <summary>The last frame is complete.</summary>
        Completed = 1,
    }
}
