// Stand-in for the native map engine's generated wrapper: the 3D scene view.
using System;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>
    /// A 3D view of a scene: a perspective camera over a flat base surface z = 0 in the scene's spatial reference
    /// (x/y degrees count 111319.49 m each; z is in metres). The field of view spans the view's width.
    /// </summary>
    public class CoreSceneView : CoreGeoView
    {
        private const double DefaultAltitude = 1.5e7;
        private const double NearClipDistance = 1;
        private readonly object _flickSync = new object();
        private CoreScene _scene;
        private CorePoint _location = new CorePoint(0, 0, DefaultAltitude);
        private double _heading;
        private double _pitch;
        private double _roll;
        private bool _cameraSet;
        private CoreViewpoint _pending;
        private V? _origin;
        private double _originX;
        private double _originY;
        private double _flickX;
        private double _flickY;
        private bool _memoryRequested;
        private ICoreCallback_SceneView_TotalMemoryRequestCallback _totalMemoryRequest;

        /// <summary>Creates a view of <paramref name="width"/> x <paramref name="height"/> pixels; <paramref name="pulseThread"/> may be null.</summary>
        public CoreSceneView(int width, int height, float screenScale, CorePulseThread pulseThread)
            : base(width, height, screenScale, pulseThread)
        {
        }

        /// <summary>Gets or sets the scene; setting it loads it and, without an earlier camera, looks down on (0,0).</summary>
        public CoreScene Scene
        {
            get => _scene;
            set
            {
                if (value == _scene)
                {
                    return;
                }

                _scene = value;
                if (value == null)
                {
                    SetSource(null, null);
                    return;
                }

                value.LoadStatus = LoadStatus.Loaded;
                var sr = value.SpatialReference;
                var location = _cameraSet ? TryProject(_location, sr) as CorePoint : null;
                SetSource(sr, value.OperationalLayers);
                SetCamera(location ?? new CorePoint(0, 0, DefaultAltitude, sr), _heading, _pitch, _roll);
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

        /// <summary>Gets the horizontal field of view in degrees (60 by default).</summary>
        public double FieldOfView { get; private set; } = 60;

        /// <summary>Gets the ratio of the vertical to the horizontal focal length (1 by default).</summary>
        public double FieldOfViewDistortionRatio { get; private set; } = 1;

        /// <summary>Gets or sets the atmosphere effect.</summary>
        public AtmosphereEffect AtmosphereEffect { get; set; } = AtmosphereEffect.HorizonOnly;

        /// <summary>Gets or sets the sun lighting.</summary>
        public LightingMode SunLighting { get; set; } = LightingMode.NoLight;

        /// <summary>Gets or sets the sun time (today at noon UTC by default).</summary>
        public CoreDateTime SunTime { get; set; } = new CoreDateTime(new DateTimeOffset(DateTime.UtcNow.Date.AddHours(12), TimeSpan.Zero));

        /// <summary>Gets or sets the ambient light color.</summary>
        public CoreColor AmbientLightColor { get; set; } = new CoreRGBColor(220, 220, 220, 255);

        /// <summary>Gets or sets the space effect.</summary>
        public SpaceEffect SpaceEffect { get; set; } = SpaceEffect.Stars;

        /// <summary>Gets or sets the camera controller.</summary>
        public CoreCameraController CameraController { get; set; } = new CoreGlobeCameraController();

        /// <summary>Gets or sets the analysis overlays.</summary>
        public CoreVector AnalysisOverlays { get; set; } = new CoreVector();

        /// <summary>Gets or sets the image overlays.</summary>
        public CoreVector ImageOverlays { get; set; } = new CoreVector();

        /// <summary>Gets the memory limit in bytes handed to <see cref="SetTotalMemory"/>.</summary>
        public ulong TotalMemory { get; private set; }

        /// <summary>Gets whether a flick is running.</summary>
        public bool IsFlickActive { get; private set; }

        private double MetresPerUnit => CoreSpatialReference.MetresPerUnit(SpatialReference);

        private V Eye => new V(_location.X * MetresPerUnit, _location.Y * MetresPerUnit, _location.Z);

        private double FocalX => Width / 2.0 / Math.Tan(FieldOfView * Math.PI / 360);

        private double FocalY => FocalX * FieldOfViewDistortionRatio;

        /// <summary>Sets the listener asked once for the memory limit.</summary>
        public void SetTotalMemoryCallback(ICoreCallback_SceneView_TotalMemoryRequestCallback cb) => _totalMemoryRequest = cb;

        /// <summary>Sets the memory limit in bytes.</summary>
        public void SetTotalMemory(ulong bytes) => TotalMemory = bytes;

        /// <summary>Returns the current camera.</summary>
        public CoreCamera GetCurrentViewpointCamera() => new CoreCamera(_location, _heading, _pitch, _roll);

        /// <summary>Sets the camera (its location is projected to the scene's spatial reference; pitch is clamped to 0..180).</summary>
        public void SetViewpointCamera(CoreCamera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            _pending = null;
            _cameraSet = true;
            var location = SpatialReference == null ? camera.Location : (CorePoint)GeometryEngine.ProjectCore(camera.Location, SpatialReference);
            SetCamera(location, camera.Heading, camera.Pitch, camera.Roll);
        }

        /// <summary>Sets the camera; completes at once with true.</summary>
        public CoreTask SetViewpointCameraAsync(CoreCamera camera) => Navigate(() => SetViewpointCamera(camera));

        /// <summary>Sets the camera; completes at once with true.</summary>
        public CoreTask SetViewpointCameraAsync(CoreCamera camera, float durationSeconds) => SetViewpointCameraAsync(camera);

        /// <summary>Returns the base-surface point under a screen point (null when the ray misses the surface).</summary>
        public CorePoint ScreenToBaseSurface(CoreCoordinate2D screenPoint) => ToSurface(screenPoint, out _);

        /// <summary>Returns the base-surface point under a screen point (result: <see cref="CorePoint"/> or null).</summary>
        public CoreTask ScreenToLocationAsync(CoreCoordinate2D screenPoint) => CoreTask.FromResult(ScreenToBaseSurface(screenPoint));

        /// <summary>
        /// Returns where a location appears on screen: OnscreenVisible, Offscreen (outside the view or behind the camera),
        /// NearClip (closer than the near plane) or Invisible (on the other side of the base surface); null without a scene or size.
        /// </summary>
        public CoreLocationToScreenResult LocationToScreen(CorePoint location)
        {
            if (!Ready || !(TryProject(location, SpatialReference) is CorePoint p))
            {
                return null;
            }

            var v = new V(p.X * MetresPerUnit, p.Y * MetresPerUnit, p.Z) - Eye;
            Basis(_heading, _pitch, _roll, out V right, out V up, out V forward);
            double depth = v.Dot(forward);
            var screen = new CoreCoordinate2D { X = double.NaN, Y = double.NaN };
            if (depth > 0)
            {
                screen.X = Width / 2.0 + FocalX * v.Dot(right) / depth;
                screen.Y = Height / 2.0 - FocalY * v.Dot(up) / depth;
            }

            var visibility = depth <= 0 || screen.X < 0 || screen.Y < 0 || screen.X > Width || screen.Y > Height ? LocationVisibility.Offscreen
                : depth < NearClipDistance ? LocationVisibility.NearClip
                : (p.Z < 0) != (_location.Z < 0) ? LocationVisibility.Invisible
                : LocationVisibility.OnscreenVisible;
            return new CoreLocationToScreenResult(screen, visibility);
        }

        /// <inheritdoc/>
        public override CoreViewpoint GetCurrentViewpoint(ViewpointType viewpointType)
        {
            if (viewpointType == ViewpointType.CenterAndScale)
            {
                var center = ToSurface(new CoreCoordinate2D { X = Width / 2.0, Y = Height / 2.0 }, out double unitsPerDip);
                return center == null ? null : new CoreViewpoint(center, unitsPerDip * MetresPerUnit * DipsPerMetre, _heading);
            }

            var corners = new[] { 0.0, 1.0 }.SelectMany(fx => new[] { 0.0, 1.0 }.Select(fy => ScreenToBaseSurface(new CoreCoordinate2D { X = fx * Width, Y = fy * Height })))
                .Where(c => c != null).ToList();
            return corners.Count == 0 ? null : new CoreViewpoint(Extent(corners, SpatialReference), _heading);
        }

        /// <inheritdoc/>
        public override void SetViewpoint(CoreViewpoint viewpoint)
        {
            _pending = viewpoint ?? throw new ArgumentNullException(nameof(viewpoint));
            _cameraSet = true;
            ApplyPendingViewpoint();
        }

        /// <summary>Sets the horizontal field of view (clamped to 1..179 degrees).</summary>
        public void SetFieldOfView(double angle) => SetFieldOfViewAndDistortionRatio(angle, FieldOfViewDistortionRatio);

        /// <summary>Sets the field of view and the distortion ratio.</summary>
        public void SetFieldOfViewAndDistortionRatio(double angle, double distortionRatio)
        {
            FieldOfView = Math.Max(1, Math.Min(179, angle));
            FieldOfViewDistortionRatio = distortionRatio > 0 ? distortionRatio : 1;
            OnViewChanged();
        }

        /// <summary>
        /// Sets the field of view from a device camera: 2 atan(image width / (2 x focal length)), the image's width
        /// being <paramref name="yImageSize"/> in portrait orientations; the distortion ratio is yFocalLength / xFocalLength.
        /// </summary>
        public void SetFieldOfViewFromLensIntrinsics(float xFocalLength, float yFocalLength, float xPrincipal, float yPrincipal, float xImageSize, float yImageSize, DeviceOrientation deviceOrientation)
        {
            bool portrait = deviceOrientation == DeviceOrientation.Portrait || deviceOrientation == DeviceOrientation.ReversePortrait;
            double width = portrait ? yImageSize : xImageSize;
            SetFieldOfViewAndDistortionRatio(2 * Math.Atan(width / (2.0 * xFocalLength)) * 180 / Math.PI, yFocalLength / (double)xFocalLength);
        }

        /// <summary>Picks the base-surface point under a screen point as the origin of the following updates.</summary>
        public void InteractionSetOrigin(CoreCoordinate2D origin)
        {
            _origin = origin == null || !Ready ? null : Hit(origin.X, origin.Y);
            _originX = origin?.X ?? 0;
            _originY = origin?.Y ?? 0;
            _flickX = _flickY = 0;
        }

        /// <summary>Moves the camera so that the origin follows the finger by the pixel translation; a flick repeats the last one.</summary>
        public void InteractionUpdatePanOrigin(double translateX, double translateY)
        {
            _flickX = translateX;
            _flickY = translateY;
            PanOrigin(translateX, translateY);
        }

        /// <summary>Turns the camera about the origin by heading and pitch deltas (pitch clamped to 0..180).</summary>
        public void InteractionUpdateRotateAroundOrigin(double headingDelta, double pitchDelta)
        {
            if (_origin is V origin)
            {
                Navigate(() =>
                {
                    // Keep the origin's position in the camera's frame, so it stays at the same screen point.
                    Basis(_heading, _pitch, _roll, out V right, out V up, out V forward);
                    var v = origin - Eye;
                    double pitch = Math.Max(0, Math.Min(180, _pitch + pitchDelta));
                    Basis(_heading + headingDelta, pitch, _roll, out V right1, out V up1, out V forward1);
                    SetCamera(origin - (right1 * v.Dot(right) + up1 * v.Dot(up) + forward1 * v.Dot(forward)), _heading + headingDelta, pitch, _roll);
                });
            }
        }

        /// <summary>Moves the camera towards (factor above 1) or away from the origin.</summary>
        public void InteractionUpdateZoomToOrigin(double zoomFactor) => ZoomTo(_origin, zoomFactor);

        /// <summary>Moves the camera towards the surface point under <paramref name="point"/> by a factor.</summary>
        public void InteractionZoomInAnimated(CoreCoordinate2D point, double zoomFactor) => ZoomTo(point == null || !Ready ? null : Hit(point.X, point.Y), zoomFactor);

        /// <summary>Moves the camera away from the surface point under <paramref name="point"/> by a factor.</summary>
        public void InteractionZoomOutAnimated(CoreCoordinate2D point, double zoomFactor) => InteractionZoomInAnimated(point, 1 / zoomFactor);

        /// <summary>Starts a flick: from the next frame pulse on, the last pan step is applied again, smaller each frame.</summary>
        public void InteractionActivateFlick() => IsFlickActive = true;

        /// <summary>Stops a flick at once, which ends its navigation.</summary>
        public void InteractionCancelFlick()
        {
            lock (_flickSync)
            {
                StopFlick();
            }
        }

        internal override bool IsAnimating => IsFlickActive;

        internal override CorePoint ToSurface(CoreCoordinate2D screenPoint, out double unitsPerDip)
        {
            var hit = screenPoint == null || !Ready ? null : Hit(screenPoint.X, screenPoint.Y);
            unitsPerDip = hit is V h ? (h - Eye).Length / FocalX * ScreenScale / MetresPerUnit : double.NaN;
            return hit is V g ? new CorePoint(g.X / MetresPerUnit, g.Y / MetresPerUnit, 0, SpatialReference) : null;
        }

        internal override void ApplyPendingViewpoint()
        {
            var vp = _pending;
            if (vp == null || !Ready)
            {
                return;
            }

            _pending = null;
            double f = MetresPerUnit;
            var points = Vertices(GeometryEngine.ProjectCore(vp.TargetGeometry, SpatialReference)).ToList();
            var extent = Extent(points, null);
            if (extent == null)
            {
                return;
            }

            var target = new V((extent.XMin + extent.XMax) / 2 * f, (extent.YMin + extent.YMax) / 2 * f, vp.TargetGeometry is CorePoint p ? p.Z : 0);
            double metresPerPixel = vp.Type == ViewpointType.CenterAndScale ? vp.TargetScale / DipsPerMetre / ScreenScale
                : Math.Max((extent.XMax - extent.XMin) * f / Width, (extent.YMax - extent.YMin) * f / Height);
            double distance = metresPerPixel > 0 ? metresPerPixel * FocalX : Hit(Width / 2.0, Height / 2.0) is V g ? (g - Eye).Length : Math.Max(1, Math.Abs(_location.Z));
            double heading = double.IsNaN(vp.Rotation) ? _heading : vp.Rotation;
            Basis(heading, _pitch, _roll, out _, out _, out V forward);
            SetCamera(target - forward * distance, heading, _pitch, _roll);
        }

        // Applies a running flick's step, then makes it a tenth smaller; the flick stops once the step is under a pixel.
        internal override void OnPulse()
        {
            lock (_flickSync)
            {
                if (IsFlickActive && Math.Sqrt(_flickX * _flickX + _flickY * _flickY) >= 1)
                {
                    PanOrigin(_flickX, _flickY);
                    _flickX *= 0.9;
                    _flickY *= 0.9;
                }
                else
                {
                    StopFlick();
                }
            }
        }

        internal override void OnSizeOrDraw()
        {
            if (!_memoryRequested && _totalMemoryRequest != null)
            {
                _memoryRequested = true;
                _totalMemoryRequest.TotalMemoryRequestCallback();
            }
        }

        // The camera's right, up and forward unit vectors (x east, y north, z up) for heading, pitch and roll in degrees.
        private static void Basis(double heading, double pitch, double roll, out V right, out V up, out V forward)
        {
            double h = heading * Math.PI / 180, p = pitch * Math.PI / 180, k = roll * Math.PI / 180;
            forward = new V(Math.Sin(p) * Math.Sin(h), Math.Sin(p) * Math.Cos(h), -Math.Cos(p));
            var r = new V(Math.Cos(h), -Math.Sin(h), 0);
            var u = new V(Math.Sin(h) * Math.Cos(p), Math.Cos(h) * Math.Cos(p), Math.Sin(p));
            right = r * Math.Cos(k) + u * Math.Sin(k);
            up = u * Math.Cos(k) - r * Math.Sin(k);
        }

        // Where the ray through a screen point (pixels) meets the base surface, in metres; null when it points away.
        private V? Hit(double x, double y)
        {
            Basis(_heading, _pitch, _roll, out V right, out V up, out V forward);
            var ray = forward + right * ((x - Width / 2.0) / FocalX) - up * ((y - Height / 2.0) / FocalY);
            var eye = Eye;
            double t = -eye.Z / ray.Z;
            return t > 0 && !double.IsInfinity(t) ? eye + ray * t : (V?)null;
        }

        // Ends a running flick and its navigation.
        private void StopFlick()
        {
            if (IsFlickActive)
            {
                IsFlickActive = false;
                EndNavigation();
            }
        }

        // Moves the camera so that the origin moves on by the pixel translation.
        private void PanOrigin(double translateX, double translateY)
        {
            if (_origin is V origin)
            {
                Navigate(() =>
                {
                    _originX += translateX;
                    _originY += translateY;
                    if (Hit(_originX, _originY) is V under)
                    {
                        SetCamera(Eye + origin - under, _heading, _pitch, _roll);
                    }
                });
            }
        }

        private void ZoomTo(V? target, double factor)
        {
            if (target is V g && factor > 0)
            {
                Navigate(() => SetCamera(g + (Eye - g) * (1 / factor), _heading, _pitch, _roll));
            }
        }

        private void SetCamera(V eye, double heading, double pitch, double roll) =>
            SetCamera(new CorePoint(eye.X / MetresPerUnit, eye.Y / MetresPerUnit, eye.Z, SpatialReference), heading, pitch, roll);

        // Sets the camera and raises ViewpointChanged and DrawRequested when it changed.
        private void SetCamera(CorePoint location, double heading, double pitch, double roll)
        {
            heading = ((heading % 360) + 360) % 360;
            pitch = Math.Max(0, Math.Min(180, pitch));
            var old = _location;
            bool changed = location.X != old.X || location.Y != old.Y || location.Z != old.Z || heading != _heading || pitch != _pitch || roll != _roll
                || !CoreSpatialReference.AreEqual(location.SpatialReference, old.SpatialReference);
            _location = new CorePoint(location.X, location.Y, location.Z, SpatialReference ?? location.SpatialReference);
            _heading = heading;
            _pitch = pitch;
            _roll = roll;
            if (changed)
            {
                OnViewChanged();
            }
        }

        // A vector in metres.
        private struct V
        {
            public readonly double X;
            public readonly double Y;
            public readonly double Z;

            public V(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public double Length => Math.Sqrt(Dot(this));

            public static V operator +(V a, V b) => new V(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

            public static V operator -(V a, V b) => new V(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

            public static V operator *(V a, double k) => new V(a.X * k, a.Y * k, a.Z * k);

            public double Dot(V b) => X * b.X + Y * b.Y + Z * b.Z;
        }
    }
}
