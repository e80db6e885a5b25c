/*
 * Exercises the SceneView control on Android: loading and clearing a scene, setting and reading
 * the camera and field of view, passing rendering settings and overlays to the engine, converting
 * between screen points and locations, rejecting null arguments, and the static memory limit. Most
 * tests build a view with Host.SceneView or ViewLookingDown, wrap each view access in Host.Ui, and
 * check results against hand-worked geometry or against the engine object exposed as
 * CoreReference. WatchProperties records PropertyChanged names so tests can poll for notifications
 * with Host.WaitUntil. The memory-limit tests change static state shared by every SceneView, so
 * each saves the old value and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Android.App;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Esri.ArcGISRuntime.UI.GeoAnalysis;
using Xunit;
using PointF = Android.Graphics.PointF;

namespace Esri.ArcGISRuntime.Tests
{
    public class SceneViewTests
    {
        // Metres per degree along the base surface of a WGS84 scene.
        private const double MetresPerDegree = 111319.49;
        /// <summary>
        /// One mebibyte, 1048576 bytes: MemoryLimit is in bytes, while Android's LargeMemoryClass
        /// is in megabytes and is scaled by this.
        /// </summary>
        private const long MB = 1024 * 1024;

        /// <summary>
        /// About 0.57735. The tests treat the default view as reaching 1000 * tan(30°) ≈ 577.35 m
        /// from centre to side edge at 1000 m height, which is a 60-degree horizontal field of
        /// view.
        /// </summary>
        private static readonly double Tan30 = Math.Tan(Math.PI / 6);

        // A 400 x 300 view of a WGS84 scene, its camera 1000 m above (0, 0) looking straight down.
        private static SceneView ViewLookingDown()
        {
            // The centre pixel of a 400 x 300 view is (200, 150), the reference point for the
            // offsets in the geometry tests.
            var view = Host.SceneView(400, 300);
            // Heading, pitch and roll are all zero, so pitch 0 looks straight down and a ray at
            // angle a from the centre meets the ground 1000 * tan(a) m away.
            Host.Ui(() => view.SetViewpointCamera(new Camera(new MapPoint(0, 0, 1000, SpatialReferences.Wgs84), 0, 0, 0)));
            return view;
        }

        /// <summary>
        /// Returns a live list: the handler is never removed and appends each changed property
        /// name, so callers read or poll the list after acting on the view.
        /// </summary>
        private static List<string> WatchProperties(SceneView view)
        {
            var names = new List<string>();
            Host.Ui(() => ((INotifyPropertyChanged)view).PropertyChanged += (s, e) => names.Add(e.PropertyName));
            return names;
        }

        [Fact]
        public void SceneLoadsGivesItsSpatialReferenceAndIsClearedByNullAndDispose()
        {
            var layer = new FeatureLayer(new FeatureTable());
            var scene = new Scene(SpatialReferences.Wgs84);
            scene.OperationalLayers.Add(layer);
            var states = new List<LayerViewStateChangedEventArgs>();
            var view = Host.Ui(() => new SceneView(Application.Context, null));
            Host.Ui(() =>
            {
                view.LayerViewStateChanged += (s, e) => states.Add(e);
                view.Scene = scene;
            });

            // Waits for the first layer-view state, of the single operational layer; load status
            // and spatial reference are checked only after it.
            Host.WaitUntil(() => states.Count == 1);
            Assert.Equal(LoadStatus.Loaded, scene.LoadStatus);
            Assert.Equal(4326, Host.Ui(() => view.SpatialReference.Wkid));
            Assert.Same(layer, states[0].Layer);
            Assert.Equal(LayerViewStatus.Active, states[0].LayerViewState.Status);

            // Clearing Scene must also clear the spatial reference and the engine's scene.
            Host.Ui(() => view.Scene = null);
            Assert.Null(Host.Ui(() => view.SpatialReference));
            Assert.Null(view.CoreReference.Scene);

            // The scene is set again and the view disposed in the same block; disposal must detach
            // the scene from both the wrapper and the engine.
            Host.Ui(() =>
            {
                view.Scene = scene;
                view.Dispose();
            });
            Assert.Null(view.Scene);
            Assert.Null(view.CoreReference.Scene);
        }

        [Fact]
        public void SetViewpointCameraMovesTheCameraTheViewLooksThrough()
        {
            var view = Host.SceneView(400, 300);
            var names = WatchProperties(view);
            int viewpointChanges = 0;
            Host.Ui(() => view.ViewpointChanged += (s, e) => viewpointChanges++);

            var camera = new Camera(new MapPoint(10, 20, 1000, SpatialReferences.Wgs84), 30, 45, 0);
            var (read, centre) = Host.Ui(() =>
            {
                view.SetViewpointCamera(camera);
                return (view.Camera, view.ScreenToBaseSurface(new PointF(200, 150)));
            });

            Assert.Equal((10, 20, 1000, 30, 45, 0), (read.Location.X, read.Location.Y, read.Location.Z, read.Heading, read.Pitch, read.Roll));
            // Pitched 45 degrees, the view's centre looks at the ground 1000 m away along the heading.
            Assert.Equal(10 + 1000 * Math.Sin(Math.PI / 6) / MetresPerDegree, centre.X, 9);
            Assert.Equal(20 + 1000 * Math.Cos(Math.PI / 6) / MetresPerDegree, centre.Y, 9);
            // The event and the "Camera" notification may arrive after the call returns, so they
            // are polled rather than checked at once.
            Host.WaitUntil(() => viewpointChanges > 0 && names.Contains("Camera"));

            var next = new Camera(new MapPoint(-5, 5, 2000, SpatialReferences.Wgs84), 90, 10, 0);
            // Animates for one second; the awaited result is expected to be true.
            Assert.True(Host.UiAsync(() => view.SetViewpointCameraAsync(next, TimeSpan.FromSeconds(1))));
            // Cancelling after the animation has finished must not revert the camera, which still
            // reads the target below (roll is not compared).
            Host.Ui(() => view.CancelSetViewpointOperations());
            read = Host.Ui(() => view.Camera);
            Assert.Equal((-5, 5, 2000, 90, 10), (read.Location.X, read.Location.Y, read.Location.Z, read.Heading, read.Pitch));
        }

        [Fact]
        public void FieldOfViewSetsHowWideTheViewSees()
        {
            var view = ViewLookingDown();
            var names = WatchProperties(view);

            // 90 degrees across 400 px: the right edge looks at the ground 1000 m east.
            var edge = Host.Ui(() =>
            {
                // Half of 90° is 45° and tan(45°) = 1, so x 400 (200 px from centre) meets the
                // ground 1000 m east ≈ 0.0089832°.
                view.SetFieldOfView(90);
                return view.ScreenToBaseSurface(new PointF(400, 150));
            });
            // The one-argument overload resets the distortion ratio to 1.
            Assert.Equal((90, 1), Host.Ui(() => (view.FieldOfView, view.FieldOfViewDistortionRatio)));
            Assert.Equal(1000 / MetresPerDegree, edge.X, 9);
            Host.WaitUntil(() => names.Contains("FieldOfView") && names.Contains("FieldOfViewDistortionRatio"));

            // A distortion ratio of 2 halves the vertical reach: 150 px up is 1000 * 150 / 400 m north.
            var top = Host.Ui(() =>
            {
                // With ratio 2, 150 px up reaches 375 m instead of 750 m, about 0.0033687° north.
                view.SetFieldOfView(90, 2);
                return view.ScreenToBaseSurface(new PointF(200, 0));
            });
            Assert.Equal((90, 2), Host.Ui(() => (view.FieldOfView, view.FieldOfViewDistortionRatio)));
            Assert.Equal(1000 * 150.0 / 400 / MetresPerDegree, top.Y, 9);

            // A lens of focal lengths 500 x 600 px on a 1000 x 800 px image: 2 atan(1000 / 1000) across in landscape.
            Host.Ui(() => view.SetFieldOfView(500, 600, 500, 400, 1000, 800, DeviceOrientation.LandscapeLeft));
            // Landscape: 2 * atan(1000 / (2 * 500)) = 2 * atan(1) = 90°, and the ratio 1.2 is
            // focal length 600 over 500.
            Assert.Equal(90, Host.Ui(() => view.FieldOfView), 9);
            Assert.Equal(1.2, Host.Ui(() => view.FieldOfViewDistortionRatio), 9);
            // In portrait the image axes swap, and the expected field of view becomes 2 *
            // atan(0.8) ≈ 77.32°.
            Host.Ui(() => view.SetFieldOfView(500, 600, 500, 400, 1000, 800, DeviceOrientation.Portrait));
            Assert.Equal(2 * Math.Atan(0.8) * 180 / Math.PI, Host.Ui(() => view.FieldOfView), 9);
        }

        [Fact]
        public void RenderingSettingsAndOverlaysAreHandedToTheEngine()
        {
            var view = Host.SceneView();
            var core = view.CoreReference;
            var names = WatchProperties(view);
            var controller = new GlobeCameraController();
            var analysis = new AnalysisOverlayCollection();
            // A +2 h offset lets the test check that the offset survives, not only the instant.
            var sunTime = new DateTimeOffset(2021, 6, 21, 14, 30, 0, TimeSpan.FromHours(2));

            Host.Ui(() =>
            {
                // Before any assignment the view already wraps the engine's own controller and
                // overlay collections.
                Assert.IsType<GlobeCameraController>(view.CameraController);
                Assert.Same(core.CameraController, view.CameraController.CoreCameraController);
                Assert.Same(core.ImageOverlays, view.ImageOverlays.CoreReference);
                Assert.Same(core.AnalysisOverlays, view.AnalysisOverlays.CoreReference);

                view.CameraController = controller;
                view.AtmosphereEffect = AtmosphereEffect.Realistic;
                view.SunLighting = LightingMode.LightAndShadows;
                view.SunTime = sunTime;
                view.AmbientLightColor = Color.FromArgb(128, 10, 20, 30);
                view.SpaceEffect = SpaceEffect.Transparent;
                view.AnalysisOverlays = analysis;
                // Assigning null image overlays must pass null through to the engine rather than
                // keep the old collection.
                view.ImageOverlays = null;
            });

            Assert.Same(controller.CoreCameraController, core.CameraController);
            Assert.Equal(AtmosphereEffect.Realistic, core.AtmosphereEffect);
            Assert.Equal(LightingMode.LightAndShadows, core.SunLighting);
            Assert.Equal(SpaceEffect.Transparent, core.SpaceEffect);
            Assert.Equal(sunTime, core.SunTime.Value);
            // The engine stores the ambient colour as a CoreRGBColor; channels are compared as
            // red, green, blue, alpha (alpha 128).
            var color = (CoreRGBColor)core.AmbientLightColor;
            Assert.Equal((10, 20, 30, 128), (color.Red, color.Green, color.Blue, color.Alpha));
            Assert.Same(analysis.CoreReference, core.AnalysisOverlays);
            Assert.Null(core.ImageOverlays);
            Host.Ui(() =>
            {
                Assert.Same(controller, view.CameraController);
                Assert.Equal(AtmosphereEffect.Realistic, view.AtmosphereEffect);
                Assert.Equal(LightingMode.LightAndShadows, view.SunLighting);
                Assert.Equal(SpaceEffect.Transparent, view.SpaceEffect);
                // DateTimeOffset equality compares only the instant, so the offset is asserted
                // separately.
                Assert.Equal(sunTime.Offset, view.SunTime.Offset);
                Assert.Equal(sunTime, view.SunTime);
                Assert.Equal(Color.FromArgb(128, 10, 20, 30).ToArgb(), view.AmbientLightColor.ToArgb());
            });
            // Waits for the notification of the last property set, then requires the others among
            // the recorded names; as sets, duplicate notifications do not matter.
            Host.WaitUntil(() => names.Contains("ImageOverlays"));
            Assert.Subset(new HashSet<string>(names), new HashSet<string> { "CameraController", "AtmosphereEffect", "SunLighting", "SunTime", "AmbientLightColor", "SpaceEffect", "AnalysisOverlays" });

            // No controller: the engine navigates with a new globe controller.
            Host.Ui(() => view.CameraController = null);
            Assert.IsType<CoreGlobeCameraController>(core.CameraController);
            // A fresh engine controller, not the one the removed controller held.
            Assert.NotSame(controller.CoreCameraController, core.CameraController);
        }

        [Fact]
        public void ScreenAndLocationConvertThroughTheCamera()
        {
            var view = ViewLookingDown();
            // 100 px right of and above the centre, at 200 px per tan(30) * 1000 m.
            double d = 1000 * Tan30 / 2 / MetresPerDegree;
            // (300, 50) is 100 px right of and 100 px above the centre; 100 px is 577.35 / 2 ≈
            // 288.68 m ≈ 0.0025932° both east and north.
            var surface = Host.Ui(() => view.ScreenToBaseSurface(new PointF(300, 50)));
            var found = Host.UiAsync(() => view.ScreenToLocationAsync(new PointF(300, 50)));
            // The base-surface and async location lookups must give the same WGS84 point.
            foreach (var p in new[] { surface, found })
            {
                Assert.Equal(d, p.X, 12);
                Assert.Equal(d, p.Y, 12);
                Assert.Equal(4326, p.SpatialReference.Wkid);
            }

            Host.Ui(() =>
            {
                var seen = view.LocationToScreen(new MapPoint(d, d, SpatialReferences.Wgs84), out LocationVisibility visibility);
                Assert.Equal(300, seen.X, 3);
                Assert.Equal(50, seen.Y, 3);
                Assert.Equal(LocationVisibility.OnscreenVisible, visibility);

                // Three times the offset east is 300 px right of centre, x 500, beyond the 400 px
                // width, hence Offscreen.
                var outside = view.LocationToScreen(new MapPoint(3 * d, 0, SpatialReferences.Wgs84), out visibility);
                Assert.Equal(500, outside.X, 3);
                Assert.Equal(LocationVisibility.Offscreen, visibility);
            });
        }

        [Fact]
        public void LocationToScreenIsNaNAndUnknownWhenTheEngineHasNoAnswer()
        {
            // A bare view with no scene or size cannot project, and the call must report NaN and
            // Unknown instead of throwing.
            var (point, visibility) = Host.Ui(() =>
            {
                var view = new SceneView();
                var p = view.LocationToScreen(new MapPoint(1, 2, SpatialReferences.Wgs84), out LocationVisibility v);
                return (p, v);
            });
            Assert.True(float.IsNaN(point.X) && float.IsNaN(point.Y));
            Assert.Equal(LocationVisibility.Unknown, visibility);
        }

        [Fact]
        public void NullArgumentsThrow()
        {
            var view = Host.SceneView();
            // The async camera methods are wrapped as actions because they must throw at once,
            // before any task is returned.
            Action animate = () => view.SetViewpointCameraAsync(null);
            Action animateFor = () => view.SetViewpointCameraAsync(null, TimeSpan.Zero);
            Host.Ui(() =>
            {
                Assert.Equal("camera", Assert.Throws<ArgumentNullException>(() => view.SetViewpointCamera(null)).ParamName);
                Assert.Equal("camera", Assert.Throws<ArgumentNullException>(animate).ParamName);
                Assert.Equal("camera", Assert.Throws<ArgumentNullException>(animateFor).ParamName);
                Assert.Equal("screenPoint", Assert.Throws<ArgumentNullException>(() => view.ScreenToBaseSurface(null)).ParamName);
                Assert.Equal("location", Assert.Throws<ArgumentNullException>(() => view.LocationToScreen(null)).ParamName);
                // ScreenToLocationAsync does not throw; the null check surfaces as the inner
                // exception of the returned task's AggregateException.
                Assert.True(view.ScreenToLocationAsync(null).Exception.InnerException is ArgumentNullException);
            });
        }

        [Fact]
        public void MemoryLimitDefaultsFromTheDeviceMemory()
        {
            var manager = (ActivityManager)Application.Context.GetSystemService("activity");
            var info = new ActivityManager.MemoryInfo();
            manager.GetMemoryInfo(info);
            long largeClass = manager.LargeMemoryClass * MB;
            // 45% of total device RAM.
            long device = (long)(0.45f * info.TotalMem);
            // A large memory class above 1 GiB is used as is; otherwise the smaller of 45% RAM and
            // 1 GiB. With class 512 MB and 4 GiB RAM, 45% ≈ 1843 MB, capped to 1024 MB; with 2 GiB
            // RAM, about 921.6 MB.
            long expected = largeClass > 1024 * MB ? largeClass : device < 1024 * MB ? device : 1024 * MB;

            Assert.Equal(expected, SceneView.MemoryLimit);
        }

        [Fact]
        public void MemoryLimitIsWhatTheEngineIsGiven()
        {
            // MemoryLimit is static, so the value is saved and restored in finally to keep other
            // tests unaffected.
            long old = SceneView.MemoryLimit;
            try
            {
                SceneView.MemoryLimit = 384 * MB;
                var view = Host.SceneView();
                // TotalMemory stays 0 until the engine has received the limit, so it is polled.
                Host.WaitUntil(() => view.CoreReference.TotalMemory != 0);
                Assert.Equal(384UL * (ulong)MB, view.CoreReference.TotalMemory);
            }
            finally
            {
                SceneView.MemoryLimit = old;
            }
        }

        /// <summary>
        /// The boundary: one byte under 256 MB is rejected, exactly 256 MB accepted.
        /// </summary>
        [Theory]
        [InlineData(256 * MB - 1, false)]
        [InlineData(256 * MB, true)]
        public void MemoryLimitBelow256MbThrows(long value, bool accepted)
        {
            long old = SceneView.MemoryLimit;
            try
            {
                // Record.Exception captures any exception, so both rows take the same path.
                var ex = Record.Exception(() => SceneView.MemoryLimit = value);
                // A rejected value leaves the previous limit in place.
                Assert.Equal(accepted ? value : old, SceneView.MemoryLimit);
                if (!accepted)
                {
                    var outOfRange = Assert.IsType<ArgumentOutOfRangeException>(ex);
                    Assert.Equal("MemoryLimit", outOfRange.ParamName);
                    // StartsWith because ArgumentOutOfRangeException appends the parameter name to
                    // the message.
                    Assert.StartsWith(Properties.Resources.GetString("SceneView_MemoryLimit_TooLow"), outOfRange.Message);
                }
            }
            finally
            {
                SceneView.MemoryLimit = old;
            }
        }
    }
}
