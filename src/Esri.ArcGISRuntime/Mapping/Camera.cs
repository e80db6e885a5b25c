using System;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// The observer of a scene: a location and the heading, pitch and roll of the view direction, in degrees.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Creates a camera at <paramref name="location"/> looking along <paramref name="heading"/>, <paramref name="pitch"/>
        /// and <paramref name="roll"/>.
        /// </summary>
        public Camera(MapPoint location, double heading, double pitch, double roll)
            : this(new CoreCamera((location ?? throw new ArgumentNullException(nameof(location))).CorePoint, heading, pitch, roll))
        {
            WrapperCache.Register(CoreCamera, this);
        }

        private Camera(CoreCamera core)
        {
            CoreCamera = core;
        }

        internal CoreCamera CoreCamera { get; }

        /// <summary>Gets the location of the camera.</summary>
        public MapPoint Location => MapPoint.CreateFromCore(CoreCamera.Location);

        /// <summary>Gets the heading in degrees clockwise from north.</summary>
        public double Heading => CoreCamera.Heading;

        /// <summary>Gets the pitch in degrees (0 looks straight down).</summary>
        public double Pitch => CoreCamera.Pitch;

        /// <summary>Gets the roll in degrees.</summary>
        public double Roll => CoreCamera.Roll;

        internal static Camera CreateFromCore(CoreCamera core)
        {
            return WrapperCache.GetOrCreate(core, () => new Camera(core));
        }
    }
}
