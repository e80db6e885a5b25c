// Stand-in for the Android host API (Mono.Android): detects pinch (scale) gestures of two or more pointers.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Detects scaling. The focus is the pointers' average (without one going up), the span their spread about it (for
    /// two pointers their distance). A scale begins when 2+ pointers are down and the span has changed by more than
    /// 16 px * density since they went down (at once when the pointer set changes during a scale); ScaleFactor is the
    /// span over the span at the last handled OnScale.
    /// </summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        private readonly IOnScaleGestureListener _listener;
        private readonly float _spanSlop = 16 * DisplayMetrics.HostDensity;
        private float _initialSpan, _previousSpan, _currentSpan;

        /// <summary>Creates the detector.</summary>
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
        }

        /// <summary>Gets the x of the focus (the pointers' average).</summary>
        public float FocusX { get; private set; }

        /// <summary>Gets the y of the focus (the pointers' average).</summary>
        public float FocusY { get; private set; }

        /// <summary>Gets whether a scale is in progress.</summary>
        public bool IsInProgress { get; private set; }

        /// <summary>Gets the current span over the span at the previous scale step (1 when not scaling).</summary>
        public float ScaleFactor => IsInProgress && _previousSpan > 0 ? _currentSpan / _previousSpan : 1f;

        /// <summary>Feeds an event to the detector; always true.</summary>
        public bool OnTouchEvent(MotionEvent ev)
        {
            MotionEventActions action = ev.ActionMasked;
            bool complete = action == MotionEventActions.Up || action == MotionEventActions.Cancel;
            bool configChanged = complete || action == MotionEventActions.Down || action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp;
            int skip = action == MotionEventActions.PointerUp ? ev.ActionIndex : -1;
            int count = ev.PointerCount - (skip < 0 ? 0 : 1);
            float x = 0, y = 0, devX = 0, devY = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = 0; i < ev.PointerCount; i++)
                {
                    if (i != skip && pass == 0)
                    {
                        (x, y) = (x + ev.GetX(i) / count, y + ev.GetY(i) / count);
                    }
                    else if (i != skip)
                    {
                        (devX, devY) = (devX + Math.Abs(ev.GetX(i) - x), devY + Math.Abs(ev.GetY(i) - y));
                    }
                }
            }
            float span = 2 * (float)Math.Sqrt(devX * devX + devY * devY) / count;
            (FocusX, FocusY) = (x, y);
            bool wasInProgress = configChanged && IsInProgress;
            if (configChanged)
            {
                if (IsInProgress)
                {
                    IsInProgress = false;
                    _listener.OnScaleEnd(this);
                }
                _initialSpan = _previousSpan = _currentSpan = span;
                if (complete)
                {
                    return true;
                }
            }
            if (!IsInProgress && count >= 2 && span > 0 && (wasInProgress || Math.Abs(span - _initialSpan) > _spanSlop))
            {
                _previousSpan = _currentSpan = span;
                IsInProgress = _listener.OnScaleBegin(this);
            }
            if (action == MotionEventActions.Move)
            {
                _currentSpan = span;
                if (IsInProgress && _listener.OnScale(this))
                {
                    _previousSpan = _currentSpan;
                }
            }
            return true;
        }

        /// <summary>Listener of scale gestures.</summary>
        public interface IOnScaleGestureListener : IJavaObject
        {
            /// <summary>A scale step; true measures the next factor from here.</summary>
            bool OnScale(ScaleGestureDetector detector);

            /// <summary>A scale begins; false ignores it.</summary>
            bool OnScaleBegin(ScaleGestureDetector detector);

            /// <summary>The scale ended.</summary>
            void OnScaleEnd(ScaleGestureDetector detector);
        }
    }
}
