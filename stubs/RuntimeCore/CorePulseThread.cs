// Stand-in for the native map engine's generated wrapper: the thread that pulses a view.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A thread that pulses a view between frames; views also accept none (the host then pulses them).</summary>
    public class CorePulseThread
    {
    }
}
