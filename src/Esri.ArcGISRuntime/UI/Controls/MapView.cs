using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;

namespace Esri.ArcGISRuntime.UI.Controls
{
	/// <summary>
	/// Control that displays and manages layers and provides rendering and user interaction with the maps.
	/// </summary>
	[Register("Esri.ArcGISRuntime.UI.Controls.MapView")]
	public partial class MapView : GeoView, ICoreCallback_MapView_RotationChanged, ICoreCallback_MapView_ScaleChanged, IMapView, IGeoView
	{
		/// <summary>
		/// Never null; the InteractionOptions setter replaces a null value with a default instance.
		/// </summary>
		internal MapViewInteractionOptions CurrentInteractionOptions { get; set; } = new MapViewInteractionOptions();
		private const double ROTATIONTHRESHOLD = 5; // Degrees
		private const double RESETROTATIONTHRESHOLD = 7.5; // Degrees
		private const double SCALEROTATIONTHRESHOLD = 1.1;
		/// <summary>
		/// These key names are compared as strings with DeviceInteractionHandler key names.
		/// </summary>
		private static string[] s_ContinuousPanKeys = { "Left", "Right", "Up", "Down" };
		private static string[] s_ContinuousZoomKeys = { "Add", "Subtract" };

		private double _totalRotation;
		/// <summary>
		/// Starts at 1 because scale deltas are multiplied into it.
		/// </summary>
		private double _totalScale = 1;
		private bool _hasExceededRotationThreshold;
		private bool _hasExceededScaleThreshold;
		private bool _isMagnifierVisible;

		/// <summary>
		/// Constructs an instance of this control based on the specified Context.
		/// </summary>
		/// <param name="context">An Android.Content.Context object, usually associated with an Activity</param>
		public MapView(Context context) : this(context, null)
		{
		}

		/// <summary>
		/// Constructs an instance of this control based on the specified Context and AttributeSet.
		/// </summary>
		/// <param name="context">An Android.Content.Context object, usually associated with an Activity</param>
		/// <param name="attr">An Android.Util.IAttributeSet instance, usually provided by the Android infrastructure</param>
		public MapView(Context context, IAttributeSet attr) : base(CreateCoreMapView(), context, attr) => Initialize();

		internal MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Remove any existing map so it won't get disposed as well (proper cascading of ownership).
				Map = null;
			}

