// Stand-in for the native map engine's generated wrapper: a time extent.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A time range.</summary>
    public class CoreTimeExtent
    {
        /// <summary>Creates the time extent.</summary>
        public CoreTimeExtent(DateTimeOffset start, DateTimeOffset end)
        {
            StartTime = start;
            EndTime = end;
        }

        /// <summary>Gets the start.</summary>
        public DateTimeOffset StartTime { get; }

        /// <summary>Gets the end.</summary>
        public DateTimeOffset EndTime { get; }
    }
}
