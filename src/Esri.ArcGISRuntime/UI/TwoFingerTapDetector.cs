using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Detects a two-finger tap: exactly two fingers down and both up again within <see cref="TapTimeout"/> of the
    /// first touch, no finger moving farther than the slop (20 device-independent units) from where it went down.
    /// </summary>
    internal class TwoFingerTapDetector
    {
        /// <summary>The longest time, in milliseconds, from the first finger down to the last finger up.</summary>
        public const int TapTimeout = 300;

        private const double SlopDips = 20;

        private readonly ITwoFingerTapListener _listener;
        private readonly double _slop;
        private readonly Dictionary<int, PointF> _downPositions = new Dictionary<int, PointF>();
        private bool _isCandidate;
        private long _downTime;

        /// <summary>Initializes a new instance of the <see cref="TwoFingerTapDetector"/> class.</summary>
        /// <param name="context">The Android context (not used by the detector).</param>
        /// <param name="listener">The listener that receives the two-finger taps.</param>
        public TwoFingerTapDetector(Context context, ITwoFingerTapListener listener)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
            _slop = SlopDips * GeoView.GetScaleFactor();
        }

        /// <summary>Receives the two-finger taps of a <see cref="TwoFingerTapDetector"/>.</summary>
        public interface ITwoFingerTapListener
        {
            /// <summary>Called when a two-finger tap completes; <paramref name="point"/> is the midpoint where the fingers went down.</summary>
            bool OnTwoFingerTapped(PointF point);
        }

        /// <summary>
        /// Feeds one touch event to the detector. Move events may be skipped: every finger is checked against its
        /// down position again when it goes up.
        /// </summary>
        /// <param name="ev">The touch event.</param>
        /// <returns>The listener's answer on the event that completes a two-finger tap; otherwise false.</returns>
        public bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    _downPositions.Clear();
                    _downTime = ev.EventTime;
                    _isCandidate = true;
                    Track(ev, ev.ActionIndex);
                    break;

                case MotionEventActions.PointerDown:
                    _isCandidate &= ev.PointerCount == 2;
                    Track(ev, ev.ActionIndex);
                    break;

                case MotionEventActions.Move:
                    for (int i = 0; i < ev.PointerCount; i++)
                    {
                        CheckMoved(ev, i);
                    }

                    break;

                case MotionEventActions.PointerUp:
                    CheckMoved(ev, ev.ActionIndex);
                    break;

                case MotionEventActions.Up:
                    CheckMoved(ev, ev.ActionIndex);
                    bool isTap = _isCandidate && _downPositions.Count == 2 && ev.EventTime - _downTime <= TapTimeout;
                    _isCandidate = false;
                    if (isTap)
                    {
                        var points = new List<PointF>(_downPositions.Values);
                        return _listener.OnTwoFingerTapped(new PointF((points[0].X + points[1].X) / 2, (points[0].Y + points[1].Y) / 2));
                    }

                    break;

                case MotionEventActions.Cancel:
                    _isCandidate = false;
                    break;
            }

            return false;
        }

        private void Track(MotionEvent ev, int index)
        {
            _downPositions[ev.GetPointerId(index)] = new PointF(ev.GetX(index), ev.GetY(index));
            _isCandidate &= ev.EventTime - _downTime <= TapTimeout;
        }

        private void CheckMoved(MotionEvent ev, int index)
        {
            if (_downPositions.TryGetValue(ev.GetPointerId(index), out var down))
            {
                double dx = ev.GetX(index) - down.X;
                double dy = ev.GetY(index) - down.Y;
                _isCandidate &= dx * dx + dy * dy <= _slop * _slop;
            }
        }
    }
}
