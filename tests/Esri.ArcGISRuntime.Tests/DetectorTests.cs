/*
 * Drives the rotate and two-finger-tap gesture detectors with hand-built touch events, and checks
 * the flick speed computed from queued moves. This class is the listener for both detectors: each
 * callback appends an entry to _log and returns a flag the test sets. That lets a test refuse a
 * rotation's begin, or decline to use up a rotation step, and then see how the detector reacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Esri.ArcGISRuntime.UI;
using Xunit;
using static Android.Views.MotionEventActions;
using Rotate = Esri.ArcGISRuntime.UI.RotateGestureDetector.IOnRotateGestureListener;

namespace Esri.ArcGISRuntime.Tests
{
    public class DetectorTests : Rotate, TwoFingerTapDetector.ITwoFingerTapListener
    {
        private readonly List<string> _log = new List<string>();
        /// <summary>
        /// Returned from OnRotateBegin; while false the gesture is refused and its moves are not
        /// reported.
        /// </summary>
        private bool _begin;
        /// <summary>
        /// Returned from OnRotate; while false each rotation is measured from the same start, and
        /// once true the next one is measured from this move.
        /// </summary>
        private bool _useUp;

        // A refused begin ignores the moves; then the second pointer turns 90 deg counter-clockwise (not used up), to
        // 174.3 deg from the start (used up), and on across 180 deg.
        [Fact]
        public void RotateDetectorReportsTheTurnBetweenTwoPointersSinceTheLastUsedMove()
        {
            var d = new RotateGestureDetector(null, this);
            d.OnTouchEvent(E(Down, 0, 0));
            d.OnTouchEvent(E(PointerDown, 0, 0, 100, 0));
            d.OnTouchEvent(E(Move, 0, 0, 0, -100));
            d.OnTouchEvent(E(PointerUp, 0, 0, 0, -100));
            _begin = true;
            // Only this begin is accepted; the first session's lift logged no end because its
            // begin was refused.
            d.OnTouchEvent(E(PointerDown, 0, 0, 100, 0));
            d.OnTouchEvent(E(Move, 0, 0, 0, -100));
            _useUp = true;
            // From (100, 0) to (-100, -10), with y pointing down, the second pointer turns 174.3
            // deg counter-clockwise from the start, because the 90 deg step was not used up.
            d.OnTouchEvent(E(Move, 0, 0, -100, -10));
            // Measured from the used-up (-100, -10) to (-100, 10): the turn across 180 deg comes
            // out as 11.4 deg, not about -348.6.
            d.OnTouchEvent(E(Move, 0, 0, -100, 10));
            // Lifting a pointer ends the gesture with no turn since the last used move, so the log
            // reads end 0.0.
            d.OnTouchEvent(E(PointerUp, 0, 0, -100, 10));
            d.OnTouchEvent(E(Move, 0, 0));
            Assert.Equal(new[] { "begin", "begin", "90.0", "174.3", "11.4", "end 0.0" }, _log);
        }

        // Finger number moved goes atMove px off in a move event (and back), or atUp px off seen only when it is lifted.
        [Theory]
        [InlineData(2, 100, 0, 0, 0, true)]
        [InlineData(2, 350, 0, 0, 0, false)]
        [InlineData(2, 100, 1, 25, 0, false)]
        [InlineData(2, 100, 1, 0, 25, false)]
        [InlineData(2, 100, 0, 0, 25, false)]
        [InlineData(3, 100, 0, 0, 0, false)]
        [InlineData(1, 100, 0, 0, 0, false)]
        public void TwoFingerTapIsTwoPointersDownAndUpWithinTheTimeoutAndSlop(int fingers, int upTime, int moved, float atMove, float atUp, bool tap)
        {
            var d = new TwoFingerTapDetector(null, this);
            // n pointers at x = 100, 200, 300, ... and y = 100, with pointer number moved shifted
            // dx in x; two unshifted pointers have their midpoint at (150, 100), the tap point
            // expected.
            float[] Xy(int n, float dx) => Enumerable.Range(0, n).SelectMany(i => new[] { 100 + 100 * i + (i == moved ? dx : 0), 100f }).ToArray();
            bool result = d.OnTouchEvent(E(Down, Xy(1, 0)));
            for (int n = 2; n <= fingers; n++)
            {
                d.OnTouchEvent(E(PointerDown, Xy(n, 0)));
            }

            d.OnTouchEvent(E(Move, Xy(fingers, atMove)));
            for (int n = fingers; n >= 2; n--)
            {
                // Lifts come 10 ms before the final up, so the whole gesture takes upTime ms from
                // the down at time 0.
                d.OnTouchEvent(E(PointerUp, Xy(n, atUp), upTime - 10));
            }

            result |= d.OnTouchEvent(E(Up, Xy(1, atUp), upTime));
            Assert.Equal(tap, result);
            Assert.Equal(tap ? new[] { "tap 150,100" } : new string[0], _log);
        }

        // Moves of (10, -5) px at the given times; the speed counts the moves after the first one within 200 ms of now.
        [Theory]
        [InlineData(new[] { 0, 20, 40, 60 }, 80, 30f / 80)]
        [InlineData(new[] { 0, 300, 320, 340 }, 360, 20f / 60)]
        [InlineData(new[] { 0, 300 }, 350, 10f / 50)]
        [InlineData(new[] { 0 }, 500, float.NaN)]
        public void FlickSpeedComesFromTheRecentMovesOnly(int[] times, int now, float speed)
        {
            var f = new FlickCalculationHandler();
            foreach (int t in times)
            {
                f.Enqueue(t, 10, -5);
            }

            // For times 0, 300, 320, 340 and now 360, the first move within 200 ms is at 300; the
            // two after it add 20 px over 360 - 300 = 60 ms.
            var v = f.GetFlickSpeed(now, 200);
            Assert.Equal((speed, -speed / 2), (v.X, v.Y));
        }

        bool Rotate.OnRotateBegin(RotateGestureDetector d) => Log("begin", _begin);

        bool Rotate.OnRotate(RotateGestureDetector d) => Log(FormattableString.Invariant($"{d.Rotation:F1}"), _useUp);

        void Rotate.OnRotateEnd(RotateGestureDetector d) => Log(FormattableString.Invariant($"end {d.Rotation:F1}"), true);

        bool TwoFingerTapDetector.ITwoFingerTapListener.OnTwoFingerTapped(PointF point) => Log($"tap {point.X},{point.Y}", true);

        private bool Log(string entry, bool result)
        {
            _log.Add(entry);
            return result;
        }

        private static MotionEvent E(MotionEventActions action, params float[] xy) => E(action, xy, 0);

        /// <summary>
        /// Coordinates come as x, y pairs, and the pointer index given with the action is the last
        /// pointer.
        /// </summary>
        private static MotionEvent E(MotionEventActions action, float[] xy, long time) =>
            MotionEvent.Obtain(0, time, action, xy.Length / 2 - 1, xy.Where((v, i) => i % 2 == 0).ToArray(), xy.Where((v, i) => i % 2 == 1).ToArray());
    }
}
