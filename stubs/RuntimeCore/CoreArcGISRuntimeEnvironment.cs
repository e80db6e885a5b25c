// Stand-in for the native map engine's generated wrapper: the engine's global settings.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The engine's global settings.</summary>
    public static class CoreArcGISRuntimeEnvironment
    {
        /// <summary>Gets the graphics API set last.</summary>
        public static CoreGraphicAPIType GraphicsAPI { get; private set; }

        /// <summary>Gets the OpenGL library file name set last.</summary>
        public static string CustomOpenglLibFilename { get; private set; }

        /// <summary>Gets the EGL library file name set last.</summary>
        public static string CustomEglLibFilename { get; private set; }

        /// <summary>Sets the graphics API.</summary>
        public static void SetGraphicsAPI(CoreGraphicAPIType api) => GraphicsAPI = api;

        /// <summary>Sets the OpenGL library file name.</summary>
        public static void SetCustomOpenglLibFilename(string fileName) => CustomOpenglLibFilename = fileName;

        /// <summary>Sets the EGL library file name.</summary>
        public static void SetCustomEglLibFilename(string fileName) => CustomEglLibFilename = fileName;
    }
}
