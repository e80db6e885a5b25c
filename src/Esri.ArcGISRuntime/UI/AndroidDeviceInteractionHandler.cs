/*
 * Turns Android touch events into map interaction calls on the UserInteractionHandler base.
 * OnTouchEvent copies each event and feeds it to the rotate, scale and basic gesture detectors,
 * whose callbacks in this class store pending scale, rotation and translation in fields and set
 * the manipulation flags. OnTouchEvent then sends the accumulated values as one
 * OnManipulationDelta and resets them. Taps, double taps, long presses, flings and two-finger taps
 * are forwarded directly from their callbacks. A lift or cancel with one pointer during a scroll,
 * long press or manipulation ends the interaction and clears the gesture state.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.UI
{
    internal class AndroidDeviceInteractionHandler : UserInteractionHandler, GestureDetector.IOnDoubleTapListener, GestureDetector.IOnGestureListener,
    ScaleGestureDetector.IOnScaleGestureListener, RotateGestureDetector.IOnRotateGestureListener, TwoFingerTapDetector.ITwoFingerTapListener
    {
        /// <summary>
        /// Created gesture device for current pointing device.
        /// </summary>
        private DeviceIndependentPointingDevice _device = new DeviceIndependentPointingDevice(PointerDeviceType.Touch);

        private GestureDetector _basicGestureDetector;

        private ScaleGestureDetector _scaleDetector;

        private RotateGestureDetector _rotateDetector;

        private TwoFingerTapDetector _twoFingerTapDetector;

        private MotionEvent _currentEvent;

        private float _scale = 1;

        private bool _isScrolling = false;

        private bool _isLongPress = false; //to handle android long press blocking QS

        private float _translateX = 0;

        private float _translateY = 0;

        private double _rotation = 0;

        /// <summary>
        /// NaN marks that no origin is set yet; the first delta of a gesture fills it from the
        /// scale detector's focus point, and it stays fixed until the gesture ends.
        /// </summary>
        private PointF _gestureOrigin = new PointF(float.NaN, float.NaN);

        private bool _isManipulating = false;

        /// <summary>
        /// Pans are queued with their event times so OnFling can derive a speed. Samples older than
        /// _maxFlickGestureAge ms at fling time are ignored, and only speeds above
        /// _flickSpeedThreshold on either axis are multiplied by _flickSpeedToScreenCoordsFactor
        /// into a translation.
        /// </summary>
        private FlickCalculationHandler _flickCalculationHandler = new FlickCalculationHandler();
        private const float _flickSpeedThreshold = 0.45f;
        private const int _flickSpeedToScreenCoordsFactor = 220;
        private const int _maxFlickGestureAge = 200;

        public AndroidDeviceInteractionHandler(GeoView element, Context context) : base(element)
        {
            _basicGestureDetector = new GestureDetector(context, this);
            _scaleDetector = new ScaleGestureDetector(context, this);
            _rotateDetector = new RotateGestureDetector(context, this);
            _twoFingerTapDetector = new TwoFingerTapDetector(context, this);
        }

        public bool OnTouchEvent(MotionEvent ev)
        {
            bool handled = true;

            _device.PointerCount = ev.PointerCount;

            Element.OnGeoViewTouchDown();

            // Detect gestures
            PointF lastPoint = null;

            // The previous event's position is kept before _currentEvent is replaced, so a
            // long-press drag can compute its step.
            if (_currentEvent != null)
            {
                lastPoint = new PointF(_currentEvent.GetX(), _currentEvent.GetY());
            }

            _currentEvent = MotionEvent.Obtain(ev);

            // The detectors run before the checks below because their callbacks set the pending
            // transforms and flags that those checks read.
            _rotateDetector.OnTouchEvent(_currentEvent);

            _scaleDetector.OnTouchEvent(_currentEvent);

            _basicGestureDetector.OnTouchEvent(_currentEvent);

            //handle long press manipulation
            if (_isLongPress && lastPoint != null && _currentEvent.Action == MotionEventActions.Move)
            {
                _isManipulating = true;
                // Translation is current minus previous position: moving from X 100 to X 110 gives
                // +10.
                _translateX = -(lastPoint.X - _currentEvent.GetX());
                _translateY = -(lastPoint.Y - _currentEvent.GetY());
            }

            bool hasTransformation = (_scale != 1) || (_rotation != 0) || (_translateX != 0) || (_translateY != 0);

            if (_isManipulating && hasTransformation)
            {
                PointF transformationOrigin = new PointF(_scaleDetector.FocusX, _scaleDetector.FocusY);
                _gestureOrigin = float.IsNaN(_gestureOrigin.X) && float.IsNaN(_gestureOrigin.Y) ? transformationOrigin : _gestureOrigin;

                if (_translateX != 0 || _translateY != 0)
                {
                    // Add a record to the flick queue.
                    if (_scale == 1)
                    {
                        // Only pure pans are queued, so a pinch never contributes to the flick
                        // speed.
                        _flickCalculationHandler.Enqueue((int)_currentEvent.EventTime, _translateX, _translateY);
                    }
                }

                OnManipulationDelta(_gestureOrigin, transformationOrigin, _translateX, _translateY, _scale, _rotation, false, _device);

                // Values are reset to identity so each delta carries only the change since the
                // previous event.
                _scale = 1;
                _rotation = 0;
                _translateX = 0;
                _translateY = 0;

                handled = true;
            }
            else
            {
                // The two-finger tap detector sees the raw event only when no manipulation delta
                // was sent; if it consumes the event, the end-of-interaction check below is
                // skipped.
                if (_twoFingerTapDetector.OnTouchEvent(ev))
                {
                    return true;
                }

                if (_isScrolling || _isLongPress || _isManipulating)
                {
                    // Raise the TapMoveEnded event and reset scroll if a finger
                    // (but does not have to be the last finger) is lifted
                    if (ev.Action == MotionEventActions.Cancel || ev.Action == MotionEventActions.Up)
                    {
                        // Flags and the origin are cleared only here, so the next gesture starts
                        // fresh.
                        if (ev.PointerCount == 1)
                        {
                            _isScrolling = false;
                            _isLongPress = false;
                            _isManipulating = false;
                            _gestureOrigin = new PointF(float.NaN, float.NaN);

                            OnInteractionCompleted(new PointF(_currentEvent.GetX(), _currentEvent.GetY()), _device);

                            handled = true;
                        }
                    }
                }
            }

            return handled;
        }

        #region MultiTouch support

        private void MultiTouchManipulationStarted()
        {
            if (!_isManipulating)
            {
                // A scroll or pinch that begins a manipulation clears _isScrolling. On the first
                // OnScroll of a gesture, the flag it just set therefore ends false, and
                // _isManipulating carries the gesture.
                _isScrolling = false;
                _isManipulating = true;
            }
        }

        private void MultiTouchManipulationEnded()
        {
            if (_isManipulating)
            {
                _isManipulating = false;
                // Clearing the origin lets the next gesture take a new focus point.
                _gestureOrigin = new PointF(float.NaN, float.NaN);
            }
        }

        #endregion

        #region DoubleTap implementation

        /// <summary>
        /// https://developer.android.com/reference/android/view/GestureDetector.OnDoubleTapListener.html
        /// </summary>
        public bool OnDoubleTap(MotionEvent e)
        {
            _device.PointerCount = e.PointerCount;

            return OnDoubleTapped(new PointF(e.GetX(), e.GetY()), _device);
        }

        public bool OnDoubleTapEvent(MotionEvent e)
        {
            return false;
        }

        public bool OnSingleTapConfirmed(MotionEvent e)
        {
            _device.PointerCount = e.PointerCount;

            return OnTapped(new PointF(e.GetX(), e.GetY()), _device);
        }

        #endregion

        #region GestureDetector.IOnGestureListener implementation
        // https://developer.android.com/training/gestures/detector.html

        public bool OnDown(MotionEvent e)
        {
            // Returning true keeps the GestureDetector delivering the rest of the gesture to this
            // listener.
            OnPointerDown();

            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (_isScrolling)
            {
                // _isScrolling stays true when a Fling is perform and blocks MouseWheel.IsMouseWheelSupportedChanged until the user does a MotionEventActions.Down.
                _isScrolling = false;
            }

            // Calculate flick speed, ignoring any flicks that are too 'old'.
            PointF flickSpeed = _flickCalculationHandler.GetFlickSpeed((int)e2.EventTime, _maxFlickGestureAge);
            // The queue is cleared whether or not a flick is sent, so samples never carry into the
            // next gesture.
            _flickCalculationHandler.Reset();

            // For example, a speed of 0.5 on X exceeds 0.45 and is sent as a translation of 110
            // with zero scale and rotation; a NaN on either axis sends nothing and returns false.
            if (!double.IsNaN(flickSpeed.X) && !double.IsNaN(flickSpeed.Y) &&
                (Math.Abs(flickSpeed.X) > _flickSpeedThreshold || Math.Abs(flickSpeed.Y) > _flickSpeedThreshold))
            {
                var initialPoint = new PointF(e1.GetX(), e1.GetY());
                var finalPoint = new PointF(e2.GetX(), e2.GetY());

                return OnManipulationDelta(initialPoint, finalPoint,
                                           flickSpeed.X * _flickSpeedToScreenCoordsFactor, flickSpeed.Y * _flickSpeedToScreenCoordsFactor,
                                           0, 0,
                                           true, _device);
            }

            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
            _device.PointerCount = e.PointerCount;
            // This flag makes later Move events in OnTouchEvent pan by the finger's step until the
            // single remaining finger lifts.
            _isLongPress = true;
            OnHoldBegin(new PointF(e.GetX(), e.GetY()), _device);
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            if (!_isScrolling)
            {
                _isScrolling = true;
            }

            MultiTouchManipulationStarted();
            // GestureDetector reports distance as previous minus current position, so it is
            // negated to get the move direction; OnTouchEvent sends it while handling the same
            // event.
            _translateX = -distanceX;
            _translateY = -distanceY;

            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }

        #endregion GestureDetector.IOnGestureListener implementation

        #region

        public bool OnScaleBegin(ScaleGestureDetector detector)
        {
            MultiTouchManipulationStarted();
            return true;
        }

        public bool OnScale(ScaleGestureDetector detector)
        {
            // ScaleFactor is the ratio since the previous scale event; it is sent once and then
            // reset to 1 by OnTouchEvent.
            _scale = detector.ScaleFactor;
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector detector)
        {
            MultiTouchManipulationEnded();
        }

        #endregion

        #region

        public bool OnRotateBegin(RotateGestureDetector detector)
        {
            MultiTouchManipulationStarted();
            return true;
        }

        public bool OnRotate(RotateGestureDetector detector)
        {
            // Like scale, the rotation is held only until the next delta is sent, then reset to 0.
            _rotation = detector.Rotation;
            return true;
        }

        public void OnRotateEnd(RotateGestureDetector detector)
        {
            MultiTouchManipulationEnded();
        }

        #endregion

        #region

        public bool OnTwoFingerTapped(PointF point)
        {
            return OnTwoFingerTap(point);
        }

        #endregion

        #region UserInteractionHandler

        /// <summary>
        /// The only time this property gets checked is when a Manipulation ends. Either OnFlick or OnManipulationCompleted gets called but not both.
        /// </summary>
        public override bool SimulatesFlick
        {
            get
            {
                // This handler computes flicks itself in OnFling and reports false here.
                return false;
            }
        }

        #endregion

        #region IKeyboardInteraction members

        public override bool IsKeyPressed(string keyName)
        {
            // No keyboard state is tracked, so every key reads as not pressed.
            return false;
        }

        public override bool IsModifierKeyPressed(string modifierKeyName)
        {
            return false;
        }
        #endregion

    }
}
