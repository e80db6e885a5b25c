using System;
using Android.Graphics;
using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Base of the platform input handlers: forwards recognised gestures to the view's navigation hooks. Positions and
    /// translations are screen pixels, scale a factor (1 = none), rotation degrees.
    /// </summary>
    internal abstract class UserInteractionHandler : Java.Lang.Object
    {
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
        /// Gets a value indicating whether the handler plays a flick as several manipulation passes itself rather than
        /// handing it to the view in one call for the view to animate. Default false.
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
        /// Stops a flick that the handler plays. Flicks are handed to the view in one call (the view animates them and
        /// stops them with its own animations), so the handler has none to stop.
        /// </summary>
        public void CancelFlick()
        {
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

        /// <summary>Forwards a pointer press to <see cref="GeoView.OnGeoViewPointerDown"/>.</summary>
        protected bool OnPointerDown()
        {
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
            return Element.OnGeoViewManipulationDelta(origin, screenLocation, translateX, translateY, scale, rotation, isFlick, device);
        }

        /// <summary>
        /// Ends the current interaction: ends a hold (<see cref="GeoView.OnGeoViewHoldEnded"/>) if one began, then
        /// completes the manipulation (<see cref="GeoView.OnGeoViewManipulationComplete"/>).
        /// </summary>
        protected void OnInteractionCompleted(PointF position, DeviceIndependentPointingDevice device)
        {
            if (_isHolding)
            {
                _isHolding = false;
                Element.OnGeoViewHoldEnded(position, device);
            }

            Element.OnGeoViewManipulationComplete(position, device);
        }
    }
}
