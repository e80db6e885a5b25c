using System.Threading;

namespace Esri.ArcGISRuntime
{
    /// <summary>
    /// Process-wide state of the runtime.
    /// </summary>
    internal static class ArcGISRuntimeEnvironment
    {
        private static int s_initialized;

        /// <summary>
        /// Gets a value indicating whether the runtime has been initialised.
        /// </summary>
        internal static bool IsInitialized => Volatile.Read(ref s_initialized) != 0;

        /// <summary>
        /// Initialises the runtime before the first engine object is used; later calls do nothing. The managed engine
        /// stand-in has no native library to load, so initialising only marks the runtime ready.
        /// </summary>
        internal static void OnBeforeFirstUseOfGeneratedWrapper()
        {
            Interlocked.Exchange(ref s_initialized, 1);
        }
    }
}
