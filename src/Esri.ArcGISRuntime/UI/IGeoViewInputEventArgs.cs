using Android.Graphics;
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Data of an input event on a view.</summary>
    internal interface IGeoViewInputEventArgs
    {
        /// <summary>Gets the screen position of the input, in pixels.</summary>
        PointF Position { get; }

        /// <summary>Gets the map location under the input.</summary>
        MapPoint Location { get; }

        /// <summary>Gets or sets a value indicating whether a listener has handled the input.</summary>
        bool Handled { get; set; }
    }
}
