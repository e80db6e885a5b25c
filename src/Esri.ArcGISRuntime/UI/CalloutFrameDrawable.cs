using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The background of a callout: its frame outline, filled and stroked.
    /// </summary>
    /// <remarks>No renderer is present here, so drawing leaves the canvas unchanged.</remarks>
    internal sealed class CalloutFrameDrawable : Drawable
    {
        /// <summary>
        /// Initializes a new frame drawable.
        /// </summary>
        internal CalloutFrameDrawable(PathShape shape, Android.Graphics.Color fillColor, Android.Graphics.Color strokeColor, int strokeWidth)
        {
            Shape = shape;
            FillColor = fillColor;
            StrokeColor = strokeColor;
            StrokeWidth = strokeWidth;
        }

        /// <summary>Gets the outline of the frame.</summary>
        internal PathShape Shape { get; }

        /// <summary>Gets the fill color.</summary>
        internal Android.Graphics.Color FillColor { get; }

        /// <summary>Gets the outline color.</summary>
        internal Android.Graphics.Color StrokeColor { get; }

        /// <summary>Gets the outline width, in pixels.</summary>
        internal int StrokeWidth { get; }
    }
}
