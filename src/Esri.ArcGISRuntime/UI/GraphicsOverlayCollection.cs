using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The graphics overlays of a view, drawn in list order; changes are handed on to the view's engine.
    /// </summary>
    public class GraphicsOverlayCollection : Collection<GraphicsOverlay>
    {
        /// <summary>
        /// Initializes a new, empty collection.
        /// </summary>
        public GraphicsOverlayCollection()
            : this(new CoreVector())
        {
            WrapperCache.Register(CoreReference, this);
        }

        private GraphicsOverlayCollection(CoreVector coreVector)
            : base(new CoreVectorCollection<GraphicsOverlay>(coreVector, overlay => overlay.CoreGraphicsOverlay))
        {
            CoreReference = coreVector;
        }

        internal CoreVector CoreReference { get; }

        /// <summary>
        /// Returns the collection that wraps <paramref name="core"/> (null for null), with one overlay per engine overlay.
        /// </summary>
        /// <param name="core">The engine's overlay list.</param>
        /// <param name="context">The context of the thread that owns the view; the collection raises no change
        /// notifications, so it is not used.</param>
        internal static GraphicsOverlayCollection CreateFromCore(CoreVector core, SynchronizationContext context)
        {
            return WrapperCache.GetOrCreate(core, () =>
            {
                var overlays = core.Cast<CoreGraphicsOverlay>().ToList();
                core.Clear();
                var collection = new GraphicsOverlayCollection(core);
                foreach (CoreGraphicsOverlay overlay in overlays)
                {
                    collection.Add(GraphicsOverlay.CreateFromCore(overlay));
                }

                return collection;
            });
        }
    }
}
