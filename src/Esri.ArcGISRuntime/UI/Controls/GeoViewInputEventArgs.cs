using System;
using Android.Graphics;
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>Data of a tap, double tap, hold or drag on a <see cref="GeoView"/>.</summary>
    public class GeoViewInputEventArgs : EventArgs, IGeoViewInputEventArgs
    {
        internal GeoViewInputEventArgs(PointF position, MapPoint location, DeviceIndependentPointingDevice device)
        {
            Position = position;
            Location = location;
        }

        /// <summary>Gets the screen position of the input, in pixels relative to the view.</summary>
        public PointF Position { get; }

        /// <summary>
        /// Gets the map location under <see cref="Position"/> (on a scene view, on the base surface); null if none.
        /// </summary>
        public MapPoint Location { get; }

        /// <summary>
        /// Gets or sets a value indicating whether a listener has handled the input. Set it to true to stop the
        /// view's own response (such as zooming on a double tap).
        /// </summary>
        public bool Handled { get; set; }
    }
}
