/*
 * Wraps a core label-properties object for the public API. The private constructor leaves
 * CreateFromCore as the only source of instances, and CreateFromCore gives
 * WrapperCache.GetOrCreate a factory that wraps core.
 */
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// How labels are shown in a view.
    /// </summary>
    public sealed class ViewLabelProperties
    {
        private ViewLabelProperties(CoreViewLabelProperties coreViewLabelProperties)
        {
            CoreViewLabelProperties = coreViewLabelProperties;
        }

        internal CoreViewLabelProperties CoreViewLabelProperties { get; }

        internal static ViewLabelProperties CreateFromCore(CoreViewLabelProperties core)
        {
            return WrapperCache.GetOrCreate(core, () => new ViewLabelProperties(core));
        }
    }
}
