using System;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// An axis-aligned rectangle.
    /// </summary>
    public class Envelope : Geometry
    {
        /// <summary>
        /// Creates an envelope from two opposite corners (the minimum and maximum of each axis are sorted out).
        /// </summary>
        public Envelope(double xMin, double yMin, double xMax, double yMax, SpatialReference spatialReference)
            : base(new CoreEnvelope(Math.Min(xMin, xMax), Math.Min(yMin, yMax), Math.Max(xMin, xMax), Math.Max(yMin, yMax),
                spatialReference?.CoreSpatialReference))
        {
            WrapperCache.Register(CoreGeometry, this);
        }

        private Envelope(CoreEnvelope core)
            : base(core)
        {
        }

        private CoreEnvelope CoreEnvelope => (CoreEnvelope)CoreGeometry;

        /// <summary>Gets the minimum x coordinate.</summary>
        public double XMin => CoreEnvelope.XMin;

        /// <summary>Gets the minimum y coordinate.</summary>
        public double YMin => CoreEnvelope.YMin;

        /// <summary>Gets the maximum x coordinate.</summary>
        public double XMax => CoreEnvelope.XMax;

        /// <summary>Gets the maximum y coordinate.</summary>
        public double YMax => CoreEnvelope.YMax;

        internal static Envelope CreateFromCore(CoreEnvelope core)
        {
            return WrapperCache.GetOrCreate(core, () => new Envelope(core));
        }
    }
}
