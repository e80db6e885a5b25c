using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI.GeoAnalysis
{
    /// <summary>
    /// The analysis overlays of a scene view, held by the view's engine.
    /// </summary>
    public sealed class AnalysisOverlayCollection
    {
        /// <summary>
        /// Initializes a new, empty collection.
        /// </summary>
        public AnalysisOverlayCollection()
        {
            CoreReference = new CoreVector();
        }

        internal CoreVector CoreReference { get; }
    }
}
