// Stand-in for the native map engine's generated wrapper: a layer.
using System.Threading;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A layer of a map or scene.</summary>
    public class CoreLayer
    {
        private static long s_lastInstanceId;

        /// <summary>Gets the id unique to this instance.</summary>
        public long InstanceId { get; } = Interlocked.Increment(ref s_lastInstanceId);

        /// <summary>Gets or sets the attribution text shown by views.</summary>
        public string Attribution { get; set; }
    }
}
