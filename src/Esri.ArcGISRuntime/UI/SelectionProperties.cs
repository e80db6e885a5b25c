/*
 * Wraps an engine selection-properties object, getting the wrapper through the wrapper cache keyed
 * by that object.
 */
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// How selected elements are shown in a view.
    /// </summary>
    public sealed class SelectionProperties
    {
        private SelectionProperties(CoreSelectionProperties coreSelectionProperties)
        {
            CoreSelectionProperties = coreSelectionProperties;
        }

        internal CoreSelectionProperties CoreSelectionProperties { get; }

        internal static SelectionProperties CreateFromCore(CoreSelectionProperties core)
        {
            // The constructor is private and registers nothing, so this factory delegate is the
            // only place a wrapper is built.
            return WrapperCache.GetOrCreate(core, () => new SelectionProperties(core));
        }
    }
}
