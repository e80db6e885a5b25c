using System;
using Android.Content;
using Android.Views;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Detects a two-finger rotation from touch events and reports, for each move, the angle the line between the
    /// two fingers turned since the last reported move.
    /// </summary>
    internal class RotateGestureDetector
    {
        private readonly IOnRotateGestureListener _listener;
        private bool _inProgress;
        private int _firstPointerId;
        private int _secondPointerId;
        private double _previousAngle;

        /// <summary>Initializes a new instance of the <see cref="RotateGestureDetector"/> class.</summary>
        /// <param name="context">The Android context (not used by the detector).</param>
        /// <param name="listener">The listener that receives the rotation callbacks.</param>
        public RotateGestureDetector(Context context, IOnRotateGestureListener listener)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
        }

        /// <summary>Receives the rotation callbacks of a <see cref="RotateGestureDetector"/>.</summary>
        public interface IOnRotateGestureListener
        {
            /// <summary>Called when a second finger goes down; return false to ignore this gesture.</summary>
            bool OnRotateBegin(RotateGestureDetector detector);

            /// <summary>Called on each move while two fingers are down; return true once the rotation is used up.</summary>
            bool OnRotate(RotateGestureDetector detector);

            /// <summary>Called when one of the two fingers goes up or the gesture is cancelled.</summary>
            void OnRotateEnd(RotateGestureDetector detector);
        }

        /// <summary>
        /// Gets the angle, in degrees within [-180, 180], that the line from the first to the second finger turned
        /// since the last move whose <see cref="IOnRotateGestureListener.OnRotate"/> returned true. Screen y points
        /// down; positive is counter-clockwise as seen on the screen.
        /// </summary>
        public float Rotation { get; private set; }

        /// <summary>Feeds one touch event to the detector.</summary>
        /// <param name="ev">The touch event.</param>
        /// <returns>True while a rotation gesture is in progress.</returns>
        public bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.PointerDown:
                    // While a gesture runs, more fingers don't restart it; if OnRotateBegin
                    // returns false, the next PointerDown tries again with the fingers at indices
                    // 0 and 1.
                    if (!_inProgress && ev.PointerCount >= 2)
                    {
                        _firstPointerId = ev.GetPointerId(0);
                        _secondPointerId = ev.GetPointerId(1);
                        // Baseline for the first Move, so its Rotation is the turn since this
                        // event.
                        _previousAngle = Angle(ev);
                        Rotation = 0;
                        _inProgress = _listener.OnRotateBegin(this);
                    }

                    break;

                case MotionEventActions.Move:
                    if (_inProgress)
                    {
                        double angle = Angle(ev);
                        // NaN means a tracked finger is missing from this event; that move is
                        // skipped and the baseline kept.
                        if (!double.IsNaN(angle))
                        {
                            double delta = _previousAngle - angle;
                            // Wraps the difference into [-180, 180]: previous 170 and now -170
                            // give 340, and 340 minus 360 gives -20.
                            delta -= 360 * Math.Round(delta / 360);
                            Rotation = (float)delta;
                            // The baseline moves only when the listener uses the step, so small
                            // unused turns keep adding up in later Rotation values.
                            if (_listener.OnRotate(this))
                            {
                                _previousAngle = angle;
                            }
                        }
                    }

                    break;

                case MotionEventActions.PointerUp:
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // Up and Cancel end the gesture whichever finger they name, by posing as the
                    // first finger; PointerUp ends it only when a tracked finger lifts.
                    int liftedId = ev.ActionMasked == MotionEventActions.PointerUp ? ev.GetPointerId(ev.ActionIndex) : _firstPointerId;
                    if (_inProgress && (liftedId == _firstPointerId || liftedId == _secondPointerId))
                    {
                        _inProgress = false;
                        Rotation = 0;
                        _listener.OnRotateEnd(this);
                    }

                    break;
            }

            return _inProgress;
        }

        // Angle in degrees of the line from the first to the second tracked finger, in screen coordinates.
        private double Angle(MotionEvent ev)
        {
            int first = -1;
            int second = -1;
            for (int i = 0; i < ev.PointerCount; i++)
            {
                int id = ev.GetPointerId(i);
                first = id == _firstPointerId ? i : first;
                second = id == _secondPointerId ? i : second;
            }

            if (first < 0 || second < 0)
            {
                return double.NaN;
            }

            // Atan2 gives [-180, 180] degrees; with y pointing down, a larger angle is a clockwise
            // turn on screen.
            return Math.Atan2(ev.GetY(second) - ev.GetY(first), ev.GetX(second) - ev.GetX(first)) * 180 / Math.PI;
        }
    }
}
