// Stand-in for the native map engine's generated wrapper: an envelope.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>An axis-aligned rectangle.</summary>
    public class CoreEnvelope : CoreGeometry
    {
        /// <summary>Creates the envelope (the corners may be given in any order).</summary>
        public CoreEnvelope(double xMin, double yMin, double xMax, double yMax, CoreSpatialReference spatialReference)
            : base(spatialReference)
        {
            XMin = Math.Min(xMin, xMax);
            YMin = Math.Min(yMin, yMax);
            XMax = Math.Max(xMin, xMax);
            YMax = Math.Max(yMin, yMax);
        }

        /// <summary>Gets the smallest x.</summary>
        public double XMin { get; }

        /// <summary>Gets the smallest y.</summary>
        public double YMin { get; }

        /// <summary>Gets the largest x.</summary>
        public double XMax { get; }

        /// <summary>Gets the largest y.</summary>
        public double YMax { get; }
    }
}
