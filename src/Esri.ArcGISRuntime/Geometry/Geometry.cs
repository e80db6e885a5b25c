/*
 * Wraps engine geometries for the public API. Each subclass keeps its CoreGeometry, and
 * CreateFromCore turns an engine geometry back into the public wrapper that matches its runtime
 * type. The subclass constructors build their engine geometry from public points through
 * ToCorePoint and ToCoreParts. ToCoreParts always returns a single part that holds every point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// Base class of all geometries: a shape with coordinates in a spatial reference.
    /// </summary>
    public abstract class Geometry
    {
        internal Geometry(CoreGeometry coreGeometry)
        {
            CoreGeometry = coreGeometry;
        }

        internal CoreGeometry CoreGeometry { get; }

        /// <summary>
        /// Gets the spatial reference of the coordinates, or null when none was given.
        /// </summary>
        public SpatialReference SpatialReference => SpatialReference.CreateFromCore(CoreGeometry.SpatialReference);

        internal static Geometry CreateFromCore(CoreGeometry core)
        {
            // A null core gives null, so an absent geometry passes straight through. Any engine
            // type not listed here throws ArgumentException.
            switch (core)
            {
                case null:
                    return null;
                case CorePoint point:
                    return MapPoint.CreateFromCore(point);
                case CoreEnvelope envelope:
                    return Envelope.CreateFromCore(envelope);
                case CorePolygon polygon:
                    return Polygon.CreateFromCore(polygon);
                case CorePolyline polyline:
                    return Polyline.CreateFromCore(polyline);
                case CoreMultipoint multipoint:
                    return Multipoint.CreateFromCore(multipoint);
                default:
                    throw new ArgumentException("Unknown geometry type " + core.GetType().Name, nameof(core));
            }
        }

        internal static CorePoint ToCorePoint(MapPoint point, CoreSpatialReference spatialReference)
        {
            // A point with z keeps its z, and a 2D point stays 2D, so HasZ survives the
            // conversion.
            return point.HasZ
                ? new CorePoint(point.X, point.Y, point.Z, spatialReference)
                : new CorePoint(point.X, point.Y, spatialReference);
        }

        internal static IReadOnlyList<IReadOnlyList<CorePoint>> ToCoreParts(IEnumerable<MapPoint> points, SpatialReference spatialReference)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // Every point takes the given spatial reference, not its own. A null reference leaves
            // every point without one. ToList enumerates the points once, when this method is
            // called.
            var sr = spatialReference?.CoreSpatialReference;
            return new List<IReadOnlyList<CorePoint>> { points.Select(p => ToCorePoint(p, sr)).ToList() };
        }
    }
}
