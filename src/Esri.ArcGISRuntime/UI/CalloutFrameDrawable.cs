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
        /// Initializes a new frame drawable (with no renderer here, the outline, colors and width are not kept).
        /// </summary>
        internal CalloutFrameDrawable(PathShape shape, Android.Graphics.Color fillColor, Android.Graphics.Color strokeColor, int strokeWidth)
        {
        }
    }
}
