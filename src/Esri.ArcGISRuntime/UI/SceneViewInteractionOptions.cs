namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Which user interactions a scene view accepts, and how it responds to them.</summary>
    public class SceneViewInteractionOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether the view responds to navigation gestures at all. Default true.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>Gets or sets a value indicating whether zooming is switched on. Default true.</summary>
        public bool IsZoomEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the user can zoom the scene: <see cref="IsEnabled"/> and <see cref="IsZoomEnabled"/>.</summary>
        public bool CanZoom => IsEnabled && IsZoomEnabled;

        /// <summary>Gets or sets a value indicating whether mouse wheel zooming is switched on. Default true.</summary>
        public bool IsMouseWheelZoomEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the mouse wheel zooms: <see cref="IsEnabled"/> and <see cref="IsMouseWheelZoomEnabled"/>.</summary>
        public bool CanMouseWheelZoom => IsEnabled && IsMouseWheelZoomEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether a flick keeps the camera moving after the finger lifts. Default true.
        /// </summary>
        public bool IsFlickEnabled { get; set; } = true;

        /// <summary>
        /// Gets or sets which way the mouse wheel zooms. Default <see cref="WheelZoomDirection.Default"/>.
        /// </summary>
        public WheelZoomDirection WheelZoomDirection { get; set; } = WheelZoomDirection.Default;

        /// <summary>
        /// Gets or sets the factor by which one zoom step (double tap, wheel notch) changes the distance. Default 2.
        /// </summary>
        public double ZoomFactor { get; set; } = 2.0;
    }
}
