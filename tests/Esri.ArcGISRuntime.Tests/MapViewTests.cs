/*
 * Checks how a map view builds and drives its engine view, reached through CoreReference. It
 * covers the defaults a new view starts with, the preview it shows in a designer, and loading and
 * clearing its map. It also covers moving the viewpoint with each setter, converting between
 * screen pixels and locations on a turned map, handing settings to the engine, and null-argument
 * checks. Each test makes its view and runs view calls on the UI thread through Host, and waits
 * for notifications with Host.WaitUntil. Scales are written and read as metres per DIP through
 * Scale and Centre.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Util;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;
using PointF = Android.Graphics.PointF;

namespace Esri.ArcGISRuntime.Tests
{
    public class MapViewTests
    {
        private static readonly SpatialReference WebMercator = SpatialReferences.WebMercator;

        // The scale at which one DIP (1/96 inch) shows the given metres.
        private static double Scale(double metresPerDip) => metresPerDip * 96 / 0.0254;

        /// <summary>
        /// Rounds to three decimals so coordinates from the engine compare equal to the whole
        /// numbers expected.
        /// </summary>
        private static double R(double value) => Math.Round(value, 3);

        private static MapPoint Point(double x, double y) => new MapPoint(x, y, WebMercator);

        /// <summary>
        /// The handler runs on the UI thread, and every read of the list below happens inside a
        /// Host.WaitUntil check, which also runs there, so the list is touched from one thread.
        /// </summary>
        private static List<string> WatchProperties(MapView view)
        {
            var names = new List<string>();
            Host.Ui(() => ((INotifyPropertyChanged)view).PropertyChanged += (s, e) => names.Add(e.PropertyName));
            return names;
        }

        // The view's centre (x, y) and scale in metres per DIP.
        private static (double, double, double) Centre(MapView view)
        {
            var vp = Host.Ui(() => view.GetCurrentViewpoint(ViewpointType.CenterAndScale));
            var centre = (MapPoint)vp.TargetGeometry;
            // Turns the scale back into metres per DIP, the inverse of Scale, rounded to six
            // places because values such as 3.535534 are not whole.
            return (R(centre.X), R(centre.Y), Math.Round(vp.TargetScale * 0.0254 / 96, 6));
        }

        private static (double, double) Xy(MapPoint point) => (R(point.X), R(point.Y));

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NewViewStartsTheEngineAtTheDisplayScaleWithMagnifierGridAndSketching(bool obsoleteConstructor)
        {
            DisplayMetrics.HostDensity = 2;
            try
            {
                // The parameterless constructor must set the view up the same way as the one that
                // takes a context.
                var view = Host.Ui(() => obsoleteConstructor ? new MapView() : new MapView(Application.Context));
                var core = view.CoreReference;
                Host.Ui(() =>
                {
                    var grid = view.BackgroundGrid;
                    // ScreenScale follows HostDensity, which is 2 here.
                    Assert.Equal(2, core.ScreenScale);
                    Assert.Equal((Color.FromArgb(192, 192, 192), Color.Black), (grid.Color, grid.GridLineColor));
                    Assert.Equal((0.1, 12), (Math.Round(grid.GridLineWidth, 6), grid.GridSize));
                    Assert.Same(grid.CoreBackgroundGrid, core.BackgroundGrid);
                    Assert.Same(view.SketchOverlay.CoreGraphicsOverlay, core.SketchOverlay);
                    Assert.Same(view, view.SketchEditor.MapView);

                    // The engine shows the magnifier only once it has its images.
                    core.MagnifierEnabled = true;
                    core.ShowMagnifierWithOffsetAt(new CoreCoordinate2D { X = 10, Y = 10 });
                    Assert.True(core.IsMagnifierShown);
                });
            }
            finally
            {
                DisplayMetrics.HostDensity = 1;
            }
        }

        [Fact]
        public void InADesignerTheViewShowsItsPreviewImageAndTouchesNothingElse()
        {
            // Runs GeoView's static constructor now, while design mode is still off.
            RuntimeHelpers.RunClassConstructor(typeof(GeoView).TypeHandle);
            var map = new Map(WebMercator);
            Application.DesignMode = true;
            try
            {
                Host.Ui(() =>
                {
                    var view = new MapView(new Application()) { Map = map };
                    var preview = view.GetChildAt(0);
                    preview.Measure(0, 0);
                    Assert.Equal((1, 16, 16), (view.ChildCount, preview.MeasuredWidth, preview.MeasuredHeight));
                    Assert.Null(view.CoreGeoView);
                    Assert.Same(map, view.Map);
                    Assert.Equal(LoadStatus.NotLoaded, map.LoadStatus);
                    Assert.Null(view.BackgroundGrid);
                    Assert.Null(view.SketchEditor);
                });
            }
            finally
            {
                Application.DesignMode = false;
                // DesignTime.IsDesignMode is reset as well, so it does not stay on for the tests
                // that follow.
                DesignTime.IsDesignMode = false;
            }
        }

        [Fact]
        public void MapLoadsGivesItsSpatialReferenceAndLayerStatesAndIsClearedByNullAndDispose()
        {
            // The layer is in the map before the map reaches the view, so it gets a layer view
            // state once the map loads.
            var layer = new FeatureLayer(new FeatureTable());
            var map = new Map(WebMercator);
            map.OperationalLayers.Add(layer);
            var view = Host.Ui(() => new MapView(Application.Context));
            var names = WatchProperties(view);
            var states = new List<LayerViewStateChangedEventArgs>();
            int srChanges = 0;
            // Handlers are attached in the same UI call that sets the map, ahead of it, so the
            // first notifications are not missed.
            Host.Ui(() =>
            {
                view.SpatialReferenceChanged += (s, e) => srChanges++;
                view.LayerViewStateChanged += (s, e) => states.Add(e);
                view.Map = map;
            });

            // Loading and notifications may finish after the setter returns, so the test waits for
            // one spatial reference change, one layer state and both property names.
            Host.WaitUntil(() => srChanges == 1 && states.Count == 1 && names.Contains("SpatialReference") && names.Contains("Map"));
            Assert.Equal(LoadStatus.Loaded, map.LoadStatus);
            Assert.Equal(3857, Host.Ui(() => view.SpatialReference.Wkid));
            Assert.Same(layer, states[0].Layer);
            Assert.Equal(LayerViewStatus.Active, states[0].LayerViewState.Status);
            Assert.Equal(LayerViewStatus.Active, Host.Ui(() => view.GetLayerViewState(layer).Status));
            // A layer that is not in the map reports NotVisible rather than throwing.
            Assert.Equal(LayerViewStatus.NotVisible, Host.Ui(() => view.GetLayerViewState(new FeatureLayer(new FeatureTable())).Status));

            // Null clears the spatial reference and the engine's map at once, while the spatial
            // reference event is waited for as a second change.
            Host.Ui(() => view.Map = null);
            Assert.Null(Host.Ui(() => view.SpatialReference));
            Assert.Null(view.CoreReference.Map);
            Host.WaitUntil(() => srChanges == 2);

            Host.Ui(() =>
            {
                view.Map = map;
                // Dispose right after setting the map leaves both the view and the engine without
                // a map.
                view.Dispose();
            });
            Assert.Null(view.Map);
            Assert.Null(view.CoreReference.Map);
        }

        [Fact]
        public void ViewpointCallsMoveTheMapAndScaleRotationAndVisibleAreaFollow()
        {
            var view = Host.MapView(400, 300);
            var names = WatchProperties(view);
            int changes = 0;
            Host.Ui(() => view.ViewpointChanged += (s, e) => changes++);

            // 10 m a pixel about (1000, 2000): the 400 x 300 px view shows 4000 x 3000 m.
            Host.Ui(() => view.SetViewpoint(new Viewpoint(Point(1000, 2000), Scale(10))));
            var (scale, rotation, unitsPerPixel, area) = Host.Ui(() => (view.MapScale, view.MapRotation, view.UnitsPerPixel, view.VisibleArea));
            Assert.Equal((R(Scale(10)), 0, 10), (R(scale), rotation, R(unitsPerPixel)));
            // The visible area spans x -1000 to 3000 and y 500 to 3500, so these points 1 m inside
            // and 1 m outside its right edge, near the bottom, test that edge.
            Assert.Equal((true, false), (GeometryEngine.Within(Point(2999, 501), area), GeometryEngine.Within(Point(3001, 501), area)));
            var bounds = (Envelope)Host.Ui(() => view.GetCurrentViewpoint(ViewpointType.BoundingGeometry)).TargetGeometry;
            // Centre 1000 plus or minus 200 px times 10 m, and 2000 plus or minus 150 px times 10
            // m, give these bounds.
            Assert.Equal((-1000, 500, 3000, 3500), (R(bounds.XMin), R(bounds.YMin), R(bounds.XMax), R(bounds.YMax)));
            Assert.Equal((1000, 2000, 10), Centre(view));
            Host.WaitUntil(() => changes > 0 && names.Contains("MapScale") && names.Contains("UnitsPerPixel") && names.Contains("VisibleArea"));

            var p = Point(500, 600);
            var envelope = new Envelope(0, 0, 4000, 3000, WebMercator);
            // Web Mercator x for 10 degrees of longitude on the equator: the radius 6378137 m
            // times 10 degrees in radians, pi / 18.
            double lon10 = R(6378137 * Math.PI / 18);
            var second = TimeSpan.FromSeconds(1);
            // Each call must complete with true before the new centre and metres per DIP are
            // checked. Calls given no scale keep the scale from the step before, and the
            // two-number SetViewpointCenterAsync takes latitude, then longitude.
            var steps = new (Func<Task<bool>> Call, (double, double, double) Centre)[]
            {
                (() => view.SetViewpointAsync(new Viewpoint(Point(0, 0), Scale(20))), (0, 0, 20)),
                (() => view.SetViewpointAsync(new Viewpoint(p, Scale(1)), second), (500, 600, 1)),
                (() => view.SetViewpointAsync(new Viewpoint(Point(0, 0), Scale(2)), second, AnimationCurve.EaseInOutCubic), (0, 0, 2)),
                (() => view.SetViewpointCenterAsync(p), (500, 600, 2)),
                (() => view.SetViewpointCenterAsync(Point(0, 0), Scale(3)), (0, 0, 3)),
                (() => view.SetViewpointCenterAsync(0, 10), (lon10, 0, 3)),
                (() => view.SetViewpointCenterAsync(0, -10, Scale(4)), (-lon10, 0, 4)),
                (() => view.SetViewpointScaleAsync(Scale(5)), (-lon10, 0, 5)),
                (() => view.SetBookmarkAsync(new Bookmark("Home", new Viewpoint(p, Scale(6)))), (500, 600, 6)),
                (() => view.SetViewpointGeometryAsync(envelope), (2000, 1500, 10)),
                // 50 DIPs padding on each side leaves 300 x 200 px for 4000 x 3000 m.
                (() => view.SetViewpointGeometryAsync(envelope, 50), (2000, 1500, 15)),
            };
            // The envelope fits exactly at 10 m per DIP. With 50 DIP padding, the width needs 4000
            // / 300 = 13.3 and the height 3000 / 200 = 15, and the larger value, 15, is used so
            // the whole envelope shows.
            foreach (var step in steps)
            {
                Assert.True(Host.UiAsync(step.Call));
                Assert.Equal(step.Centre, Centre(view));
            }

            Assert.True(Host.UiAsync(() => view.SetViewpointRotationAsync(30)));
            Assert.Equal(30, R(Host.Ui(() => view.MapRotation)));
            Host.Ui(() => view.CancelSetViewpointOperations());
            // The MapRotation notification may arrive after the awaited call, so it is waited for.
            Host.WaitUntil(() => names.Contains("MapRotation"));
        }

        [Fact]
        public void ScreenPointsArePixelsAboutTheCentreOfTheClockwiseTurnedMap()
        {
            // At density 2 a DIP is two pixels, so at Scale(10) a pixel covers 5 m while
            // UnitsPerPixel still reads 10.
            DisplayMetrics.HostDensity = 2;
            try
            {
                var view = Host.MapView(400, 300);
                Host.Ui(() =>
                {
                    view.SetViewpoint(new Viewpoint(Point(0, 0), Scale(10), 90));

                    // 100 px = 50 DIPs = 500 m; turned 90 degrees clockwise, north points right and west up.
                    Assert.Equal((0, 500), Xy(view.ScreenToLocation(new PointF(300, 150))));
                    Assert.Equal((-500, 0), Xy(view.ScreenToLocation(new PointF(200, 50))));
                    // Location (500, 0) lies 500 m east; with north to the right, east is down,
                    // 100 px below the centre (200, 150).
                    var screen = view.LocationToScreen(Point(500, 0));
                    Assert.Equal((200, 250), (R(screen.X), R(screen.Y)));
                    Assert.Equal(10, R(view.UnitsPerPixel));
                });
            }
            finally
            {
                DisplayMetrics.HostDensity = 1;
            }
        }

        [Fact]
        public void FittingAGeometryKeepsTheRotationAndFitsItAsTheTurnedMapShowsIt()
        {
            var view = Host.MapView(400, 300);
            var line = new Polyline(new[] { Point(0, 0), Point(1000, 1000) }, WebMercator);
            Host.Ui(() => view.SetViewpoint(new Viewpoint(Point(0, 0), Scale(1), 45)));
            Assert.True(Host.UiAsync(() => view.SetViewpointGeometryAsync(line)));

            // Turned 45 degrees clockwise, the north-east line lies across the view: 1414 m over 400 px.
            Assert.Equal((500, 500, Math.Round(Math.Sqrt(2) * 1000 / 400, 6)), Centre(view));
            Assert.Equal(45, R(Host.Ui(() => view.MapRotation)));
            // The line's far end lies half of 1414 m, or 707 m, from the centre; at 3.536 m per
            // DIP that is 200 px right of x 200, on the right edge at mid height.
            var end = Host.Ui(() => view.LocationToScreen(Point(1000, 1000)));
            Assert.Equal((400, 150), (R(end.X), R(end.Y)));
        }

        [Fact]
        public void SettingsAreHandedToTheEngineAndReadBackFromIt()
        {
            var view = Host.MapView();
            var core = view.CoreReference;
            var names = WatchProperties(view);
            var time = new TimeExtent(DateTimeOffset.MinValue, DateTimeOffset.MaxValue);
            var grid = new Grid();
            var options = new MapViewInteractionOptions { IsRotateEnabled = false };
            var overlay = new GraphicsOverlay();
            var overlays = new GraphicsOverlayCollection();
            Host.Ui(() =>
            {
                // Wrap-around starts enabled; turning the mode off reaches the engine, and
                // IsWrapAroundEnabled follows the mode.
                Assert.True(view.IsWrapAroundEnabled);
                view.WrapAroundMode = WrapAroundMode.Disabled;
                Assert.Equal((WrapAroundMode.Disabled, false), (core.WrapAroundMode, view.IsWrapAroundEnabled));

                view.Grid = grid;
                Assert.Same(grid.CoreGrid, core.Grid);
                view.LocationDisplay.AutoPanMode = LocationDisplayAutoPanMode.Recenter;
                Assert.Equal(LocationDisplayAutoPanMode.Recenter, core.LocationDisplay.AutoPanMode);

                view.InteractionOptions = options;
                Assert.Same(options, view.CurrentInteractionOptions);
                // With no options set, CurrentInteractionOptions falls back to options that allow
                // rotation, not to the options set before.
                view.InteractionOptions = null;
                Assert.True(view.CurrentInteractionOptions.CanRotate);

                view.TimeExtent = time;
                Assert.Same(time, view.TimeExtent);
                Assert.Same(time.CoreTimeExtent, core.TimeExtent);
                // An extent set on the engine directly is what the view reports next, so
                // TimeExtent is read back from the engine.
                core.TimeExtent = new CoreTimeExtent(DateTimeOffset.UnixEpoch, DateTimeOffset.MaxValue);
                Assert.Equal(DateTimeOffset.UnixEpoch, view.TimeExtent.StartTime);

                // Null still leaves a labeling object, one wrapping the engine's label properties.
                view.Labeling = null;
                Assert.Same(core.Labeling, view.Labeling.CoreViewLabelProperties);

                view.GraphicsOverlays.Add(overlay);
                Assert.Same(overlay.CoreGraphicsOverlay, core.GraphicsOverlays[0]);
                // Replacing the whole collection hands the new collection's engine object to the
                // engine.
                view.GraphicsOverlays = overlays;
                Assert.Same(overlays.CoreReference, core.GraphicsOverlays);
            });
            Host.WaitUntil(() => names.Contains("Grid") && names.Contains("InteractionOptions") && names.Contains("TimeExtent")
                && names.Contains("Labeling") && names.Contains("GraphicsOverlays"));
        }

        [Fact]
        public void BackgroundGridChangesReachTheEngineUntilTheGridIsReplacedAndNullHidesIt()
        {
            var view = Host.MapView();
            var core = view.CoreReference;
            var first = new BackgroundGrid(Color.White, Color.Blue, 1, 20);
            var second = new BackgroundGrid(Color.Gray, Color.Black, 2, 30);
            Host.Ui(() =>
            {
                view.BackgroundGrid = first;
                first.GridSize = 25;
                Assert.Equal(25, core.BackgroundGrid.GridSize);

                view.BackgroundGrid = second;
                // The engine now holds the second grid's object, so later changes to the first
                // grid do not reach it.
                first.GridSize = 40;
                Assert.Same(second.CoreBackgroundGrid, core.BackgroundGrid);

                // Null hides the engine's grid instead of removing it, while the view reports no
                // grid.
                view.BackgroundGrid = null;
                Assert.False(core.BackgroundGrid.IsVisible);
                Assert.Null(view.BackgroundGrid);
            });
        }

        [Theory]
        [InlineData(0, "viewpoint")]
        [InlineData(1, "viewpoint")]
        [InlineData(2, "viewpoint")]
        [InlineData(3, "viewpoint")]
        [InlineData(4, "center")]
        [InlineData(5, "center")]
        [InlineData(6, "boundingGeometry")]
        [InlineData(7, "boundingGeometry")]
        [InlineData(8, "bookmark")]
        [InlineData(9, "layer")]
        [InlineData(10, "screenPoint")]
        [InlineData(11, "location")]
        public void NullArgumentsThrow(int call, string parameter)
        {
            var view = Host.MapView();
            var second = TimeSpan.Zero;
            // Each row of InlineData picks one of these calls by index and gives the parameter
            // name it must report.
            var calls = new Action[]
            {
                () => view.SetViewpoint(null),
                () => view.SetViewpointAsync(null),
                () => view.SetViewpointAsync(null, second),
                () => view.SetViewpointAsync(null, second, AnimationCurve.EaseInOutCubic),
                () => view.SetViewpointCenterAsync(null),
                () => view.SetViewpointCenterAsync(null, 1000),
                () => view.SetViewpointGeometryAsync(null),
                () => view.SetViewpointGeometryAsync(null, 10),
                () => view.SetBookmarkAsync(null),
                () => view.GetLayerViewState(null),
                () => view.ScreenToLocation(null),
                () => view.LocationToScreen(null),
            };
            // Record.Exception runs the call as an Action, so an async call's returned task is
            // dropped; its null check must throw before the task is returned.
            var error = Host.Ui(() => Record.Exception(calls[call]));
            Assert.Equal(parameter, Assert.IsType<ArgumentNullException>(error).ParamName);
        }
    }
}
