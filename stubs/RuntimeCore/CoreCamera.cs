// Stand-in for the native map engine's generated wrapper: a scene camera.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>
    /// A camera: location (x/y in its spatial reference, z in metres), heading (degrees clockwise from north),
    /// pitch (0 looks straight down, 90 at the horizon) and roll.
    /// </summary>
    public class CoreCamera : IDisposable
    {
        /// <summary>Creates the camera.</summary>
        public CoreCamera(CorePoint location, double heading, double pitch, double roll)
        {
            Location = location ?? throw new ArgumentNullException(nameof(location));
            Heading = heading;
            Pitch = pitch;
            Roll = roll;
        }

        /// <summary>Gets the location.</summary>
        public CorePoint Location { get; }

        /// <summary>Gets the heading in degrees.</summary>
        public double Heading { get; }

        /// <summary>Gets the pitch in degrees.</summary>
        public double Pitch { get; }

        /// <summary>Gets the roll in degrees.</summary>
        public double Roll { get; }

        /// <summary>Returns a camera at the same location with the given orientation.</summary>
        public CoreCamera RotateTo(double heading, double pitch, double roll) => new CoreCamera(Location, heading, pitch, roll);

        /// <summary>Returns a camera with the same orientation at <paramref name="location"/>.</summary>
        public CoreCamera MoveTo(CorePoint location) => new CoreCamera(location, Heading, Pitch, Roll);

        /// <summary>Returns a camera moved <paramref name="distance"/> metres along its view direction.</summary>
        public CoreCamera MoveForward(double distance)
        {
            double h = Heading * Math.PI / 180, p = Pitch * Math.PI / 180;
            double xy = Math.Sin(p) * distance / CoreSpatialReference.MetresPerUnit(Location.SpatialReference);
            var l = Location;
            return MoveTo(new CorePoint(l.X + xy * Math.Sin(h), l.Y + xy * Math.Cos(h), l.Z - Math.Cos(p) * distance, l.SpatialReference));
        }

        /// <summary>Releases nothing: the stand-in holds no native resources.</summary>
        public void Dispose()
        {
        }
    }
}
