// Stand-in for the Android host API (Mono.Android): detects taps, double taps, long presses, scrolls and flings.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Detects gestures from motion events. Time-outs are checked on the time of the next event and by delayed posts
    /// to the looper of the creating thread (else the main looper): show press after 100 ms and long press after
    /// 500 ms held within the touch slop (8 px * density); single tap confirmed 300 ms after a tap's up unless a second
    /// down follows within 300 ms and 100 px * density (a double tap). Scroll distances are previous minus current
    /// focus (the pointers' average). A fling is reported on up when the velocity over the last 100 ms exceeds
    /// 50 px * density per second.
    /// </summary>
    public class GestureDetector : Java.Lang.Object
    {
        private const int TapTimeout = 100;
        private const int LongPressTimeout = 500;
        private const int DoubleTapTimeout = 300;

        private readonly object _lock = new object();
        private readonly IOnGestureListener _listener;
        private readonly IOnDoubleTapListener _doubleTap;
        private readonly Handler _handler;
        private readonly float _touchSlop = 8 * DisplayMetrics.HostDensity;
        private readonly float _doubleTapSlop = 100 * DisplayMetrics.HostDensity;
        private readonly float _minFling = 50 * DisplayMetrics.HostDensity;
        private readonly float _maxFling = 8000 * DisplayMetrics.HostDensity;
        private readonly List<(long Time, float X, float Y)> _samples = new List<(long, float, float)>();
        private MotionEvent _down;
        private MotionEvent _pendingTap;
        private long _pendingTapUpTime;
        private int _gesture;
        private int _tapToken;
        private bool _stillDown, _inTapRegion, _showPressed, _inLongPress, _isDoubleTapping;
        private float _downX, _downY, _lastX, _lastY;

        /// <summary>Creates the detector; a listener that is also an <see cref="IOnDoubleTapListener"/> gets double-tap calls.</summary>
        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
            _doubleTap = listener as IOnDoubleTapListener;
            _handler = new Handler(Looper.MyLooper() ?? Looper.MainLooper);
        }

        /// <summary>Feeds an event to the detector; true if a callback consumed it.</summary>
        public bool OnTouchEvent(MotionEvent ev)
        {
            var calls = new List<Func<bool>>();
            lock (_lock)
            {
                Process(ev, calls);
            }
            return Run(calls);
        }

        private static bool Run(List<Func<bool>> calls)
        {
            bool handled = false;
            calls.ForEach(call => handled |= call());
            return handled;
        }

        private void Process(MotionEvent ev, List<Func<bool>> calls)
        {
            MotionEventActions action = ev.ActionMasked;
            int skip = action == MotionEventActions.PointerUp ? ev.ActionIndex : -1;
            float x = 0, y = 0;
            for (int i = 0; i < ev.PointerCount; i++)
            {
                x += i == skip ? 0 : ev.GetX(i) / (ev.PointerCount - (skip < 0 ? 0 : 1));
                y += i == skip ? 0 : ev.GetY(i) / (ev.PointerCount - (skip < 0 ? 0 : 1));
            }
            MotionEvent start = _down;
            float dx = _lastX - x, dy = _lastY - y;
            if (action == MotionEventActions.Down)
            {
                MotionEvent first = _pendingTap;
                bool isDoubleTap = first != null && ev.EventTime - _pendingTapUpTime <= DoubleTapTimeout &&
                    Math.Pow(ev.GetX() - first.GetX(), 2) + Math.Pow(ev.GetY() - first.GetY(), 2) <= _doubleTapSlop * _doubleTapSlop;
                if (first != null && !isDoubleTap)
                {
                    calls.Add(() => _doubleTap.OnSingleTapConfirmed(first));
                }
                _pendingTap = null;
                _tapToken++;
                _down = MotionEvent.Obtain(ev);
                _gesture++;
                (_stillDown, _inTapRegion, _showPressed, _inLongPress, _isDoubleTapping) = (true, true, false, false, isDoubleTap);
                (_downX, _downY, _lastX, _lastY) = (x, y, x, y);
                _samples.Clear();
                _samples.Add((ev.EventTime, x, y));
                if (isDoubleTap)
                {
                    calls.Add(() => _doubleTap.OnDoubleTap(start));
                    calls.Add(() => _doubleTap.OnDoubleTapEvent(ev));
                }
                MotionEvent down = _down;
                calls.Add(() => _listener.OnDown(down));
                int gesture = _gesture;
                _handler.PostDelayed(() => OnTimer(gesture, TapTimeout), TapTimeout);
                _handler.PostDelayed(() => OnTimer(gesture, LongPressTimeout), LongPressTimeout);
            }
            else if (action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp)
            {
                if (action == MotionEventActions.PointerDown)
                {
                    (_inTapRegion, _isDoubleTapping, _inLongPress, _pendingTap) = (false, false, false, null);
                }
                (_lastX, _lastY) = (x, y);
                _samples.Clear();
            }
            else if (action == MotionEventActions.Cancel)
            {
                (_stillDown, _inTapRegion, _isDoubleTapping, _inLongPress, _pendingTap) = (false, false, false, false, null);
                _gesture++;
            }
            else if (_stillDown && (action == MotionEventActions.Move || action == MotionEventActions.Up))
            {
                CheckTimeouts(ev.EventTime, calls);
                _samples.Add((ev.EventTime, x, y));
                bool moved = Math.Pow(x - _downX, 2) + Math.Pow(y - _downY, 2) > _touchSlop * _touchSlop;
                if (_isDoubleTapping)
                {
                    calls.Add(() => _doubleTap.OnDoubleTapEvent(ev));
                }
                else if (action == MotionEventActions.Move && !_inLongPress && ((_inTapRegion && moved) || (!_inTapRegion && (Math.Abs(dx) >= 1 || Math.Abs(dy) >= 1))))
                {
                    (_inTapRegion, _lastX, _lastY) = (false, x, y);
                    calls.Add(() => _listener.OnScroll(start, ev, dx, dy));
                }
                else if (action == MotionEventActions.Up && !_inLongPress && _inTapRegion)
                {
                    calls.Add(() => _listener.OnSingleTapUp(ev));
                    if (_doubleTap != null)
                    {
                        (_pendingTap, _pendingTapUpTime) = (start, ev.EventTime);
                        int token = ++_tapToken;
                        _handler.PostDelayed(() => OnTapTimer(token), DoubleTapTimeout);
                    }
                }
                else if (action == MotionEventActions.Up && !_inLongPress)
                {
                    var last = _samples[_samples.Count - 1];
                    var old = _samples.Find(s => s.Time >= last.Time - 100);
                    long dt = Math.Max(1, last.Time - old.Time);
                    float vx = Math.Clamp((last.X - old.X) * 1000f / dt, -_maxFling, _maxFling);
                    float vy = Math.Clamp((last.Y - old.Y) * 1000f / dt, -_maxFling, _maxFling);
                    if (Math.Abs(vx) > _minFling || Math.Abs(vy) > _minFling)
                    {
                        calls.Add(() => _listener.OnFling(start, ev, vx, vy));
                    }
                }
                if (action == MotionEventActions.Up)
                {
                    (_stillDown, _isDoubleTapping, _inLongPress) = (false, false, false);
                    _gesture++;
                }
            }
        }

        private void CheckTimeouts(long eventTime, List<Func<bool>> calls)
        {
            MotionEvent down = _down;
            long held = eventTime - down.EventTime;
            if (!_stillDown || !_inTapRegion)
            {
                return;
            }
            if (!_showPressed && held >= TapTimeout)
            {
                _showPressed = true;
                calls.Add(() =>
                {
                    _listener.OnShowPress(down);
                    return false;
                });
            }
            if (!_inLongPress && !_isDoubleTapping && held >= LongPressTimeout)
            {
                (_inLongPress, _pendingTap) = (true, null);
                calls.Add(() =>
                {
                    _listener.OnLongPress(down);
                    return false;
                });
            }
        }

        private void OnTimer(int gesture, int delay)
        {
            var calls = new List<Func<bool>>();
            lock (_lock)
            {
                if (gesture == _gesture)
                {
                    CheckTimeouts(_down.EventTime + delay, calls);
                }
            }
            Run(calls);
        }

        private void OnTapTimer(int token)
        {
            MotionEvent tap;
            lock (_lock)
            {
                tap = token == _tapToken ? _pendingTap : null;
                _pendingTap = tap == null ? _pendingTap : null;
            }
            if (tap != null)
            {
                _doubleTap.OnSingleTapConfirmed(tap);
            }
        }

        /// <summary>Listener of double-tap gestures.</summary>
        public interface IOnDoubleTapListener : IJavaObject
        {
            /// <summary>A second tap went down soon after a first; receives the first tap's down.</summary>
            bool OnDoubleTap(MotionEvent e);

            /// <summary>An event (down, move, up) of the second tap.</summary>
            bool OnDoubleTapEvent(MotionEvent e);

            /// <summary>A tap not followed by a second; receives its down.</summary>
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        /// <summary>Listener of basic gestures.</summary>
        public interface IOnGestureListener : IJavaObject
        {
            /// <summary>A pointer went down.</summary>
            bool OnDown(MotionEvent e);

            /// <summary>A fling: the down, the up and the velocity in pixels per second.</summary>
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            /// <summary>The pointer was held still for the long-press time-out.</summary>
            void OnLongPress(MotionEvent e);

            /// <summary>A scroll: the down, the current event, the distance since the last scroll (previous minus current).</summary>
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            /// <summary>The pointer was held still for the tap time-out.</summary>
            void OnShowPress(MotionEvent e);

            /// <summary>A tap ended with this up.</summary>
            bool OnSingleTapUp(MotionEvent e);
        }
    }
}
