using System;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime
{
    /// <summary>
    /// A span of time from a start to an end.
    /// </summary>
    public class TimeExtent
    {
        /// <summary>
        /// Creates a time extent from <paramref name="startTime"/> to <paramref name="endTime"/>.
        /// </summary>
        public TimeExtent(DateTimeOffset startTime, DateTimeOffset endTime)
            : this(new CoreTimeExtent(startTime, endTime))
        {
            WrapperCache.Register(CoreTimeExtent, this);
        }

        private TimeExtent(CoreTimeExtent core)
        {
            CoreTimeExtent = core;
        }

        internal CoreTimeExtent CoreTimeExtent { get; }

        /// <summary>Gets the start time.</summary>
        public DateTimeOffset StartTime => CoreTimeExtent.StartTime;

        /// <summary>Gets the end time.</summary>
        public DateTimeOffset EndTime => CoreTimeExtent.EndTime;

        internal static TimeExtent CreateFromCore(CoreTimeExtent core)
        {
            return WrapperCache.GetOrCreate(core, () => new TimeExtent(core));
        }
    }
}
