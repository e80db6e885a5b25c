using Android.Graphics;
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>Data of one manipulation step (pan, pinch, rotate or flick) on a <see cref="GeoView"/>.</summary>
    public class GeoViewManipulationInputEventArgs : GeoViewInputEventArgs, IGeoViewManipulationInputEventArgs
    {
        internal GeoViewManipulationInputEventArgs(PointF position, MapPoint location, DeviceIndependentPointingDevice device, double scale, double rotation, bool isFlick)
            : base(position, location, device)
        {
        }
    }
}
