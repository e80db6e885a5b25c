using System;
using System.Runtime.CompilerServices;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Maps each engine object to the one library wrapper that stands for it.
    /// </summary>
    internal static class WrapperCache
    {
        private static readonly ConditionalWeakTable<object, object> s_wrappers = new ConditionalWeakTable<object, object>();

        /// <summary>
        /// Returns the wrapper registered for <paramref name="core"/>, or creates, registers and returns a new one.
        /// Returns null for a null core.
        /// </summary>
        internal static T GetOrCreate<T>(object core, Func<T> create) where T : class
        {
            if (core == null)
            {
                return null;
            }

            if (s_wrappers.TryGetValue(core, out object existing))
            {
                return existing as T;
            }

            T created = create();
            if (created == null)
            {
                return null;
            }

            return s_wrappers.GetValue(core, _ => created) as T;
        }

        /// <summary>
        /// Registers <paramref name="wrapper"/> as the wrapper of <paramref name="core"/> (called by public constructors).
        /// </summary>
        internal static void Register(object core, object wrapper)
        {
            if (core != null && wrapper != null)
            {
                s_wrappers.AddOrUpdate(core, wrapper);
            }
        }
    }
}
