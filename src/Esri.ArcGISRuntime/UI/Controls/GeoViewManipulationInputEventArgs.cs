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
            Scale = scale;
            Rotation = rotation;
            IsFlick = isFlick;
        }

        /// <summary>Gets the scale factor of this step (1 = no change).</summary>
        public double Scale { get; }

        /// <summary>Gets the rotation of this step, in degrees.</summary>
        public double Rotation { get; }

        /// <summary>Gets a value indicating whether this step is a flick.</summary>
        public bool IsFlick { get; }
    }
}
