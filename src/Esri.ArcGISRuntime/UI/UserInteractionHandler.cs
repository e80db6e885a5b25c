using System;
using Android.Graphics;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Base of the platform input handlers: forwards recognised gestures to the view's navigation hooks. Positions and
    /// translations are screen pixels, scale a factor (1 = none), rotation degrees. A handler whose
    /// <see cref="SimulatesFlick"/> is true has the base play each flick as decaying passes on the UI thread.
    /// </summary>
    internal abstract class UserInteractionHandler : Java.Lang.Object
    {
        private const int FlickPassInterval = 16; // milliseconds between simulated flick passes
        private const double FlickDecay = 0.85; // share of the translation left for the next pass
        private const double FlickMinimumTranslation = 0.5; // pixels; a pass below this ends the flick

        private DispatcherTimer _flickTimer;
        private PointF _flickOrigin;
        private PointF _flickLocation;
        private double _flickX;
        private double _flickY;
        private DeviceIndependentPointingDevice _flickDevice;
        private bool _isHolding;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserInteractionHandler"/> class for the given view.
        /// </summary>
        /// <param name="element">The view whose navigation hooks receive the gestures.</param>
        protected UserInteractionHandler(GeoView element)
        {
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        /// <summary>Gets the view this handler serves.</summary>
        public GeoView Element { get; }

        /// <summary>
        /// Gets a value indicating whether a flick is played as decaying flick passes here rather than handed to the
        /// view in one call for the view to animate. Default false.
        /// </summary>
        public virtual bool SimulatesFlick
        {
            get
            {
                return false;
            }
        }

        /// <summary>Gets a value indicating whether the named key is held down.</summary>
        /// <param name="keyName">The key name, such as "Up" or "Add".</param>
        /// <returns>True if the key is down; this base has no keyboard and answers false.</returns>
        public virtual bool IsKeyPressed(string keyName)
        {
            return false;
        }

        /// <summary>Gets a value indicating whether the named modifier key is held down.</summary>
        /// <param name="modifierKeyName">The modifier name, such as "Control".</param>
        /// <returns>True if the modifier is down; this base has no keyboard and answers false.</returns>
        public virtual bool IsModifierKeyPressed(string modifierKeyName)
        {
            return false;
        }

        /// <summary>
        /// Stops a simulated flick in progress and completes its manipulation. Does nothing when no flick plays.
        /// </summary>
        public void CancelFlick()
        {
            if (_flickDevice != null)
            {
                EndFlick();
            }
        }

        /// <summary>Forwards a single tap to <see cref="GeoView.OnGeoViewTapped"/>.</summary>
        protected bool OnTapped(PointF position, DeviceIndependentPointingDevice device)
        {
            return Element.OnGeoViewTapped(position, device);
        }

        /// <summary>Forwards a double tap to <see cref="GeoView.OnGeoViewDoubleTapped"/>.</summary>
        protected bool OnDoubleTapped(PointF position, DeviceIndependentPointingDevice device)
        {
            return Element.OnGeoViewDoubleTapped(position, device);
        }

        /// <summary>Forwards a two-finger tap (position = midpoint of the fingers) to <see cref="GeoView.OnGeoViewTwoFingerTap"/>.</summary>
        protected bool OnTwoFingerTap(PointF position)
        {
            return Element.OnGeoViewTwoFingerTap(position);
        }

        /// <summary>Stops a simulated flick and forwards a pointer press to <see cref="GeoView.OnGeoViewPointerDown"/>.</summary>
        protected bool OnPointerDown()
        {
            CancelFlick();
            return Element.OnGeoViewPointerDown();
        }

        /// <summary>Forwards the start of a press-and-hold to <see cref="GeoView.OnGeoViewHolding"/>.</summary>
        protected bool OnHoldBegin(PointF position, DeviceIndependentPointingDevice device)
        {
            _isHolding = true;
            return Element.OnGeoViewHolding(position, device);
        }

        /// <summary>
        /// Forwards one manipulation step to <see cref="GeoView.OnGeoViewManipulationDelta"/>: translation in pixels
        /// (for a flick, the distance the flick should travel), scale factor, rotation in degrees.
        /// </summary>
        protected bool OnManipulationDelta(PointF origin, PointF screenLocation, double translateX, double translateY, double scale, double rotation, bool isFlick, DeviceIndependentPointingDevice device)
        {
            if (isFlick && SimulatesFlick)
            {
                StartFlick(origin, screenLocation, translateX, translateY, device);
                return true;
            }

            return Element.OnGeoViewManipulationDelta(origin, screenLocation, translateX, translateY, scale, rotation, isFlick, device);
        }

        /// <summary>
        /// Ends the current interaction: ends a hold (<see cref="GeoView.OnGeoViewHoldEnded"/>) if one began, then
        /// completes the manipulation (<see cref="GeoView.OnGeoViewManipulationComplete"/>) unless a simulated flick
        /// is still playing, which completes it when it stops.
        /// </summary>
        protected void OnInteractionCompleted(PointF position, DeviceIndependentPointingDevice device)
        {
            if (_isHolding)
            {
                _isHolding = false;
                Element.OnGeoViewHoldEnded(position, device);
            }

            if (_flickDevice == null)
            {
                Element.OnGeoViewManipulationComplete(position, device);
            }
        }

        private void StartFlick(PointF origin, PointF screenLocation, double translateX, double translateY, DeviceIndependentPointingDevice device)
        {
            // The passes form a geometric series whose sum is the requested translation.
            _flickOrigin = origin;
            _flickLocation = screenLocation;
            _flickX = translateX * (1 - FlickDecay);
            _flickY = translateY * (1 - FlickDecay);
            _flickDevice = device;
            if (_flickTimer == null)
            {
                _flickTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(FlickPassInterval) };
                _flickTimer.Tick += (s, e) => PlayFlickPass();
            }

            _flickTimer.Start();
        }

        private void PlayFlickPass()
        {
            if (_flickDevice == null)
            {
                return;
            }

            if (Math.Abs(_flickX) < FlickMinimumTranslation && Math.Abs(_flickY) < FlickMinimumTranslation)
            {
                EndFlick();
                return;
            }

            Element.OnGeoViewManipulationDelta(_flickOrigin, _flickLocation, _flickX, _flickY, 1, 0, true, _flickDevice);
            _flickLocation = new PointF((float)(_flickLocation.X + _flickX), (float)(_flickLocation.Y + _flickY));
            _flickX *= FlickDecay;
            _flickY *= FlickDecay;
        }

        private void EndFlick()
        {
            _flickTimer.Stop();
            var device = _flickDevice;
            _flickDevice = null;
            Element.OnGeoViewManipulationComplete(_flickLocation, device);
        }
    }
}
