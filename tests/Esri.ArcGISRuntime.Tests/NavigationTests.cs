/*
 * Drives a map view and a scene view through synthetic Android touch streams, then checks the
 * events raised, the scale, the rotation, the camera, and which map point ends up under which
 * pixel. Each test builds a fresh view through Host, sets interaction options on the UI thread,
 * and feeds gestures from the private helpers. Gesture picks a named gesture, Fling makes a timed
 * one-finger drag, Fingers computes two-finger frames, and TwoFingers turns those frames into
 * Down, PointerDown, Move, PointerUp and Up. Map positions are checked as pixels from the initial
 * centre by dividing by Upp, so every expected coordinate reads as a screen offset at scale 1.5e8.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;
using static Android.Views.MotionEventActions;

namespace Esri.ArcGISRuntime.Tests
{
    // A new map view (400x300) shows (0,0) at its centre (200,150) at scale 1.5e8: Upp metres a pixel, map y up.
    // A new scene view looks straight down on (0,0) from 1.5e7 m.
    public class NavigationTests
    {
        /// <summary>
        /// Works out to 39687.5 metres a pixel, so an expected (-100, 100) in AssertAt stands for
        /// (-3968750, 3968750) in map units.
        /// </summary>
        private const double Upp = 1.5e8 * 0.0254 / 96;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TapRaisesGeoViewTappedWithScreenPointAndMapLocation(bool handled)
        {
            var view = Host.MapView();
            GeoViewInputEventArgs tap = null;
            int inner = 0;
            // Setting Handled in this first handler decides whether the IGeoView subscriber still
            // sees the tap: the last assertion expects it only when handled is false.
            view.GeoViewTapped += (s, e) => { tap = e; e.Handled = handled; };
            ((IGeoView)view).GeoViewTapped += (s, e) => inner++;
            Host.Tap(view, 100, 50);
            Host.WaitUntil(() => tap != null);
            Assert.Equal((100f, 50f), (tap.Position.X, tap.Position.Y));
            // (100, 50) is 100 px left of and 100 px above the centre (200, 150), and map y grows
            // upward, so the location is (-100, 100) in pixels.
            AssertAt(-100, 100, tap.Location);
            Assert.Equal(handled ? 0 : 1, inner);
        }

        // Both about (150,100) by ZoomFactor 4: a double tap zooms in after GeoViewDoubleTapped unless it is handled,
        // a two-finger tap zooms out.
        [Theory]
        [InlineData("doubletap", false, 0.25)]
        [InlineData("doubletap", true, 1)]
        [InlineData("twofingertap", false, 4)]
        public void TapsZoomAboutThePointByZoomFactor(string gesture, bool handled, double factor)
        {
            var view = Host.MapView();
            Host.Ui(() => view.InteractionOptions = new MapViewInteractionOptions { ZoomFactor = 4 });
            double scaleSeen = 0;
            // Records the scale at the moment the event fires: 1.5e8 shows the event came before
            // the zoom, and a two-finger tap never raises it, leaving 0.
            view.GeoViewDoubleTapped += (s, e) => { scaleSeen = view.MapScale; e.Handled = handled; };
            Gesture(view, gesture);
            Assert.Equal(gesture == "doubletap" ? 1.5e8 : 0, scaleSeen);
            // Expected ratios are 0.25 for a double tap (1.5e8 / 4), 1 when the handler sets
            // Handled, and 4 for a two-finger tap.
            Assert.Equal(factor, Host.Ui(() => view.MapScale) / 1.5e8, 9);
            // The tapped pixel keeps its map point: (150, 100) is (-50, 50) px from the centre
            // before the zoom and stays there after it.
            AssertAt(-50, 50, At(view, 150, 100));
        }

        [Fact]
        public void DragPansAndRaisesThePointerEvents()
        {
            var view = Host.MapView();
            int moving = 0, released = 0;
            ((IMapView)view).MapViewPointerMoving += (s, e) => moving++;
            ((IMapView)view).MapViewPointerReleased += (s, e) => released++;
            // Two moves of 20 px right and 10 px up carry the point first under (200, 150), which
            // is (0,0), to (240, 130); the lift comes 260 ms after the last move.
            Host.Touch(view, Down, 1000, 200, 150);
            Host.Touch(view, Move, 1020, 220, 140);
            Host.Touch(view, Move, 1040, 240, 130);
            Host.Touch(view, Up, 1300, 240, 130);
            AssertAt(0, 0, At(view, 240, 130));
            // Each Move raises one MapViewPointerMoving and the single Up raises one
            // MapViewPointerReleased.
            Assert.Equal((2, 1), (moving, released));
        }

        // The span goes 100, 150 (past the 16 px slop: the scale starts here), 200 about the focus (100,100).
        [Fact]
        public void PinchZoomsAboutTheFocus()
        {
            var view = Host.MapView();
            Gesture(view, "pinch");
            // The scale follows the span when zooming starts over the final span: 1.5e8 * 150 /
            // 200 = 1.125e8.
            Assert.Equal(150.0 / 200, Host.Ui(() => view.MapScale) / 1.5e8, 6);
            // The focus pixel keeps its map point: (100, 100) is (-100, 50) px from the centre.
            AssertAt(-100, 50, At(view, 100, 100));
        }

        // The fingers turn counter-clockwise by step degrees a move (spreading by grow px); the map turns with them from
        // the move past 5 degrees, unless the pinch passed a 1.1 zoom first.
        [Theory]
        [InlineData(5, 3, 0, true, 7.5, 348)]
        [InlineData(3, 3, 0, true, 7.5, 0)]
        [InlineData(5, -3, 0, true, 15, 0)]
        [InlineData(3, 3, 0, false, 7.5, 354)]
        [InlineData(5, 3, 0, true, 15, 0)]
        [InlineData(3, 1.5, 0, false, 7.5, 0)]
        [InlineData(3, 3, 30, false, 7.5, 0)]
        public void TwistRotatesPastTheThresholdAndSnapsToNorthOnRelease(int moves, double step, float grow, bool reset, double snap, double expected)
        {
            var view = Host.MapView();
            Host.Ui(() => view.InteractionOptions = new MapViewInteractionOptions { ResetRotation = reset, SnapToNorthThreshold = snap });
            TwoFingers(view, Fingers(moves, step, grow, 0, 200));
            // The turn is counted from the frame before the one that passes 5 degrees. Five
            // 3-degree steps give 15 - 3 = 12, read as 348 and kept because 12 exceeds snap 7.5.
            // Three steps give 6, which snaps to 0 with ResetRotation and reads 354 without it.
            // Twelve degrees either way under snap 15 also snap to 0. Steps of 1.5 degrees (4.5 in
            // all) never start a turn, and growing 30 px is a 230 / 200 = 1.15 zoom at the first
            // move, which keeps the map from turning.
            Assert.Equal(expected, Host.Ui(() => view.MapRotation), 3);
            Assert.False(Host.Ui(() => view.IsNavigating));
        }

        // Five moves of step px 20 ms apart, released 10 ms later: speed = 4 steps / 90 ms, flicked if above 0.45 px/ms.
        [Theory]
        [InlineData(20, true, 100 + 80f / 90 * 220)]
        [InlineData(20, false, 100)]
        [InlineData(9, true, 45)]
        public void FastReleaseFlicksWhenEnabled(int step, bool flick, double pan)
        {
            var view = Host.MapView();
            Host.Ui(() => view.InteractionOptions = new MapViewInteractionOptions { IsFlickEnabled = flick });
            Fling(view, step);
            // Step 20 moves 80 px over 90 ms, about 0.89 px/ms, so with flicks on the map coasts
            // 80 / 90 * 220 ≈ 195.6 px past the finger's 100 px. Step 9 gives 0.4 px/ms, which is
            // no flick, leaving just the finger's 45 px. The point first under (100, 150) should
            // end pan px to the right of it.
            AssertAt(-100, 0, At(view, (float)(100 + pan), 150));
        }

        [Fact]
        public void LongPressRaisesGeoViewHoldingThenTheFingerPans()
        {
            var view = Host.MapView();
            GeoViewInputEventArgs hold = null;
            view.GeoViewHolding += (s, e) => hold = e;
            Host.Touch(view, Down, 1000, 100, 100);
            // Same spot 600 ms after the down, late enough for GeoViewHolding to have fired with
            // that point.
            Host.Touch(view, Move, 1600, 100, 100);
            Assert.Equal((100f, 100f), (hold.Position.X, hold.Position.Y));
            // (100, 100) is 100 px left of and 50 px above the centre.
            AssertAt(-100, 50, hold.Location);
            Host.Touch(view, Move, 1700, 150, 120);
            Host.Touch(view, Up, 1750, 150, 120);
            // The held point stays under the finger as it moves to (150, 120), so the hold does
            // not stop panning.
            AssertAt(-100, 50, At(view, 150, 120));
        }

        [Theory]
        [InlineData("IsEnabled", "drag")]
        [InlineData("IsEnabled", "doubletap")]
        [InlineData("IsPanEnabled", "drag")]
        [InlineData("Sketch", "drag")]
        [InlineData("IsZoomEnabled", "pinch")]
        [InlineData("IsZoomEnabled", "doubletap")]
        [InlineData("IsZoomEnabled", "twofingertap")]
        [InlineData("IsRotateEnabled", "twist")]
        [InlineData("Navigation", "twist")]
        [InlineData("CompassNavigation", "twist")]
        public void OptionsStopTheirNavigation(string option, string gesture)
        {
            var view = Host.MapView();
            // Only option names that are LocationDisplayAutoPanMode members parse; for the rest
            // TryParse fails and mode takes the enum's default value.
            Enum.TryParse(option, out LocationDisplayAutoPanMode mode);
            Host.Ui(() =>
            {
                // Each Is*Enabled flag is false only in the row that names it, so at most one flag
                // differs from true per row.
                view.InteractionOptions = new MapViewInteractionOptions
                {
                    IsEnabled = option != "IsEnabled", IsPanEnabled = option != "IsPanEnabled", IsZoomEnabled = option != "IsZoomEnabled", IsRotateEnabled = option != "IsRotateEnabled",
                };
                view.SketchEditor.DisableNavigationOnPointerMove = option == "Sketch";
                view.LocationDisplay.IsEnabled = true;
                // The Navigation and CompassNavigation rows expect their auto-pan mode, with the
                // location display on, to stop the twist.
                view.LocationDisplay.AutoPanMode = mode;
            });
            Gesture(view, gesture);
            Assert.Equal((1.5e8, 0.0), Host.Ui(() => (view.MapScale, view.MapRotation)));
            if (gesture != "twist")
            {
                AssertAt(0, 0, At(view, 200, 150));
            }
        }

        [Theory]
        [InlineData("doubletap", 0.5)]
        [InlineData("twofingertap", 2)]
        public void SceneTapsZoomAboutThePoint(string gesture, double distance)
        {
            var view = Host.SceneView();
            // The ground point under (150, 100), formatted to 6 decimals so that the before and
            // after values compare as strings at that precision.
            Func<string> ground = () => Host.Ui(() => view.ScreenToBaseSurface(new PointF(150, 100))) is var p ? $"{p.X:F6} {p.Y:F6}" : null;
            var before = ground();
            Gesture(view, gesture);
            // The camera height is scaled by distance: halved to 7.5e6 for a double tap and
            // doubled to 3e7 for a two-finger tap.
            Assert.Equal(1.5e7 * distance, Host.Ui(() => view.Camera.Location.Z), 3);
            // The ground under the tapped pixel is unchanged, so the zoom is about that point.
            Assert.Equal(before, ground());
        }

        // Six moves of two fingers 100 px apart: both up 10 px (pitch 90 deg / 480 px from the 3rd move, past 25 px), or
        // the second turning 2.5 deg about the first (past 6 deg at the 3rd move), or moving 25 px away (past a 6% zoom).
        [Theory]
        [InlineData("pitch")]
        [InlineData("twist")]
        [InlineData("pinch")]
        public void SceneTellsTwoFingerPitchFromPinchAndRotate(string gesture)
        {
            var view = Host.SceneView();
            // The first finger starts at (100, 150) and the second 100 px to its right; each row
            // sets just one of step, grow and dy to non-zero.
            TwoFingers(view, Fingers(6, gesture == "twist" ? 2.5 : 0, gesture == "pinch" ? 25 : 0, gesture == "pitch" ? -10 : 0, 100));
            var camera = Host.Ui(() => view.Camera);
            // Pitch counts the 4 moves from the 3rd to the 6th: 40 px * 90 / 480 = 7.5 degrees;
            // the other rows leave it at 0.
            Assert.Equal(gesture == "pitch" ? 4 * 10 * 90 / 480.0 : 0, camera.Pitch, 6);
            // Six turns of 2.5 degrees total 15, and the heading may land from 15 to 17.5; the
            // other rows must keep it within 1e-9 of 0.
            Assert.InRange(camera.Heading, gesture == "twist" ? 15 - 1e-3 : 0, gesture == "twist" ? 17.5 + 1e-3 : 1e-9);
            // A pinch brings the camera below 1e7, while pitch and twist leave it within 1e6 of
            // 1.5e7.
            Assert.True(gesture == "pinch" ? camera.Location.Z < 1e7 : Math.Abs(camera.Location.Z - 1.5e7) < 1e6);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SceneDragPansWithTheFingerAndAFastReleaseFlicksWhenEnabledTillItDiesOutOrATouchDown(bool flick)
        {
            var view = Host.SceneView();
            Host.Ui(() => view.InteractionOptions = new SceneViewInteractionOptions { IsFlickEnabled = flick });
            var ground = Host.Ui(() => view.ScreenToBaseSurface(new PointF(100, 150)));
            // Tracks this ground point's screen x, rounded to 3 decimals, to see how far the map
            // has moved.
            Func<double> x = () => Host.Ui(() => Math.Round(view.LocationToScreen(ground).X, 3));
            Fling(view, 20); // lifted with the ground under (200, 150)
            double last = double.NaN;
            // Samples every 100 ms until two reads match, which is when any flick has stopped
            // moving the map.
            for (double now = x(); now != last; now = x())
            {
                last = now;
                Host.Settle(100);
            }
            // Without a flick the point stays where the finger left it, at x 200; with one it
            // coasts past 300.
            Assert.True(flick ? last > 300 : last == 200, $"ended at {last}");

            // After a second fling, a touch down must stop the map, so its screen x is the same
            // before and after 100 ms.
            Fling(view, 20, 3000);
            Host.Touch(view, Down, 4000, 100, 150);
            double stopped = x();
            Host.Settle(100);
            Assert.Equal(stopped, x());
        }

        private static MapPoint At(MapView view, float x, float y) => Host.Ui(() => view.ScreenToLocation(new PointF(x, y)));

        // Asserts that p is (x, y) pixels (y up) from (0,0) at the initial scale.
        private static void AssertAt(double x, double y, MapPoint p)
        {
            // Dividing by Upp turns map units into pixels at the initial scale, compared to 3
            // decimals.
            Assert.Equal(x, p.X / Upp, 3);
            Assert.Equal(y, p.Y / Upp, 3);
        }

        private static void Gesture(View view, string name)
        {
            if (name == "drag")
            {
                Host.Drag(view, 200, 150, 40, -20);
            }
            else if (name == "doubletap")
            {
                // Two taps at the same point 200 ms apart make the double tap.
                Host.Tap(view, 150, 100, 1000);
                Host.Tap(view, 150, 100, 1200);
            }
            else if (name == "twofingertap")
            {
                // A single frame puts both fingers down and lifts them with no move between; the
                // fingers' midpoint is (150, 100).
                TwoFingers(view, new[] { 100f, 100, 200, 100 });
            }
            else
            {
                // The twist turns a 200 px spread by 3 degrees on each of five moves; the pinch
                // keeps its centre at (100, 100) and spreads the fingers from 100 to 150 to 200
                // px.
                TwoFingers(view, name == "twist" ? Fingers(5, 3, 0, 0, 200) : new[] { new[] { 50f, 100, 150, 100 }, new[] { 25f, 100, 175, 100 }, new[] { 0f, 100, 200, 100 } });
            }
        }

        private static void Fling(View view, int step, long time = 1000)
        {
            Host.Touch(view, Down, time, 100, 150);
            for (int i = 1; i <= 5; i++)
            {
                // Moves land 20 ms apart at 100 + step * i, so the last one is 5 * step px from
                // the down, and the Up follows 10 ms later at time + 110.
                Host.Touch(view, Move, time + 20 * i, 100 + step * i, 150);
            }

            Host.Touch(view, Up, time + 110, 100 + step * 5, 150);
        }

        // Frames i: a first finger at (100, 150 + dy i), a second r + grow i px off it, turned counter-clockwise by step i degrees.
        private static float[][] Fingers(int moves, double step, float grow, float dy, float r) => Enumerable.Range(0, moves + 1)
            .Select(i => (a: i * step * Math.PI / 180, d: r + grow * i, y: 150 + dy * i))
            .Select(f => new[] { 100, f.y, 100 + f.d * (float)Math.Cos(f.a), f.y - f.d * (float)Math.Sin(f.a) }).ToArray();

        // Puts two fingers down at the first frame (x1, y1, x2, y2), moves them through the others 100 ms apart, lifts them.
        private static void TwoFingers(View view, params float[][] frames)
        {
            // Needs at least one frame; the last frame is reused for both lifts.
            var last = frames[frames.Length - 1];
            Host.Touch(view, Down, 1000, frames[0][0], frames[0][1]);
            // The PointerDown carries both fingers of the first frame, 10 ms after the first
            // finger's Down.
            Host.Touch(view, PointerDown, 1010, frames[0]);
            for (int i = 1; i < frames.Length; i++)
            {
                Host.Touch(view, Move, 1000 + 100 * i, frames[i]);
            }

            // With n frames the lifts come at 1000 + 100n and 10 ms later, for example 1100 and
            // 1110 for the single frame of a two-finger tap.
            Host.Touch(view, PointerUp, 1000 + 100 * frames.Length, last);
            Host.Touch(view, Up, 1010 + 100 * frames.Length, last[0], last[1]);
        }
    }
}