			base.Dispose(disposing);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			if (DesignTime.IsDesignMode) return;
			// Only GLSurfaceView children are measured; any other child is left unmeasured.
			for (int i = 0; i < ChildCount; i++)
			{
				var childView = GetChildAt(i);
				// We care what the GL Surface View is up to, and it is the only child we ever create.
				if (childView is Android.Opengl.GLSurfaceView)
				{
					MeasureChild(childView, widthMeasureSpec, heightMeasureSpec);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			// Do the ViewGroup.OnLayout first to force a surface view to be created.
			base.OnLayout(changed, left, top, right, bottom);
			if (DesignTime.IsDesignMode) return;
			// This is the part that causes the surface view to show up.
			for (int i = 0; i < ChildCount; i++)
			{
				var childView = GetChildAt(i);
				// We care what the GL Surface View is up to, and it is the only child we ever create.
				if (childView is Android.Opengl.GLSurfaceView)
				{
					// The surface is placed inside the padding at its measured size.
					childView.Layout(PaddingLeft, PaddingTop, PaddingLeft + childView.MeasuredWidth, PaddingTop + childView.MeasuredHeight);
				}
			}
		}

		void ICoreCallback_MapView_RotationChanged.RotationChanged() => OnPropertyChanged(nameof(MapRotation));

		void ICoreCallback_MapView_ScaleChanged.ScaleChanged()
		{
			OnPropertyChanged(nameof(MapScale));
			// UnitsPerPixel depends on scale, so it changes whenever scale does.
			OnPropertyChanged(nameof(UnitsPerPixel));
		}

		internal CoreMapView CoreReference => (CoreMapView)CoreGeoView;

		private static CoreMapView CreateCoreMapView()
		{
			// With no application context there is no real device, so design mode is set and no
			// core view is created. CoreReference is then null, and Initialize, OnMeasure,
			// OnLayout and Map assignment all check design mode before touching it.
			if (Android.App.Application.Context == null)
			{
				DesignTime.IsDesignMode = true;
				return null;
			}
			else
			{
				// We need some value for these to start with.  The correct size/scale will be provided in OnMeasure/OnLayout during creation.
				int width = 0, height = 0;
				// Core view starts at 0x0 and is resized later; screen scale is DPI relative to
				// 96, so 192 dpi gives 2.0 and 96 dpi gives 1.0.
				float screenScale = GetInitialDpi() / 96f;
				return new CoreMapView(width, height, screenScale, default(CorePulseThread));
			}
		}

		[Obsolete("Use MapView(context) overload instead")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MapView() : base(CreateCoreMapView()) => Initialize();

		private void Initialize()
		{
			if (DesignTime.IsDesignMode) return;

			// Install and show the magnifier/magnifier mask.
			InitializeMagnifier();

			// Install and show the background grid.
			BackgroundGrid = new BackgroundGrid(Color.FromArgb(255, 192, 192, 192), Color.Black, 0.1f, 12f);

			CoreReference.SetScaleChangedCallback(this);
			CoreReference.SetRotationChangedCallback(this);

			// Create graphics overlay for sketching.
			SketchOverlay = new GraphicsOverlay();

			// Create sketch editor.
			SketchEditor = new SketchEditor();
		}

		private void InitializeMagnifier()
		{
			// Load the magnifier bitmaps.
			CoreImage magnifier = null, magnifierMask = null;
			using (var stream = typeof(MapView).GetTypeInfo()?.Assembly?.GetManifestResourceStream("Esri.ArcGISRuntime.Esri.ArcGISRuntime.Magnifier.scale-200.png")
				?? throw new InvalidOperationException("Magnifier resource missing"))
			{
				var data = new byte[stream.Length];
				stream.Read(data, 0, data.Length);
				magnifier = new CoreImage(data);
			}
			using (var stream = typeof(MapView).GetTypeInfo()?.Assembly?.GetManifestResourceStream("Esri.ArcGISRuntime.Esri.ArcGISRuntime.MagnifierMask.scale-200.png")
				?? throw new InvalidOperationException("Magnifier mask resource missing"))
			{
				var data = new byte[stream.Length];
				stream.Read(data, 0, data.Length);
				magnifierMask = new CoreImage(data);
			}

			// Initialize the magnifier with its images and anchor point (the center of the mask image).
			CoreReference.SetMagnifierImages(magnifierMask, magnifier, 141, 141); // Magnifier anchor offset from (0,0)
			// The core images are disposed right after SetMagnifierImages, so the core call must
			// not rely on these wrappers staying alive.
			magnifier.Dispose();
			magnifierMask.Dispose();
		}

		internal override void ResizeCoreView(int width, int height)
		{
			CoreReference.Resize(width, height);
		}

		internal override Size GetCoreViewSize()
		{
			return new Size(CoreReference.Width, CoreReference.Height);
		}

		internal override Layer FindLayerByCoreLayer(CoreLayer coreLayer)
		{
			if (coreLayer == null)
			{
				return null;
			}

			var m = Map;
			if (m == null)
			{
				return null;
			}

			// Layers are matched by core InstanceId, and the first match wins. The result is null
			// when there is no core layer, no map, or no match.
			return m.AllLayers.FirstOrDefault(l => l.CoreLayer.InstanceId == coreLayer.InstanceId);
		}

		/// <summary>
		/// Converts from p (a point with in screen coordinates) to map coordinates.
		/// </summary>
		/// <param name="screenPoint">A point within screen coordinates to convert to map coordinates.</param>
		/// <returns>A new <see cref="Esri.ArcGISRuntime.Geometry.MapPoint"/> value representing the map coordinates, based on the current SpatialReference of the MapView.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the screenPoint argument is not specified.</exception>
		public MapPoint ScreenToLocation(PointF screenPoint)
		{
			// The point is mapped into draw-surface coordinates before the core converts it.
			// LocationToScreen does the reverse.
			if (screenPoint == null) throw new ArgumentNullException(nameof(screenPoint));
			return MapPoint.CreateFromCore(CoreReference.ScreenToLocation(TransformToDrawSurface(screenPoint)));
		}

		/// <summary>
		/// Converts a MapPoint value to its screen coordinates and returns the result.
		/// </summary>
		/// <param name="location">Map coordinates to be converted.</param>
		/// <returns>Returns a new <see cref="Android.Graphics.PointF"/> value in screen coordinates.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the location argument is null.</exception>
		public PointF LocationToScreen(MapPoint location)
		{
			if (location == null) throw new ArgumentNullException(nameof(location));
			var result = CoreReference.LocationToScreen(location.CorePoint);
			return TransformFromDrawSurface(result);
		}

		/// <summary>
		/// Until the map is loaded and the core view has a size, every input handler returns false
		/// so the event stays unhandled.
		/// </summary>
		private bool IsMapActive => Map != null && Map.LoadStatus == LoadStatus.Loaded && CoreViewHasSize;

		internal override bool OnGeoViewDoubleTapped(PointF screenLocation, DeviceIndependentPointingDevice device)
		{
			if (!IsMapActive) return false;

			// Base handling gets the first chance; zoom happens only if it declines.
			var base_result = base.OnGeoViewDoubleTapped(screenLocation, device);
			if (base_result) return base_result;

			var supported_button = device.PointingDeviceButton == DeviceIndependentPointingDevice.Button.None
								   || device.PointingDeviceButton == DeviceIndependentPointingDevice.Button.Left;
			if (supported_button)
			{
				if (!CurrentInteractionOptions.CanZoom) return false;

				// Holding Control reverses a double tap from zoom in to zoom out.
				if (DeviceInteractionHandler.IsModifierKeyPressed("Control"))
				{
					CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
				}
				else
				{
					CoreReference.InteractionZoomInAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
				}

				return true;
			}

			return false;
		}

		internal override bool OnGeoViewTwoFingerTap(PointF screenLocation)
		{
			if (!IsMapActive || !CurrentInteractionOptions.CanZoom) return false;
			// A two-finger tap always zooms out, by the same factor as a double tap.
			CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
			return true;
		}

		internal override bool OnGeoViewPointerWheel(PointF screenLocation, double rollAmount, DeviceIndependentPointingDevice device)
		{
			if (!IsMapActive || !CurrentInteractionOptions.CanMouseWheelZoom || rollAmount == 0) return false;
			// Inversion is applied before the ±1 thresholds, so it flips zoom direction for both
			// whole and fractional rolls.
			if (CurrentInteractionOptions.WheelZoomDirection == WheelZoomDirection.Inverted) rollAmount = -rollAmount;
			if (rollAmount >= 1.0)
			{
				CoreReference.InteractionZoomInAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
			}
			else if (rollAmount <= -1.0)
			{
				CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
			}
			else
			{
				// Handle sub-integer roll amounts.
				var newScale = CoreReference.Scale / Math.Pow(CurrentInteractionOptions.ZoomFactor, rollAmount);
				// A fractional roll becomes a fractional power of the zoom factor. With ZoomFactor
				// 2 and roll 0.5, scale 10000 becomes 10000 / 2^0.5 ≈ 7071. Roll -0.5 gives about
				// 14142.
				CoreReference.InteractionZoomToScale(newScale, TransformToDrawSurface(screenLocation));
			}

			return true;
		}

		internal override bool OnGeoViewManipulationDelta(PointF origin, PointF screenLocation, double translateX, double translateY, double scale, double rotation, bool isFlick, DeviceIndependentPointingDevice device)
		{
			if (!IsMapActive) return false;

			{ // Raise the MapViewPointerMoving event.
				// This is raised for every manipulation on an active map, before the magnifier or
				// sketch editor can consume the event.
				var e = new GeoViewManipulationInputEventArgs(screenLocation, ScreenToLocation(screenLocation), device, scale, rotation, isFlick);
				_mapViewPointerMoving?.Invoke(this, e);
			}

			// Handle magnifier mask mode.
			if (_isMagnifierVisible)
			{
				// Hide the magnifier if the user is interacting with the map.
				if ((translateX != 0 || translateY != 0))
				{
					// A flick while the magnifier shows hides it and leaves the event unhandled. A
					// plain drag moves the magnifier instead of the map. Zero translation falls
					// through to normal navigation.
					if (isFlick)
					{
						CoreReference.HideMagnifier();
						_isMagnifierVisible = false;
						return false;
					}
					else
					{
						CoreReference.ShowMagnifierWithOffsetAt(TransformToDrawSurface(screenLocation));
						return true;
					}
				}
			}

			// If the sketch editor is active, then particular types of map navigation are disabled, clearing these values
			// prevents the map from panning, zooming or rotating.
			if (SketchEditor != null && SketchEditor.DisableNavigationOnPointerMove)
			{
				return false;
			}

			// Do not navigate if we cannot navigate or we do not allow any gestures applicable to this manipulation event.
			var handled = (translateX != 0 || translateY != 0 || rotation != 0 || (scale != 1 && scale != 0)) && CurrentInteractionOptions.IsEnabled;
			if (handled)
			{
				// Mark the view as currently being interacted with (this will pause reprojection/rendering).
				if (!CoreReference.IsInteracting) CoreReference.IsInteracting = true;

				// Process changes in translation.
				if ((translateX != 0 || translateY != 0))
				{
					if (CurrentInteractionOptions.CanPan)
					{
						// Flick gestures are not automatically enabled (even if pan is enabled) to avoid unintended flicks.
						if (isFlick && !CurrentInteractionOptions.IsFlickEnabled) return false;

						// Android simulates flick events over multiple passes, so don't perform a flick animation.
						if (isFlick && !DeviceInteractionHandler.SimulatesFlick)
						{
							CoreReference.InteractionFlingAnimated(translateX, translateY);
						}
						else if (device.PointingDeviceButton == DeviceIndependentPointingDevice.Button.None
								 || device.PointingDeviceButton == DeviceIndependentPointingDevice.Button.Left)
						{
							CoreReference.InteractionDrag(translateX, translateY);
						}
					}
				}

				// Process changes in scale, but not very large changes as those are often
				// caused by an accidental bumping of the pinch gesture
				if (scale != 0) _totalScale *= scale;
				// The threshold is a total zoom of more than 10% either way, as a product of all
				// scale deltas so far. For example, 1.05 then 1.06 gives 1.113 > 1.1, and anything
				// below 1/1.1 ≈ 0.909 counts as scaling down. This flag only gates rotation; zoom
				// below is applied on every event regardless.
				_hasExceededScaleThreshold = _hasExceededScaleThreshold
					// Scaling up
					|| _totalScale > SCALEROTATIONTHRESHOLD
					// Scaling down
					|| _totalScale < 1 / SCALEROTATIONTHRESHOLD;

				// Process changes in rotation
				if (rotation != 0)
				{
					// Do not allow both rotation and a large zoom at the same time
					if (!_hasExceededScaleThreshold || _hasExceededRotationThreshold)
					{
						// Small rotation deltas are accumulated but not applied until the total
						// passes ROTATIONTHRESHOLD. For example, deltas of 2, 2 and 2 degrees give
						// a total of 6 > 5, so only the third event rotates the map, and only by
						// its own 2 degrees. The earlier 4 degrees are absorbed.
						_totalRotation += rotation;

						// Rotation has accumulated beyond threshold and once rotation starts
						// exceeding threshold it will remain in that state (one-way door) 
						// until the end of the gesture. 
						_hasExceededRotationThreshold = _hasExceededRotationThreshold
							|| Math.Abs(_totalRotation) > ROTATIONTHRESHOLD;
						if (_hasExceededRotationThreshold)
						{
							if (CurrentInteractionOptions.CanRotate)
							{
								if (!(LocationDisplay != null
									&& LocationDisplay.IsEnabled
									&& (LocationDisplay.AutoPanMode == LocationDisplayAutoPanMode.CompassNavigation
										|| LocationDisplay.AutoPanMode == LocationDisplayAutoPanMode.Navigation)))
								{
									// The gesture angle is subtracted from the current map
									// rotation. While location display drives the heading in
									// Navigation or CompassNavigation mode, rotation input is
									// ignored, but the threshold state is still updated.
									CoreReference.InteractionRotate(CoreReference.Rotation - rotation, TransformToDrawSurface(screenLocation));
								}
							}
						}
					}
				}

				// Process changes in scale.
				if (scale != 1 && scale != 0)
				{
					if (CurrentInteractionOptions.CanZoom)
					{
						// Dividing the current scale by the pinch factor zooms in for factors
						// above 1. For example, scale 10000 with a pinch of 1.25 becomes 8000.
						CoreReference.InteractionZoomToScale(CoreReference.Scale / scale, TransformToDrawSurface(screenLocation));
					}
				}
			}

			return handled;
		}

		internal override void OnGeoViewManipulationComplete(PointF screenLocation, DeviceIndependentPointingDevice device)
		{
			CoreReference.IsInteracting = false;

			// DragCompleted is raised only when the magnifier was showing. OnGeoViewHoldEnded
			// clears the same flag, so only one of the two paths raises it.
			bool dragComplete = false;

			// Show or hide the magnifier.
			if (_isMagnifierVisible)
			{
				CoreReference.HideMagnifier();
				dragComplete = true;
				_isMagnifierVisible = false;
			}

			// Animate north arrow back to zero.
			if (_hasExceededRotationThreshold && CurrentInteractionOptions.ResetRotation)
			{
				// Snap to north only follows a gesture that actually rotated the map. With a
				// SnapToNorthThreshold of 10, rotations below 10 or above 350 animate back to 0.
				if (MapRotation < CurrentInteractionOptions.SnapToNorthThreshold
					|| MapRotation > (360 - CurrentInteractionOptions.SnapToNorthThreshold))
				{
					CoreReference.SetViewpointRotationAsync(0);
				}
			}

			// Gesture state is reset before events are raised and before the base call, so the
			// next gesture always starts from zero rotation and a scale of 1.
			_totalRotation = 0;
			_totalScale = 1;
			_hasExceededScaleThreshold = _hasExceededRotationThreshold = false;

			if (dragComplete)
			{
				RaiseDragCompleted(new GeoViewInputEventArgs(screenLocation, ScreenToLocation(screenLocation), device));
			}

			// Raise the PointerReleased event.
			_mapViewPointerReleased?.Invoke(this, device);

			// Call base.
			base.OnGeoViewManipulationComplete(screenLocation, device);
		}

		internal override bool OnGeoViewHolding(PointF screenLocation, DeviceIndependentPointingDevice device)
		{
			if (!IsMapActive) return false;

			var base_result = base.OnGeoViewHolding(screenLocation, device);
			if (base_result) return base_result;

			// Magnifier only works with device and mouse presses for now, not for touch operations.
			// Turn the magnifier on.
			CoreReference.MagnifierEnabled = CurrentInteractionOptions.IsMagnifierEnabled;
			if (CurrentInteractionOptions.IsMagnifierEnabled && CurrentInteractionOptions.IsEnabled
				&& device != null && device.Type == PointerDeviceType.Mouse)
			{
				_isMagnifierVisible = true;
				// The magnifier may pan the map only when both magnifier panning and general
				// panning are allowed.
				var allowPan = CurrentInteractionOptions.AllowMagnifierToPan && CurrentInteractionOptions.CanPan;
				CoreReference.AllowMagnifierToPanMap = allowPan;
				CoreReference.ShowMagnifierWithOffsetAt(TransformToDrawSurface(screenLocation));
				return true;
			}

			return false;
		}

		internal override bool OnGeoViewHoldEnded(PointF screenLocation, DeviceIndependentPointingDevice device)
		{
			if (_isMagnifierVisible)
			{
				// DragCompleted is raised before the flag is cleared, but after the magnifier is
				// hidden.
				CoreReference.HideMagnifier();
				RaiseDragCompleted(new GeoViewInputEventArgs(screenLocation, ScreenToLocation(screenLocation), device));
				_isMagnifierVisible = false;
			}

			return base.OnGeoViewHoldEnded(screenLocation, device);
		}

		private const double ContinuousTranslateSpeed = 300.0; // Dips per second/refreshes per second.
		private const double ContinuousZoomSpeed = 2.0; // Zoom factor.
		private bool isRepeatNavigating = false;
		internal override bool OnGeoViewKeyDown(string keyName, bool isRepeat, TimeSpan totalDuration, TimeSpan timeSinceLastRepeat, out bool startTracking)
		{
			startTracking = false;

			if (!IsMapActive) return false;

			if (!isRepeat)
			{
				// The first, non-repeat press of a navigation key only asks for tracking and moves
				// nothing. Movement happens on the repeats that follow.
				if (CurrentInteractionOptions.CanPan && s_ContinuousPanKeys.Contains(keyName)
					|| CurrentInteractionOptions.CanZoom && s_ContinuousZoomKeys.Contains(keyName)) return startTracking = true;
			}

			// Continuous navigation receives a "repeat key" after it has been "held".
			// However, most devices will not continue to send "repeat" navigation events, but only an initial up/down
			// as opposed to a series of repeats until key release.
			// Will store a flag after it has been notified of a repeat so we can determine when a "more naive" implementation of 
			// all up/downs for all events performs better on low end devices.
			isRepeat |= isRepeatNavigating;

			double zoomFactor = 1.0;
			double translateX = 0, translateY = 0;
			bool isContinuousNavigationCheck = false; // Allows evaluating of all the keys, and not exit early if a key isn't part of navigation.
			// check zoom
			if (CurrentInteractionOptions.CanZoom)
			{
				// Add takes precedence when both zoom keys are held. Opposite pan keys cancel each
				// other out, so Up plus Down gives translateY 0.
				if (DeviceInteractionHandler.IsKeyPressed("Add"))
				{
					zoomFactor = -ContinuousZoomSpeed;
					isContinuousNavigationCheck = true;
				}
				else if (DeviceInteractionHandler.IsKeyPressed("Subtract"))
				{
					zoomFactor = ContinuousZoomSpeed;
					isContinuousNavigationCheck = true;
				}
			}
			// check pan
			if (CurrentInteractionOptions.CanPan)
			{
				if (DeviceInteractionHandler.IsKeyPressed("Up"))
				{
					translateY += 1;
					isContinuousNavigationCheck = true;
				}
				if (DeviceInteractionHandler.IsKeyPressed("Down"))
				{
					translateY -= 1;
					isContinuousNavigationCheck = true;
				}
				if (DeviceInteractionHandler.IsKeyPressed("Left"))
				{
					translateX += 1;
					isContinuousNavigationCheck = true;
				}
				if (DeviceInteractionHandler.IsKeyPressed("Right"))
				{
					translateX -= 1;
					isContinuousNavigationCheck = true;
				}
			}

			// adjust for challenges with single event repeat only navigation
			if (isContinuousNavigationCheck && isRepeat && timeSinceLastRepeat.Ticks > 0)
			{
				var milliseconds = timeSinceLastRepeat.TotalMilliseconds;
				if (milliseconds > 0)
				{
					// translate
					if (translateX != 0 || translateY != 0)
					{
						// Pan distance is proportional to the time since the last repeat. At 300
						// dips per second, a 50 ms gap moves 15 dips per pressed direction.
						var distanceFactor = ContinuousTranslateSpeed / 1000.0 * milliseconds;
						CoreReference.InteractionDrag(translateX * distanceFactor, translateY * distanceFactor);
					}
					// zoom
					if (zoomFactor != 1.0)
					{
						// Zoom is also scaled by elapsed time. With 50 ms, Subtract (+2) gives
						// 1.1, so scale × 1.1 zooms out. Add (-2) gives 0.9, so it zooms in about
						// the view center.
						var zoomDivisionFactor = 1.0 + zoomFactor / 1000.0 * milliseconds;
						CoreReference.InteractionZoomToScale(zoomDivisionFactor * CoreReference.Scale, GetCenterOfView());
					}

					isRepeatNavigating = true; // need to reset this on key up
					CoreReference.IsInteracting = true;
				}
			}

			// signal that we've handled these keys only if all the pan/zoom key presses were part of a continuous repeating state
			// this ensures all single key presses will be handled by the system
			return isContinuousNavigationCheck;
		}

		internal override bool OnGeoViewKeyUp(string keyName)
		{
			if (!IsMapActive) return false;

			var isNavigationEvent = CurrentInteractionOptions.CanPan && s_ContinuousPanKeys.Contains(keyName)
				|| CurrentInteractionOptions.CanZoom && s_ContinuousZoomKeys.Contains(keyName);

			if (isNavigationEvent && isRepeatNavigating)
			{
				// But don't break when the peer keypress is still pressed. Only break when every peer key has been released.
				if (CurrentInteractionOptions.CanZoom && s_ContinuousZoomKeys.Where(s => DeviceInteractionHandler.IsKeyPressed(s)).Any()
					|| CurrentInteractionOptions.CanPan && s_ContinuousPanKeys.Where(s => DeviceInteractionHandler.IsKeyPressed(s)).Any())
				{
					return isNavigationEvent;
				}

				// Cancel repeat navigation, but it is still in effect until all the related keys are released.
				if (isRepeatNavigating)
				{
					isRepeatNavigating = false;
					// IsInteracting was set true by repeat navigation in OnGeoViewKeyDown and is
					// cleared only here, once all peer keys are up.
					CoreReference.IsInteracting = false;
				}
				return isNavigationEvent;
			}

			return base.OnGeoViewKeyUp(keyName);
		}

		/// <summary>
		/// Sets the viewpoint of the map view, and animates the change using the provided duration.
		/// </summary>
		/// <param name="viewpoint">An instance of the <see cref="Esri.ArcGISRuntime.Mapping.Viewpoint"/> class representing the new viewpoint.</param>
		/// <param name="duration">A System.TimeSpan value representing the duration of the animation for reaching the new viewpoint.</param>
		/// <param name="animationCurve">The <see cref="AnimationCurve"/> to use with the <see cref="MapView"/>.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="viewpoint"/> is null.</exception>
		public Task<bool> SetViewpointAsync(Viewpoint viewpoint, TimeSpan duration, AnimationCurve animationCurve)
		{
			if (viewpoint == null) throw new ArgumentNullException(nameof(viewpoint));
			// Duration is passed to the core as float seconds.
			return SetViewpoint_Internal(() => CoreReference.SetViewpointAsync(viewpoint.CoreViewpoint, (float)duration.TotalSeconds, animationCurve));
		}

		/// <summary>
		/// Sets the point which represents the center of the current viewpoint, and animates the change.
		/// </summary>
		/// <param name="center">A <see cref="Esri.ArcGISRuntime.Geometry.MapPoint"/> representing the new center point.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The center point defines the location in the map which is visible at the center of the control.</remarks>
		/// <exception cref="ArgumentNullException">Thrown if the center argument is not specified.</exception>
		public Task<bool> SetViewpointCenterAsync(MapPoint center)
		{
			if (center == null) throw new ArgumentNullException(nameof(center));
			return SetViewpoint_Internal(() => CoreReference.SetViewpointCenterAsync(center.CorePoint));
		}

		/// <summary>
		/// Sets the point which represents the center of the current viewpoint using the provided latitude/longitude, and animates the change.
		/// </summary>
		/// <param name="latitude">The new center latitude value as a double.</param>
		/// <param name="longitude">The new center longitude value as a double.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The center point defines the location in the map which is visible at the center of the control.</remarks>
		public Task<bool> SetViewpointCenterAsync(double latitude, double longitude)
		{
			// MapPoint takes x first, so longitude and latitude swap order here.
			return SetViewpointCenterAsync(new MapPoint(longitude, latitude, SpatialReferences.Wgs84));
		}

		/// <summary>
		/// Sets the point which represents the center of the current viewpoint, and animates the change.
		/// </summary>
		/// <param name="center">A <see cref="Esri.ArcGISRuntime.Geometry.MapPoint"/> representing the new center point.</param>
		/// <param name="scale">The new viewpoint scale as a double.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The center point defines the location in the map which is visible at the center of the control.</remarks>
		/// <exception cref="ArgumentNullException">Thrown if the center argument is not specified.</exception>
		public Task<bool> SetViewpointCenterAsync(MapPoint center, double scale)
		{
			if (center == null) throw new ArgumentNullException(nameof(center));
			return SetViewpoint_Internal(() => CoreReference.SetViewpointCenterAsync(center.CorePoint, scale));
		}

		/// <summary>
		/// Sets the point which represents the center of the current viewpoint using the provided latitude/longitude, and animates the change.
		/// </summary>
		/// <param name="latitude">The new center latitude value as a double.</param>
		/// <param name="longitude">The new center longitude value as a double.</param>
		/// <param name="scale">The new viewpoint scale as a double.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The center point defines the location in the map which is visible at the center of the control.</remarks>
		public Task<bool> SetViewpointCenterAsync(double latitude, double longitude, double scale)
		{
			return SetViewpointCenterAsync(new MapPoint(longitude, latitude, SpatialReferences.Wgs84), scale);
		}

		/// <summary>
		/// Sets the new scale for the current viewpoint, and animates the change.
		/// </summary>
		/// <param name="scale">The new scale for the viewpoint.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		public Task<bool> SetViewpointScaleAsync(double scale)
		{
			return SetViewpoint_Internal(() => CoreReference.SetViewpointScaleAsync(scale));
		}

		/// <summary>
		/// Sets the new rotation angle for the current viewpoint (measured in degrees), and animates the change.
		/// </summary>
		/// <param name="angleDegrees">A double representing the new rotation angle for the viewpoint, measured in degrees.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		public Task<bool> SetViewpointRotationAsync(double angleDegrees)
		{
			return SetViewpoint_Internal(() => CoreReference.SetViewpointRotationAsync(angleDegrees));
		}

		/// <summary>
		/// Sets the new geometry as the bounding geometry for the MapView, and animates the change.
		/// </summary>
		/// <param name="boundingGeometry">An instance of the <see cref="Esri.ArcGISRuntime.Geometry.Geometry"/> class (or a geometry class which derives from Geometry) defining the new bounds for the MapView.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The boundingGeometry is allowed to either be a shape with area (Polygon, Envelope), in which case it will define the bounds
		/// for the ViewPoint; or if it is of type Polyline, Point or MapPoint, then it will be dealt with as if it were the result of using the VisibleArea
		/// property on an instance of the MapView (in this case, the bounds would be the visible area provided for the Polyline, Point or MapPoint).</remarks>
		public Task<bool> SetViewpointGeometryAsync(Geometry.Geometry boundingGeometry)
		{
			if (boundingGeometry == null) throw new ArgumentNullException(nameof(boundingGeometry));
			return SetViewpoint_Internal(() => CoreReference.SetViewpointGeometryAsync(boundingGeometry.CoreGeometry));
		}

		/// <summary>
		/// Sets the new geometry as the bounding geometry for the MapView, while applying the provided padding, and animates the change.
		/// </summary>
		/// <param name="boundingGeometry">An instance of the <see cref="Esri.ArcGISRuntime.Geometry.Geometry"/> class (or a geometry class which derives from Geometry) defining the new bounds for the MapView.</param>
		/// <param name="padding">The amount of padding to apply to the provided bounds.</param>
		/// <returns>A task instance representing the asynchronous operation of animating the change.</returns>
		/// <remarks> The boundingGeometry is allowed to either be a shape with area (Polygon, Envelope), in which case it will define the bounds
		/// for the ViewPoint; or if it is of type Polyline, Point or MapPoint, then it will be dealt with as if it were the result of using the VisibleArea
		/// property on an instance of the MapView (in this case, the bounds would be the visible area provided for the Polyline, Point or MapPoint).</remarks>
		public Task<bool> SetViewpointGeometryAsync(Geometry.Geometry boundingGeometry, double padding)
		{
			if (boundingGeometry == null) throw new ArgumentNullException(nameof(boundingGeometry));
			return SetViewpoint_Internal(() => CoreReference.SetViewpointGeometryAsync(boundingGeometry.CoreGeometry, padding));
		}


		/// <summary>
		/// Cancels the current viewpoint operations if any are in progress.
		/// </summary>
		public override void CancelSetViewpointOperations()
		{
			// Null-conditional because CoreReference is null in design mode.
			CoreReference?.StopAnimations();
			DeviceInteractionHandler?.CancelFlick();
		}

		// Override OnRaiseViewpointChanged so mapview raises VisibleArea
		internal override void OnRaiseViewpointChanged()
		{
			base.OnRaiseViewpointChanged();
			// VisibleArea is computed from the core view, so it changes with every viewpoint
			// change.
			OnPropertyChanged(nameof(VisibleArea));
		}

		/*
		 * Handle for the Map property, representing the map (backed by a field, wrapped by a standard C# property).
		 */
		private Map _map;

		/// <summary>
		/// Gets or sets the Map object to be displayed by this MapView.
		/// </summary>
		[TypeConverter(typeof(MapConverter))]
		public Map Map
		{
			get { return _map; }
			set
			{
				if (_map != value)
				{
					// The core map is switched before the field and the notification. If the core
					// throws, _map keeps its old value and no change is raised. In design mode
					// only the field changes.
					UpdateCoreMapOnMapPropertyChanged(_map, value);
					_map = value;
					OnPropertyChanged(nameof(Map));
				}
			}
		}

		private void UpdateCoreMapOnMapPropertyChanged(Map oldMap, Map newMap)
		{
			// In design mode CoreReference is null, so the core is never touched.
			if (DesignTime.IsDesignMode)
				return;
			if (newMap != null)
			{
				try
				{
					CoreReference.Map = newMap.CoreMap;
				}
				catch
				{
					throw;
				}
			}
			else
			{
				CoreReference.Map = null;
			}
		}

		/// <summary>
		/// Gets the current scale of the map view.        
		/// </summary>
		/// <seealso cref='SetViewpointScaleAsync(double)'/>
		public double MapScale => CoreReference.Scale;

		/// <summary>
		/// Gets the current rotation angle, in degrees, of the map view. This is measured clockwise starting from North.
		/// </summary>
		/// <seealso cref='SetViewpointRotationAsync'/>
		public double MapRotation => CoreReference.Rotation;

		/// <summary>
		/// Gets the number of units per device-independent pixel in the current viewpoint.
		/// </summary>
		public double UnitsPerPixel => CoreReference.UnitsPerDIP;

		/// <summary>
		/// Gets the bounds of the area which is currently visible in the map view. Returns null when it cannot compute it (page and layout not yet measured).
		/// </summary>
		public Polygon VisibleArea => Polygon.CreateFromCore(CoreReference.VisibleArea);

		/// <summary>
		/// Gets or sets a value which determines the map behavior when the view will wrap around the central meridian.
		/// </summary>
		public WrapAroundMode WrapAroundMode { get { return CoreReference.WrapAroundMode; } set { CoreReference.WrapAroundMode = value; } }

		/*
		 * Autogenerated wrapper for native property LocationDisplay, of return type LocationDisplay.
		 */
		private LocationDisplay _lazyLocationDisplay;

		/// <summary>
		/// Gets the location display of this MapView.
		/// </summary>
		public LocationDisplay LocationDisplay => RuntimeLazy.GetNonNull(ref _lazyLocationDisplay, _thisLock, CoreReference, c => LocationDisplay.CreateFromCore(c.LocationDisplay));

		/*
		 * Handle for the BackgroundGrid property, representing the background grid (backed by a field, wrapped by a standard C# property).
		 */
		private BackgroundGrid _backgroundGrid;

		/// <summary>
		/// Gets or sets the background grid associated with this MapView.
		/// </summary>
		public BackgroundGrid BackgroundGrid
		{
			get { return _backgroundGrid; }
			set
			{
				UpdateBackgroundGrid(_backgroundGrid, value);
				OnPropertyChanged(nameof(BackgroundGrid));
			}
		}

		WeakEventListener<MapView, INotifyPropertyChanged, object, PropertyChangedEventArgs> _backgroundGridWeakEventListener;

		private void UpdateBackgroundGrid(BackgroundGrid oldValue, BackgroundGrid newValue)
		{
			// A null grid is replaced on the core by a hidden placeholder rather than null, while
			// the public property still reads null.
			var cValue = newValue?.CoreBackgroundGrid;
			if (cValue == null)
			{
				cValue = new CoreBackgroundGrid(Internal.GraphicUtils.FromColorToCore(Color.Black), Internal.GraphicUtils.FromColorToCore(Color.Black), 0, 10);
				cValue.IsVisible = false;
			}

			CoreReference.BackgroundGrid = cValue;
			_backgroundGrid = newValue;

			// The old grid's listener is detached before a new one is attached, so edits to a
			// replaced grid no longer reach the core. Setting the same grid again detaches and
			// reattaches it.
			if (oldValue != null)
			{
				// Unregister previous listener
				_backgroundGridWeakEventListener?.Detach();
				_backgroundGridWeakEventListener = null;
			}
			if (newValue != null)
			{
				// Register for new weak event listening
				_backgroundGridWeakEventListener = new WeakEventListener<MapView, INotifyPropertyChanged, object, PropertyChangedEventArgs>(this, newValue)
				{
					OnEventAction = (instance, sender, eventArgs) => instance.BackgroundGrid_PropertyChanged(sender),
					OnDetachAction = (instance, originalSource, weakEventListener) => originalSource.PropertyChanged -= weakEventListener.OnEvent
				};
				newValue.PropertyChanged += _backgroundGridWeakEventListener.OnEvent;
			}
		}

		private void BackgroundGrid_PropertyChanged(object sender)
		{
			var bg = sender as BackgroundGrid;
			if (bg != null)
			{
				// The grid's core object is reassigned so the core view picks up the changed
				// property.
				CoreReference.BackgroundGrid = bg.CoreBackgroundGrid;
			}
		}

		/*
		 * Autogenerated wrapper for optional property Grid.
		 * Implementation of optional property Grid on the MapView class.
		 */
		private Grid _grid;

		/// <summary>
		/// Gets or sets the grid. Use this to update or remove the grid type and its properties.
		/// </summary>
		public Grid Grid
		{
			get { return _grid; }
			set { UpdateGrid(_grid, value); OnPropertyChanged(nameof(Grid)); }
		}

		private void UpdateGrid(Grid oldValue, Grid newValue)
		{
			/*
			 * Update the property on the CoreGridable instance.
			 */
			CoreReference.Grid = newValue?.CoreGrid;

			/*
			 * Update the property on the actual instance.
			 */
			_grid = newValue;
		}

		private SketchEditor _sketchEditor;

		/// <summary>
		/// Gets or sets the sketch editor.
		/// </summary>
		/// <value>The sketch editor.</value>
		public SketchEditor SketchEditor
		{
			get { return _sketchEditor; }
			set
			{
				// Cause any references to this sketch editor to be removed.
				if (_sketchEditor != null) _sketchEditor.MapView = null;
				_sketchEditor = value;
				// Ensure any new sketch editor has a reference to this instance.
				if (_sketchEditor != null) _sketchEditor.MapView = this;
				OnPropertyChanged(nameof(SketchEditor));
			}
		}

		private MapViewInteractionOptions _interactionOptions;

		/// <summary>
		/// Gets or sets the keyboard, mouse and gesture interaction options for the control.
		/// </summary>
		public MapViewInteractionOptions InteractionOptions
		{
			get { return _interactionOptions; }
			set
			{
				_interactionOptions = value;
				// The public property may hold null, but handlers read CurrentInteractionOptions,
				// which falls back to a default instance and so is never null.
				CurrentInteractionOptions = value ?? new MapViewInteractionOptions();
				OnPropertyChanged(nameof(InteractionOptions));
			}
		}

		/* IMapView API explicit implementation. */
		void IMapView.RefreshSketchOverlay()
		{
			RefreshSketchOverlay();
		}

		double IMapView.GetScaleFactor()
		{
			return GetScaleFactor();
		}

		MapPoint IMapView.ScreenToLocation(float x, float y)
		{
			return ScreenToLocation(new PointF(x, y));
		}

		Task<IdentifyGraphicsOverlayResult> IMapView.IdentifyGraphicsOverlayAsync(GraphicsOverlay overlay, float x, float y, double tolerance, bool popups, int count)
		{
			return IdentifyGraphicsOverlayAsync(overlay, new PointF(x, y), tolerance, popups, count);
		}

		GraphicsOverlay IMapView.SketchOverlay
		{
			get
			{
				return SketchOverlay;
			}
		}

		SpatialReference IMapView.SpatialReference
		{
			get
			{
				return SpatialReference;
			}
		}

		double IMapView.MapRotation
		{
			get
			{
				return MapRotation;
			}
		}

		bool IMapView.IsWrapAroundEnabled
		{
			get
			{
				return IsWrapAroundEnabled;
			}
		}

		private EventHandler<IGeoViewManipulationInputEventArgs> _mapViewPointerMoving;

		event EventHandler<IGeoViewManipulationInputEventArgs> IMapView.MapViewPointerMoving
		{
			add
			{
				_mapViewPointerMoving += value;
			}
			remove
			{
				_mapViewPointerMoving -= value;
			}
		}

		private EventHandler<IDeviceIndependentPointingDevice> _mapViewPointerReleased;

		event EventHandler<IDeviceIndependentPointingDevice> IMapView.MapViewPointerReleased
		{
			add
			{
				_mapViewPointerReleased += value;
			}
			remove
			{
				_mapViewPointerReleased -= value;
			}
		}
	}
}
