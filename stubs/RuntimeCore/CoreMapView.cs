// Stand-in for the native map engine's generated wrapper: the 2D map view.
using System;
using System.Linq;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>
    /// A 2D view of a map: a centre (map units), a scale and a rotation (degrees the map turns clockwise on screen,
    /// as MapView's rotate gesture subtracts the fingers' counter-clockwise turn). Screen points are pixels from the
    /// top-left corner, y down.
    /// </summary>
    public class CoreMapView : CoreGeoView
    {
        private const double DefaultScale = 1.5e8;
        private readonly object _sync = new object();
        private double _cx = double.NaN;
        private double _cy = double.NaN;
        private double _scale = double.NaN;
        private double _rotation;
        private CoreMap _map;
        private CoreViewpoint _pending;
        private double _pendingPadding;
        private bool _pendingKeepsRotation;
        private CoreImage _magnifier;
        private CoreInsets _viewInsets = new CoreInsets(0, 0, 0, 0);
        private ICoreCallback_MapView_ScaleChanged _scaleChanged;
        private ICoreCallback_MapView_RotationChanged _rotationChanged;

        /// <summary>Creates a view of <paramref name="width"/> x <paramref name="height"/> pixels; <paramref name="pulseThread"/> may be null.</summary>
        public CoreMapView(int width, int height, float screenScale, CorePulseThread pulseThread)
            : base(width, height, screenScale, pulseThread)
        {
        }

        /// <summary>Gets or sets the map; setting it loads it and, without an earlier viewpoint, centres on (0,0).</summary>
        public CoreMap Map
        {
            get => _map;
            set
            {
                if (value == _map)
                {
                    return;
                }

                var old = SpatialReference;
                var center = value == null || old == null || double.IsNaN(_cx) ? null : TryProject(new CorePoint(_cx, _cy, old), value.SpatialReference) as CorePoint;
                _map = value;
                if (value != null)
                {
                    value.LoadStatus = LoadStatus.Loaded;
                }

                SetSource(value?.SpatialReference, value?.OperationalLayers);
                if (value != null)
                {
                    SetView(center?.X ?? 0, center?.Y ?? 0, double.IsNaN(_scale) ? DefaultScale : _scale, _rotation);
                    try
                    {
                        ApplyPendingViewpoint();
                    }
                    catch (ArgumentException)
                    {
                        _pending = null;
                    }
                }
            }
        }

        /// <summary>Gets the scale (NaN until a map is set).</summary>
        public double Scale => _scale;

        /// <summary>Gets the rotation in degrees, 0 to 360.</summary>
        public double Rotation => _rotation;

        /// <summary>Gets the map units per DIP at the centre of the view.</summary>
        public double UnitsPerDIP => UnitsPerPixel(_scale) * ScreenScale;

        /// <summary>Gets or sets whether the map wraps around the dateline when supported.</summary>
        public WrapAroundMode WrapAroundMode { get; set; } = WrapAroundMode.EnabledWhenSupported;

        /// <summary>Gets whether wrap-around is on: enabled and the map is in WGS84 or Web Mercator.</summary>
        public override bool IsWrapAroundEnabled => WrapAroundMode == WrapAroundMode.EnabledWhenSupported && SpatialReference?.Wkid is 4326 or 3857;

        /// <summary>Gets the visible area: the rotated view rectangle (null without a map or size).</summary>
        public CorePolygon VisibleArea
        {
            get
            {
                var corners = new[] { Corner(0, 0), Corner(1, 0), Corner(1, 1), Corner(0, 1) };
                return corners[0] == null ? null : new CorePolygon(new[] { corners }, SpatialReference);
            }
        }

        /// <summary>Gets or sets the background grid.</summary>
        public CoreBackgroundGrid BackgroundGrid { get; set; }

        /// <summary>Gets or sets the coordinate grid.</summary>
        public CoreGrid Grid { get; set; }

        /// <summary>Gets the location display.</summary>
        public CoreLocationDisplay LocationDisplay { get; } = new CoreLocationDisplay();

        /// <summary>Gets or sets the view insets in DIPs; the centre shows in the middle of the area they leave free.</summary>
        public CoreInsets ViewInsets
        {
            get => _viewInsets;
            set
            {
                var old = _viewInsets;
                _viewInsets = value;
                if (Ready && (old.Left, old.Right, old.Top, old.Bottom) != (value.Left, value.Right, value.Top, value.Bottom))
                {
                    OnViewChanged();
                }
            }
        }

        /// <summary>Gets or sets whether the magnifier may be shown.</summary>
        public bool MagnifierEnabled { get; set; }

        /// <summary>Gets or sets whether the magnifier pans the map at the edges.</summary>
        public bool AllowMagnifierToPanMap { get; set; }

        /// <summary>Gets whether the magnifier is shown.</summary>
        public bool IsMagnifierShown { get; private set; }

        /// <summary>Sets the listener.</summary>
        public void SetScaleChangedCallback(ICoreCallback_MapView_ScaleChanged cb) => _scaleChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetRotationChangedCallback(ICoreCallback_MapView_RotationChanged cb) => _rotationChanged = cb;

        /// <summary>Sets the magnifier images and the anchor in the mask.</summary>
        public void SetMagnifierImages(CoreImage magnifierMask, CoreImage magnifier, int anchorX, int anchorY) => _magnifier = magnifier;

        /// <summary>Shows the magnifier at a point, when enabled and its images are set.</summary>
        public void ShowMagnifierWithOffsetAt(CoreCoordinate2D point)
        {
            // The point is ignored in this stub, unlike ArcGIS Runtime, which draws the magnifier
            // at that point.
            IsMagnifierShown = MagnifierEnabled && _magnifier != null;
            RequestDraw();
        }

        /// <summary>Hides the magnifier.</summary>
        public void HideMagnifier()
        {
            IsMagnifierShown = false;
            RequestDraw();
        }

        /// <summary>Returns the map location (in the map's spatial reference) under a screen point (null without a map or size).</summary>
        public CorePoint ScreenToLocation(CoreCoordinate2D screenPoint)
        {
            if (!Ready || screenPoint == null)
            {
                return null;
            }

            Offset(screenPoint.X - CenterX, screenPoint.Y - CenterY, UnitsPerPixel(_scale), _rotation, out double ox, out double oy);
            return new CorePoint(_cx + ox, _cy + oy, SpatialReference);
        }

        /// <summary>Returns the screen point of a location, projected to the map's spatial reference (NaN when unknown).</summary>
        public CoreCoordinate2D LocationToScreen(CorePoint location)
        {
            var result = new CoreCoordinate2D { X = double.NaN, Y = double.NaN };
            if (Ready && TryProject(location, SpatialReference) is CorePoint p)
            {
                double upp = UnitsPerPixel(_scale), r = -_rotation * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
                double ox = (p.X - _cx) / upp, oy = (p.Y - _cy) / upp;
                result.X = CenterX + ox * c - oy * s;
                result.Y = CenterY - ox * s - oy * c;
            }

            return result;
        }

        /// <inheritdoc/>
        public override CoreViewpoint GetCurrentViewpoint(ViewpointType viewpointType)
        {
            if (SpatialReference == null)
            {
                return null;
            }

            if (viewpointType == ViewpointType.CenterAndScale)
            {
                return new CoreViewpoint(new CorePoint(_cx, _cy, SpatialReference), _scale, _rotation);
            }

            var area = VisibleArea;
            return area == null ? null : new CoreViewpoint(Extent(area.Parts[0].ToList(), SpatialReference), _rotation);
        }

        /// <inheritdoc/>
        public override void SetViewpoint(CoreViewpoint viewpoint) => SetPending(viewpoint ?? throw new ArgumentNullException(nameof(viewpoint)), 0, false);

        /// <summary>Applies a viewpoint; completes at once with true.</summary>
        public CoreTask SetViewpointAsync(CoreViewpoint viewpoint, float durationSeconds, AnimationCurve curve) => SetViewpointAsync(viewpoint);

        /// <summary>Centres the view on a point; completes at once with true.</summary>
        public CoreTask SetViewpointCenterAsync(CorePoint center) => SetViewpointCenterAsync(center, _scale);

        /// <summary>Centres the view on a point at a scale; completes at once with true.</summary>
        public CoreTask SetViewpointCenterAsync(CorePoint center, double scale) => SetViewpointAsync(new CoreViewpoint(center, scale, _rotation));

        /// <summary>Sets the scale about the view centre; completes at once with true.</summary>
        public CoreTask SetViewpointScaleAsync(double scale) => Navigate(() => SetView(_cx, _cy, scale > 0 ? scale : throw new ArgumentOutOfRangeException(nameof(scale)), _rotation));

        /// <summary>Sets the rotation about the view centre; completes at once with true.</summary>
        public CoreTask SetViewpointRotationAsync(double angleDegrees) => Navigate(() => SetView(_cx, _cy, _scale, angleDegrees));

        /// <summary>Fits a geometry into the view, keeping the rotation; completes at once with true.</summary>
        public CoreTask SetViewpointGeometryAsync(CoreGeometry geometry) => SetViewpointGeometryAsync(geometry, 0);

        /// <summary>Fits a geometry into the view with <paramref name="padding"/> DIPs on each side; completes at once with true.</summary>
        public CoreTask SetViewpointGeometryAsync(CoreGeometry geometry, double padding) =>
            Navigate(() => SetPending(new CoreViewpoint(geometry, _rotation), Math.Max(0, padding), true));

        /// <summary>Stops animations (the stand-in has none running).</summary>
        public void StopAnimations()
        {
        }

        /// <summary>Zooms in by a factor, keeping the location under <paramref name="point"/> in place.</summary>
        public void InteractionZoomInAnimated(CoreCoordinate2D point, double zoomFactor) => MoveAbout(point, _scale / zoomFactor, _rotation);

        /// <summary>Zooms out by a factor, keeping the location under <paramref name="point"/> in place.</summary>
        public void InteractionZoomOutAnimated(CoreCoordinate2D point, double zoomFactor) => MoveAbout(point, _scale * zoomFactor, _rotation);

        /// <summary>Zooms to a scale, keeping the location under <paramref name="point"/> in place.</summary>
        public void InteractionZoomToScale(double scale, CoreCoordinate2D point) => MoveAbout(point, scale, _rotation);

        /// <summary>Rotates to the rotation <paramref name="angle"/> (degrees), keeping the location under <paramref name="point"/> in place.</summary>
        public void InteractionRotate(double angle, CoreCoordinate2D point) => MoveAbout(point, _scale, angle);

        /// <summary>Moves the map content by a translation in pixels.</summary>
        public void InteractionDrag(double translateX, double translateY)
        {
            if (Ready)
            {
                Navigate(() =>
                {
                    Offset(translateX, translateY, UnitsPerPixel(_scale), _rotation, out double ox, out double oy);
                    SetView(_cx - ox, _cy - oy, _scale, _rotation);
                });
            }
        }

        /// <summary>Flings the map content: a drag by the translation.</summary>
        public void InteractionFlingAnimated(double translateX, double translateY) => InteractionDrag(translateX, translateY);

        internal override CorePoint ToSurface(CoreCoordinate2D screenPoint, out double unitsPerDip)
        {
            unitsPerDip = UnitsPerDIP;
            return ScreenToLocation(screenPoint);
        }

        internal override void ApplyPendingViewpoint()
        {
            var vp = _pending;
            var sr = SpatialReference;
            if (vp == null || sr == null)
            {
                return;
            }

            var points = Vertices(Esri.ArcGISRuntime.Geometry.GeometryEngine.ProjectCore(vp.TargetGeometry, sr)).ToList();
            if (points.Count == 0)
            {
                _pending = null;
                return;
            }

            double rot = _pendingKeepsRotation || double.IsNaN(vp.Rotation) ? _rotation : vp.Rotation;
            double r = -rot * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);

            // The extent along the screen's right (u) and up (v) directions, in map units.
            double u0 = points.Min(p => p.X * c - p.Y * s), u1 = points.Max(p => p.X * c - p.Y * s);
            double v0 = points.Min(p => p.X * s + p.Y * c), v1 = points.Max(p => p.X * s + p.Y * c);
            double um = (u0 + u1) / 2, vm = (v0 + v1) / 2, scale = vp.TargetScale;
            if (vp.Type == ViewpointType.BoundingGeometry)
            {
                if (!HasValidSize())
                {
                    SetView(um * c + vm * s, vm * c - um * s, _scale, rot);
                    return;
                }

                double pad = 2 * _pendingPadding * ScreenScale;
                scale = Math.Max((u1 - u0) / Math.Max(1, Width - pad), (v1 - v0) / Math.Max(1, Height - pad)) * DipsPerMetre * ScreenScale * CoreSpatialReference.MetresPerUnit(sr);
            }

            _pending = null;
            SetView(um * c + vm * s, vm * c - um * s, scale > 0 ? scale : _scale, rot);
        }

        // The map offset of a screen offset (dx right, dy down, in pixels) at the given units per pixel and rotation.
        private static void Offset(double dx, double dy, double unitsPerPixel, double rotation, out double ox, out double oy)
        {
            double r = -rotation * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            ox = unitsPerPixel * (dx * c - dy * s);
            oy = unitsPerPixel * (-dx * s - dy * c);
        }

        // The screen point (pixels) of the centre: the middle of the area that the insets (DIPs) leave free.
        private double CenterX => (Width + (ViewInsets.Left - ViewInsets.Right) * ScreenScale) / 2;

        private double CenterY => (Height + (ViewInsets.Top - ViewInsets.Bottom) * ScreenScale) / 2;

        // Map units per pixel at a scale: metres per pixel = metres per DIP / ScreenScale.
        private double UnitsPerPixel(double scale) => scale / DipsPerMetre / ScreenScale / CoreSpatialReference.MetresPerUnit(SpatialReference);

        private CorePoint Corner(double fx, double fy) => ScreenToLocation(new CoreCoordinate2D { X = fx * Width, Y = fy * Height });

        private void SetPending(CoreViewpoint viewpoint, double padding, bool keepRotation)
        {
            _pending = viewpoint;
            _pendingPadding = padding;
            _pendingKeepsRotation = keepRotation;
            ApplyPendingViewpoint();
        }

        // Changes scale and rotation while the location under the screen point stays in place.
        private void MoveAbout(CoreCoordinate2D point, double scale, double rotation)
        {
            if (Ready && point != null && scale > 0 && !double.IsInfinity(scale))
            {
                Navigate(() =>
                {
                    double dx = point.X - CenterX, dy = point.Y - CenterY;
                    Offset(dx, dy, UnitsPerPixel(_scale), _rotation, out double ox0, out double oy0);
                    Offset(dx, dy, UnitsPerPixel(scale), rotation, out double ox1, out double oy1);
                    SetView(_cx + ox0 - ox1, _cy + oy0 - oy1, scale, rotation);
                });
            }
        }

        // Sets the state and raises ScaleChanged, RotationChanged, ViewpointChanged and DrawRequested for what changed.
        private void SetView(double cx, double cy, double scale, double rotation)
        {
            rotation = ((rotation % 360) + 360) % 360;
            bool scaleChanged, rotationChanged, changed;
            lock (_sync)
            {
                scaleChanged = !scale.Equals(_scale);
                rotationChanged = !rotation.Equals(_rotation);
                changed = scaleChanged || rotationChanged || !cx.Equals(_cx) || !cy.Equals(_cy);
                _cx = cx;
                _cy = cy;
                _scale = scale;
                _rotation = rotation;
            }

            if (scaleChanged)
            {
                _scaleChanged?.ScaleChanged();
            }

            if (rotationChanged)
            {
                _rotationChanged?.RotationChanged();
            }

            if (changed)
            {
                OnViewChanged();
            }
        }
    }
}
