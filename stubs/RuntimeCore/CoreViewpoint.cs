// Stand-in for the native map engine's generated wrapper: a viewpoint.
using System;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A viewpoint: a centre and scale, or a geometry to show; with a rotation.</summary>
    public class CoreViewpoint
    {
        /// <summary>Creates a centre-and-scale viewpoint.</summary>
        public CoreViewpoint(CorePoint center, double scale, double rotation)
        {
            Type = ViewpointType.CenterAndScale;
            TargetGeometry = center ?? throw new ArgumentNullException(nameof(center));
            TargetScale = scale;
            Rotation = rotation;
        }

        /// <summary>Creates a bounding-geometry viewpoint.</summary>
        public CoreViewpoint(CoreGeometry target, double rotation)
        {
            Type = ViewpointType.BoundingGeometry;
            TargetGeometry = target ?? throw new ArgumentNullException(nameof(target));
            TargetScale = double.NaN;
            Rotation = rotation;
        }

        /// <summary>Gets the kind of viewpoint.</summary>
        public ViewpointType Type { get; }

        /// <summary>Gets the centre point or the geometry to show.</summary>
        public CoreGeometry TargetGeometry { get; }

        /// <summary>Gets the scale (NaN for a bounding geometry).</summary>
        public double TargetScale { get; }

        /// <summary>Gets the rotation in degrees.</summary>
        public double Rotation { get; }
    }
}
