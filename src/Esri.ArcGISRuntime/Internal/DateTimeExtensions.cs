using System;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Converts between <see cref="DateTimeOffset"/> and the engine's date-time type.
    /// </summary>
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Returns the date and time held by <paramref name="value"/> (<see cref="DateTimeOffset.MinValue"/> for null).
        /// </summary>
        internal static DateTimeOffset ToDateTime(this CoreDateTime value)
        {
            return value == null ? DateTimeOffset.MinValue : value.Value;
        }

        /// <summary>
        /// Returns an engine date-time for <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The date and time.</param>
        /// <param name="preserveOffset">True keeps the clock time and UTC offset as given (so a value read back
        /// shows the offset that was set); false stores the same instant in UTC.</param>
        internal static CoreDateTime ToCoreDateTime(this DateTimeOffset value, bool preserveOffset)
        {
            return new CoreDateTime(preserveOffset ? value : value.ToUniversalTime());
        }
    }
}
