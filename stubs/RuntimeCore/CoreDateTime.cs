// Stand-in for the native map engine's generated wrapper: a date and time.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A date and time.</summary>
    public class CoreDateTime
    {
        /// <summary>Creates the value.</summary>
        public CoreDateTime(DateTimeOffset value)
        {
            Value = value;
        }

        /// <summary>Gets the date and time.</summary>
        public DateTimeOffset Value { get; }
    }
}
