using System;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Computes a wrapper property from the engine object once, under a lock, and caches it in a field.
    /// </summary>
    internal static class RuntimeLazy
    {
        /// <summary>
        /// Returns <paramref name="field"/>, computing it first from <paramref name="core"/> when
        /// <paramref name="initialized"/> is false (a null result is cached too). A null core computes nothing.
        /// </summary>
        internal static T Get<T, TCore>(ref T field, ref bool initialized, object syncLock, TCore core, Func<TCore, T> factory)
        {
            lock (syncLock)
            {
                if (!initialized && core != null)
                {
                    field = factory(core);
                    initialized = true;
                }

                return field;
            }
        }

        /// <summary>
        /// Returns <paramref name="field"/>, computing it first from <paramref name="core"/> while it is null.
        /// </summary>
        internal static T GetNonNull<T, TCore>(ref T field, object syncLock, TCore core, Func<TCore, T> factory) where T : class
        {
            lock (syncLock)
            {
                if (field == null && core != null)
                {
                    field = factory(core);
                }

                return field;
            }
        }
    }
}
