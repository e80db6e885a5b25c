using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The image overlays of a scene view, held by the view's engine.
    /// </summary>
    public sealed class ImageOverlayCollection
    {
        private ImageOverlayCollection(CoreVector coreVector)
        {
            CoreReference = coreVector;
        }

        internal CoreVector CoreReference { get; }

        internal static ImageOverlayCollection CreateFromCore(CoreVector core)
        {
            return WrapperCache.GetOrCreate(core, () => new ImageOverlayCollection(core));
        }
    }
}
