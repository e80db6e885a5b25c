// Stand-in for the native map engine's generated wrapper: the graphics API.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The graphics API the engine draws with.</summary>
    public enum CoreGraphicAPIType
    {
        /// <summary>OpenGL (ES).</summary>
        OpenGL = 0,
    }
}
