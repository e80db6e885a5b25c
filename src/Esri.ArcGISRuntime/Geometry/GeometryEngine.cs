using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Geometry
{
    /// <summary>
    /// Planar geometry operations and projection between WGS 84 and Web Mercator.
    /// </summary>
    public static class GeometryEngine
    {
        private const double EarthRadius = 6378137.0;
        private const double MaxMercatorLatitude = 85.0511287798066;

        /// <summary>
        /// Returns <paramref name="geometry"/> projected to <paramref name="outputSpatialReference"/> (WGS 84 and Web Mercator).
        /// Returns the input itself if the output spatial reference is null or equal to the geometry's; a geometry without
        /// a spatial reference is taken to be in the output spatial reference.
        /// </summary>
        /// <exception cref="ArgumentException">The projection between the two spatial references is not supported.</exception>
        public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            if (outputSpatialReference == null)
            {
                return geometry;
            }

            var core = geometry.CoreGeometry;
            var sr = outputSpatialReference.CoreSpatialReference;
            return Geometry.CreateFromCore(core.SpatialReference == null ? Transform(core, null, sr) : ProjectCore(core, sr));
        }

        /// <summary>
        /// Returns true if the point <paramref name="geometry1"/> lies within the polygon (even-odd rule over all rings) or
        /// envelope <paramref name="geometry2"/>.
        /// </summary>
        public static bool Within(Geometry geometry1, Geometry geometry2)
        {
            return ContainsCore(geometry2.CoreGeometry, (CorePoint)Project(geometry1, geometry2.SpatialReference).CoreGeometry);
        }

        /// <summary>
        /// Returns the point of <paramref name="geometry"/> nearest to <paramref name="point"/>: on the segments of a polyline,
        /// the rings of a polygon or the outline of an envelope; among the points of a multipoint; or the point itself.
        /// Null for an empty geometry.
        /// </summary>
        public static ProximityResult NearestCoordinate(Geometry geometry, MapPoint point)
        {
            return Nearest(geometry, point, true);
        }

        /// <summary>
        /// Returns the vertex of <paramref name="geometry"/> nearest to <paramref name="point"/>. Null for an empty geometry.
        /// </summary>
        public static ProximityResult NearestVertex(Geometry geometry, MapPoint point)
        {
            return Nearest(geometry, point, false);
        }

        // The geometry in sr; the same object if either spatial reference is null or both have the same wkid.
        internal static CoreGeometry ProjectCore(CoreGeometry geometry, CoreSpatialReference sr)
        {
            var from = geometry?.SpatialReference;
            if (sr == null || from == null || from.Wkid == sr.Wkid)
            {
                return geometry;
            }

            var transform = from.Wkid == 4326 && sr.Wkid == 3857 ? ToWebMercator
                : from.Wkid == 3857 && sr.Wkid == 4326 ? ToWgs84 : (Func<double, double, (double, double)>)null;
            if (transform != null)
            {
                return Transform(geometry, transform, sr);
            }

            throw new ArgumentException($"Projection from wkid {from.Wkid} to wkid {sr.Wkid} is not supported.");
        }

        // True if point is inside area: a polygon (even-odd rule) or an envelope.
        internal static bool ContainsCore(CoreGeometry area, CorePoint point)
        {
            double x = point.X, y = point.Y;
            if (area is CoreEnvelope e)
            {
                return x >= e.XMin && x <= e.XMax && y >= e.YMin && y <= e.YMax;
            }

            if (!(area is CorePolygon polygon))
            {
                return false;
            }

            bool inside = false;
            foreach (var (ax, ay, bx, by) in Segments(polygon))
            {
                if ((ay > y) != (by > y) && x < ax + (y - ay) * (bx - ax) / (by - ay))
                {
                    inside = !inside;
                }
            }

            return inside;
        }

        // The point of geometry nearest to point, and its planar distance.
        internal static CorePoint NearestCoordinateCore(CoreGeometry geometry, CorePoint point, out double distance)
        {
            return NearestCore(geometry, point, true, out distance);
        }

        // The vertex of geometry nearest to point, and its planar distance.
        private static CorePoint NearestCore(CoreGeometry geometry, CorePoint point, bool onSegments, out double distance)
        {
            distance = double.NaN;
            if (geometry is CorePoint self)
            {
                distance = Math.Sqrt((point.X - self.X) * (point.X - self.X) + (point.Y - self.Y) * (point.Y - self.Y));
                return self;
            }

            CorePoint best = null;
            foreach (var (ax, ay, bx, by) in Segments(geometry))
            {
                // Nearest point of segment a-b (of vertex a alone when searching vertices).
                double dx = bx - ax, dy = by - ay, length2 = dx * dx + dy * dy;
                double t = !onSegments || length2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((point.X - ax) * dx + (point.Y - ay) * dy) / length2));
                double x = ax + t * dx, y = ay + t * dy;
                double d = Math.Sqrt((point.X - x) * (point.X - x) + (point.Y - y) * (point.Y - y));
                if (best == null || d < distance)
                {
                    distance = d;
                    best = new CorePoint(x, y, geometry.SpatialReference);
                }
            }

            return best;
        }

        private static ProximityResult Nearest(Geometry geometry, MapPoint point, bool onSegments)
        {
            if (geometry == null || point == null)
            {
                throw new ArgumentNullException(geometry == null ? nameof(geometry) : nameof(point));
            }

            var corePoint = ((MapPoint)Project(point, geometry.SpatialReference)).CorePoint;
            var nearest = NearestCore(geometry.CoreGeometry, corePoint, onSegments, out _);
            return nearest == null ? null : new ProximityResult(MapPoint.CreateFromCore(nearest));
        }

        // Segments between consecutive vertices: of polyline parts, of polygon rings and the envelope outline (both closed
        // by a last-to-first segment) and, zero-length, at each point of a multipoint. Every vertex starts a segment.
        private static IEnumerable<(double Ax, double Ay, double Bx, double By)> Segments(CoreGeometry geometry)
        {
            IEnumerable<IReadOnlyList<CorePoint>> paths;
            switch (geometry)
            {
                case CorePolyline l:
                    paths = l.Parts;
                    break;
                case CorePolygon g:
                    paths = g.Parts;
                    break;
                case CoreMultipoint m:
                    paths = m.Points.Select(p => new[] { p });
                    break;
                case CoreEnvelope e:
                    var sr = e.SpatialReference;
                    paths = new[] { new[] { new CorePoint(e.XMin, e.YMin, sr), new CorePoint(e.XMax, e.YMin, sr),
                        new CorePoint(e.XMax, e.YMax, sr), new CorePoint(e.XMin, e.YMax, sr) } };
                    break;
                default:
                    yield break;
            }

            foreach (var path in paths)
            {
                for (int i = 0; i < path.Count; i++)
                {
                    var a = path[i];
                    var b = i + 1 < path.Count ? path[i + 1] : geometry is CorePolyline ? a : path[0];
                    yield return (a.X, a.Y, b.X, b.Y);
                }
            }
        }

        private static (double X, double Y) ToWebMercator(double longitude, double latitude)
        {
            double lat = Math.Max(-MaxMercatorLatitude, Math.Min(MaxMercatorLatitude, latitude)) * Math.PI / 180;
            return (EarthRadius * longitude * Math.PI / 180, EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + lat / 2)));
        }

        private static (double X, double Y) ToWgs84(double x, double y)
        {
            return (x / EarthRadius * 180 / Math.PI, (2 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI);
        }

        // Rebuilds the geometry in sr with every coordinate mapped through transform (null: coordinates kept).
        private static CoreGeometry Transform(CoreGeometry geometry, Func<double, double, (double X, double Y)> transform, CoreSpatialReference sr)
        {
            transform = transform ?? ((x, y) => (x, y));
            CorePoint Point(CorePoint p)
            {
                var (x, y) = transform(p.X, p.Y);
                return p.HasZ ? new CorePoint(x, y, p.Z, sr) : new CorePoint(x, y, sr);
            }

            IReadOnlyList<IReadOnlyList<CorePoint>> Parts(IReadOnlyList<IReadOnlyList<CorePoint>> parts)
            {
                return parts.Select(part => (IReadOnlyList<CorePoint>)part.Select(Point).ToList()).ToList();
            }

            switch (geometry)
            {
                case CorePoint p:
                    return Point(p);
                case CoreEnvelope e:
                    var (x1, y1) = transform(e.XMin, e.YMin);
                    var (x2, y2) = transform(e.XMax, e.YMax);
                    return new CoreEnvelope(x1, y1, x2, y2, sr);
                case CoreMultipoint m:
                    return new CoreMultipoint(m.Points.Select(Point).ToList(), sr);
                case CorePolyline l:
                    return new CorePolyline(Parts(l.Parts), sr);
                case CorePolygon g:
                    return new CorePolygon(Parts(g.Parts), sr);
                default:
                    throw new ArgumentException("Unknown geometry type.", nameof(geometry));
            }
        }
    }
}
