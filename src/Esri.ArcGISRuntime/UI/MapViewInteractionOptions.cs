namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Which user interactions a map view accepts, and how it responds to them.</summary>
    public class MapViewInteractionOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether the view responds to navigation gestures at all. Default true.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>Gets or sets a value indicating whether panning is switched on. Default true.</summary>
        public bool IsPanEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the user can pan the map: <see cref="IsEnabled"/> and <see cref="IsPanEnabled"/>.</summary>
        public bool CanPan => IsEnabled && IsPanEnabled;

        /// <summary>Gets or sets a value indicating whether zooming is switched on. Default true.</summary>
        public bool IsZoomEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the user can zoom the map: <see cref="IsEnabled"/> and <see cref="IsZoomEnabled"/>.</summary>
        public bool CanZoom => IsEnabled && IsZoomEnabled;

        /// <summary>Gets or sets a value indicating whether rotating is switched on. Default true.</summary>
        public bool IsRotateEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the user can rotate the map: <see cref="IsEnabled"/> and <see cref="IsRotateEnabled"/>.</summary>
        public bool CanRotate => IsEnabled && IsRotateEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether a flick keeps the map moving after the finger lifts. Default true.
        /// </summary>
        public bool IsFlickEnabled { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether pressing and holding shows the magnifier. Default true.
        /// </summary>
        public bool IsMagnifierEnabled { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the magnifier pans the map near the view's edge. Default true.
        /// </summary>
        public bool AllowMagnifierToPan { get; set; } = true;

        /// <summary>Gets or sets a value indicating whether mouse wheel zooming is switched on. Default true.</summary>
        public bool IsMouseWheelZoomEnabled { get; set; } = true;

        /// <summary>Gets a value indicating whether the mouse wheel zooms: <see cref="IsEnabled"/> and <see cref="IsMouseWheelZoomEnabled"/>.</summary>
        public bool CanMouseWheelZoom => IsEnabled && IsMouseWheelZoomEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether a rotation gesture that ends within
        /// <see cref="SnapToNorthThreshold"/> of north snaps the map back to north. Default true.
        /// </summary>
        public bool ResetRotation { get; set; } = true;

        /// <summary>
        /// Gets or sets the angle from north, in degrees, within which <see cref="ResetRotation"/> snaps to north. Default 7.5.
        /// </summary>
        public double SnapToNorthThreshold { get; set; } = 7.5;

        /// <summary>
        /// Gets or sets which way the mouse wheel zooms. Default <see cref="WheelZoomDirection.Default"/>.
        /// </summary>
        public WheelZoomDirection WheelZoomDirection { get; set; } = WheelZoomDirection.Default;

        /// <summary>
        /// Gets or sets the factor by which one zoom step (double tap, wheel notch) changes the scale. Default 2.
        /// </summary>
        public double ZoomFactor { get; set; } = 2.0;
    }
}
