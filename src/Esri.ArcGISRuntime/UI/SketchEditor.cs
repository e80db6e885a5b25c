using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Draws and edits geometries on a map view.
    /// </summary>
    public class SketchEditor
    {
        /// <summary>
        /// Initializes a new sketch editor.
        /// </summary>
        public SketchEditor()
        {
        }

        /// <summary>
        /// Gets or sets whether the map view stops panning, zooming and rotating on pointer moves, leaving them to the
        /// sketch.
        /// </summary>
        public bool DisableNavigationOnPointerMove { get; set; }

        /// <summary>
        /// Gets the map view this editor is set on (set by <see cref="Controls.MapView.SketchEditor"/>).
        /// </summary>
        public MapView MapView { get; internal set; }
    }
}
