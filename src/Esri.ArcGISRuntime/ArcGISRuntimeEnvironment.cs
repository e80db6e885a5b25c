namespace Esri.ArcGISRuntime
{
    /// <summary>
    /// Process-wide state of the runtime.
    /// </summary>
    internal static class ArcGISRuntimeEnvironment
    {
        /// <summary>
        /// Initialises the runtime before the first engine object is used. The engine stand-in has no native library
        /// to load, so there is nothing to do here.
        /// </summary>
        internal static void OnBeforeFirstUseOfGeneratedWrapper()
        {
        }
    }
}
