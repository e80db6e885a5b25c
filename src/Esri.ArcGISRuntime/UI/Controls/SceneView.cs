using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.GeoAnalysis;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Color = System.Drawing.Color;
using PointF = Android.Graphics.PointF;
using Size = System.Drawing.Size;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>Represents the visual display of a 3D ArcGIS scene.</summary>
    [Register("Esri.ArcGISRuntime.UI.Controls.SceneView")]
    public partial class SceneView : GeoView, ICoreCallback_SceneView_TotalMemoryRequestCallback
    {
        #region GetMemoryStuff

        /// <summary>
        /// Zero means "not yet computed". The setter cannot store 0 because it enforces the 256 MB
        /// minimum, so the getter recomputes only until the first value is stored.
        /// </summary>
        private static long s_memoryLimit = 0;

        /// <summary>
        /// 256 * 1024 * 1024 = 268,435,456 bytes. The setter rejects anything lower.
        /// </summary>
        private static long s_minMemoryLimit = 256*1024*1024;

        /// <summary>Gets or sets the maximum amount of memory, in bytes, that Android will allocate to SceneView.</summary>
        /// <value>The memory limit.</value>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when the specified memory limit is too low to be representative of a real device limit.</exception>
        /// <remarks>
        /// <para>By default the limit is the app's large memory class when that exceeds 1 GB. Otherwise it is 45 percent of the total device memory when that is below 1 GB, or 1 GB.</para>
        /// </remarks>
        public static long MemoryLimit
        {
            get
            {
                // The default is computed lazily on first read, which queries the Android activity
                // service through Application.Context.
                if (s_memoryLimit == 0)
                    InitializeMemoryLimit();
                return s_memoryLimit;
            }
            set
            {
                if (value < s_minMemoryLimit)
                    throw new ArgumentOutOfRangeException("MemoryLimit", Properties.Resources.GetString("SceneView_MemoryLimit_TooLow"));
                s_memoryLimit = value;
            }
        }

        // Sets MemoryLimit based on the current platform.
        private static void InitializeMemoryLimit()
        {
            var activityManager = (ActivityManager) Application.Context.GetSystemService("activity");
            var memoryInfo = new ActivityManager.MemoryInfo();
            activityManager.GetMemoryInfo(memoryInfo);

            // determine max global memory available per app
            const long BytesPerMegabyte = 1048576;
            // LargeMemoryClass is an int in megabytes. Multiplying by a long constant keeps the
            // result in 64 bits, so 2048 MB gives 2,147,483,648 bytes without overflow.
            var globalMemoryAvailable = activityManager.LargeMemoryClass*BytesPerMegabyte; // large memory class is reported in MB

            // determine max memory used by the device
            var deviceMemoryAvailable = (long) (MaxMemoryFactor*memoryInfo.TotalMem);

            // The app's large memory class wins when it exceeds 1 GB; for example, 2048 MB gives a
            // 2 GB limit. Otherwise a device with 2 GB total and a 512 MB class gets 0.45 * 2 GB,
            // about 966 MB. A 4 GB device with a 512 MB class gets 1 GB, since 45 percent there is
            // about 1.8 GB.
            if (globalMemoryAvailable > MinimumOptimalMemoryLimit)
            {
                s_memoryLimit = globalMemoryAvailable;
            }
            else if (deviceMemoryAvailable < MinimumOptimalMemoryLimit)
            {
                s_memoryLimit = deviceMemoryAvailable; // least of two or an app might get killed
            }
            else
            {
                s_memoryLimit = MinimumOptimalMemoryLimit;
            }
        }

#region Memory constants

        // 45 percent of device memory
        private const float MaxMemoryFactor = 0.45f;

        // 1,073,741,824
        private const long MinimumOptimalMemoryLimit = 1 * 1024 * 1024 * 1024;

#endregion

        #endregion


        #region Android constructors

        /// <summary>Initializes a new instance of <see cref="SceneView"/> in the specified Android <paramref name="context"/>.</summary>
        /// <param name="context">The Android context in which to create the <see cref="SceneView"/>.</param>
        public SceneView(Context context)
            : this(context, null) { }

 
        /// <summary>
        /// This is never null. It falls back to default options when InteractionOptions is set to
        /// null, so gesture code can read it without checks.
        /// </summary>
        private SceneViewInteractionOptions CurrentInteractionOptions { 
            get; 
            set; 
        } = new SceneViewInteractionOptions();


        /// <summary>Initializes a new instance of <see cref="SceneView"/> in the specified Android <paramref name="context"/>.</summary>
        /// <param name="context">The Android context in which to create the <see cref="SceneView"/>.</param>
        /// <param name="attr">An interface to a collection of attributes (as defined in xml) that are associated with this <see cref="SceneView"/> instance.</param>
        public SceneView(Context context, IAttributeSet attr)
            : base(CreateCoreSceneView(), context, attr)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor wraps an existing Java object and does not run Initialize.
        /// </summary>
        internal SceneView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing Scene detaches the core scene through the setter before the base
                // disposes the view.
                Scene = null;
            }
            base.Dispose(disposing);
        }

        /// <summary></summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // In design mode the base measurement stands unchanged.
            if (Internal.DesignTime.IsDesignMode)
                return;

            // Measure the children, so they will position and measure themselves according to their corresponding layout properties.
            for (int i = 0; i < this.ChildCount; i++)
            {
                // Only GLSurfaceView children are measured; other children are not measured here.
                if (GetChildAt(i) is GLSurfaceView)
                    this.MeasureChild(GetChildAt(i), widthMeasureSpec, heightMeasureSpec);
            }

            // Determine how big this control has to be if the children are set to wrap_content, fill_parent, or a specific value.
            int desiredWidth = this.PaddingLeft + this.PaddingRight;
            int desiredHeight = this.PaddingTop + this.PaddingBottom;

            // The desired size is padding only. With wrap_content (AT_MOST 1080) and 20 px of
            // padding the view measures 20; with an exact spec it takes the spec size.
            int width = ResolveSize(desiredWidth, widthMeasureSpec);
            int height = ResolveSize(desiredHeight, heightMeasureSpec);

            // Finally, set the calculated layout dimensions.
            this.SetMeasuredDimension(width, height);
        }

        /// <summary></summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            if (Internal.DesignTime.IsDesignMode)
                return;

            // Assign child's position within this view using bounding box of given coordinates and the control's current padding.
            for (int i = 0; i < this.ChildCount; i++)
            {
                View child = this.GetChildAt(i);
                if (child is GLSurfaceView)
                {
                    // The surface is placed at the padding offset with its measured size.
                    child.Layout(this.PaddingLeft, this.PaddingTop, this.PaddingLeft + child.MeasuredWidth, this.PaddingTop + child.MeasuredHeight);
                }
            }
        }

        /// <summary>
        /// The core calls this when it needs its memory budget. The value is always at least 256 MB
        /// or a positive computed default, so the cast to UInt64 keeps its value.
        /// </summary>
        void ICoreCallback_SceneView_TotalMemoryRequestCallback.TotalMemoryRequestCallback()
        {
            CoreReference.SetTotalMemory((UInt64)MemoryLimit);
        }

        #endregion

        // Keyboard navigation speeds
        private const double PanSpeed = 1;
        private const double RotateSpeed = 20;

        /// <summary>
        /// Arrows move, A/D turn, W/S pitch and U/J change altitude. Only these keys start repeat
        /// tracking.
        /// </summary>
        private static string[] s_ContinuousKeys = new string[] { "Left", "Right", "Up", "Down", "A", "S", "D", "W", "U", "J" };

        /// <summary></summary>
        internal override bool OnGeoViewKeyDown(string keyName, bool isRepeat, TimeSpan totalDuration, TimeSpan timeSinceLastRepeat, out bool startTracking)
        {
            startTracking = false;

            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null)
                return false;

            // One-shot keys act only on the initial press. They are checked in this order, so with
            // N and P both held only the heading is reset.
            if (!isRepeat)
            {
                if (DeviceInteractionHandler.IsKeyPressed("N"))
                {
                    // Reset heading to north
                    using (var currentViewpointCamera = CoreReference.GetCurrentViewpointCamera())
                    {
                        using (var cameraToSetToViewpoint = currentViewpointCamera.RotateTo(0, currentViewpointCamera.Pitch, currentViewpointCamera.Roll))
                        {
                            // Use SetViewpointCameraAsync to animate heading change
                            CoreReference.SetViewpointCameraAsync(cameraToSetToViewpoint);
                            return true;
                        }
                    }
                }
                if (DeviceInteractionHandler.IsKeyPressed("P"))
                {
                    // Reset pitch to nadir
                    using (var currentViewpointCamera = CoreReference.GetCurrentViewpointCamera())
                    {
                        using (var cameraToSetToViewpoint = currentViewpointCamera.RotateTo(currentViewpointCamera.Heading, 0, currentViewpointCamera.Roll))
                        {
                            // Use SetViewpointCameraAsync to animate pitch change
                            CoreReference.SetViewpointCameraAsync(cameraToSetToViewpoint);
                            return true;
                        }
                    }
                }
                if (DeviceInteractionHandler.IsKeyPressed("Add"))
                {
                    CoreReference.InteractionZoomInAnimated(GetCenterOfView(), CurrentInteractionOptions.ZoomFactor);
                    return true;
                }
                if (DeviceInteractionHandler.IsKeyPressed("Subtract"))
                {
                    CoreReference.InteractionZoomOutAnimated(GetCenterOfView(), CurrentInteractionOptions.ZoomFactor);
                    return true;
                }
                // The first press of a continuous key only starts tracking and moves nothing.
                // Movement happens on later repeats, which carry an elapsed time.
                if (s_ContinuousKeys.Contains(keyName))
                {
                    return startTracking = true;
                }
            }
            // Once repeat navigation is running, any later key-down counts as a repeat. A second
            // continuous key pressed mid-move joins the movement at once instead of waiting for
            // its own repeat.
            isRepeat |= isRepeatNavigating;

            // Process continuous keyboard input for heading and pitch
            if (!s_ContinuousKeys.Contains(keyName) || !isRepeat)
                return false;

            double zoom = 0;
            double pitch = 0;
            double heading = 0;
            double moveForward = 0;
            double strafe = 0;

            // Calculate inputs
            // Heading and pitch
            if (DeviceInteractionHandler.IsKeyPressed("A"))
                heading -= RotateSpeed;
            if (DeviceInteractionHandler.IsKeyPressed("D"))
                heading += RotateSpeed;
            if (DeviceInteractionHandler.IsKeyPressed("W"))
                pitch += RotateSpeed;
            if (DeviceInteractionHandler.IsKeyPressed("S"))
                pitch -= RotateSpeed;

            // Zoom
            if (DeviceInteractionHandler.IsKeyPressed("U"))
                zoom += 1;
            if (DeviceInteractionHandler.IsKeyPressed("J"))
                zoom -= 1;

            // Move forward and strafe
            if (DeviceInteractionHandler.IsKeyPressed("Up"))
                moveForward += 1;
            if (DeviceInteractionHandler.IsKeyPressed("Down"))
                moveForward -= 1;
            if (DeviceInteractionHandler.IsKeyPressed("Left"))
                strafe -= 1;
            if (DeviceInteractionHandler.IsKeyPressed("Right"))
                strafe += 1;

            // Combine
            // Only perform moves when the time elapsed since the last update is > 0
            if (timeSinceLastRepeat.Ticks > 0)
            {
                var millisecondsSinceLastRepeat = timeSinceLastRepeat.TotalMilliseconds;
                if (millisecondsSinceLastRepeat > 0)
                {
                    // Each step below builds a new camera from the previous one and disposes the
                    // previous one. The final camera is disposed only after it has been handed to
                    // the core.
                    CoreCamera camera = CoreReference.GetCurrentViewpointCamera();
                    
                    // Key rates are per second and are scaled by the elapsed time. With
                    // RotateSpeed 20 and 50 ms since the last repeat, heading changes by 20 * 0.05
                    // = 1 degree.
                    var deltaTimeSeconds = 0.001 * millisecondsSinceLastRepeat;
                    if (pitch != 0 || heading != 0)
                    {
                        using (var previous = camera)
                            camera = camera.RotateTo(camera.Heading + heading * deltaTimeSeconds, camera.Pitch + pitch * deltaTimeSeconds, camera.Roll);
                    }
                    if (moveForward != 0)
                    {
                        // Forward motion temporarily sets pitch to 90 so the move stays level,
                        // then restores the pitch. The arguments in the final RotateTo still read
                        // the camera from before this step, because the assignment happens only
                        // after the whole chain is evaluated. The distance scales with altitude:
                        // at Z = 10,000 over 0.05 s, the camera moves 500 units.
                        using (var previous = camera)
                            camera = camera.RotateTo(camera.Heading, 90, camera.Roll)
                                        .MoveForward(camera.Location.Z * (moveForward * deltaTimeSeconds))
                                        .RotateTo(camera.Heading, camera.Pitch, camera.Roll);
                    }
                    if (strafe != 0)
                    {
                        // Strafing works like forward motion, but turns 90 degrees right before
                        // moving and then restores the original heading and pitch. A negative
                        // strafe moves left.
                        using (var previous = camera)
                            camera = camera.RotateTo(camera.Heading + 90, 90, camera.Roll)
                                        .MoveForward(camera.Location.Z * (strafe * deltaTimeSeconds))
                                        .RotateTo(camera.Heading, camera.Pitch, camera.Roll);
                    }
                    if (zoom != 0)
                    {
                        // Altitude changes in proportion to itself. At Z = 10,000 with U held for
                        // 0.05 s, Z becomes 10,500; with J held, it becomes 9,500.
                        using (var previous = camera)
                            camera = camera.MoveTo(new CorePoint(camera.Location.X, camera.Location.Y, camera.Location.Z + camera.Location.Z * zoom * deltaTimeSeconds));
                    }
                    // This flag stays set until a key-up finds no continuous key held. While it is
                    // set, the core stays in interacting mode.
                    isRepeatNavigating = true;
                    CoreReference.IsInteracting = true;
                    // The camera is applied immediately, without animation, so repeated key events
                    // give smooth stepping.
                    CoreReference.SetViewpointCamera(camera);
                    camera.Dispose();
                }
            }
            // Repeats of continuous keys are reported as handled even when no time has elapsed and
            // nothing moved.
            return true;
        }

        private bool isRepeatNavigating = false;

        /// <summary></summary>
        internal override bool OnGeoViewKeyUp(string keyName)
        {
            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null)
                return false;

            const bool handled = true;
            var isRepeatableKey = s_ContinuousKeys.Contains(keyName);
            if (isRepeatableKey && isRepeatNavigating)
            {
                // The key being released is no longer reported as pressed. Navigation stops only
                // when none of the continuous keys remain held.
                var noKeysPressed = !s_ContinuousKeys.Where(s => DeviceInteractionHandler.IsKeyPressed(s)).Any();
                if (noKeysPressed && isRepeatNavigating)
                {
                    isRepeatNavigating = false;
                    CoreReference.IsInteracting = false;
                }
                return handled;
            }
            // Keys outside the continuous set, or released while not navigating, go to the base
            // view.
            return base.OnGeoViewKeyUp(keyName);
        }

#region Mouse

        /// <summary></summary>
        internal override bool OnGeoViewDoubleTapped(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null)
                return false;

            // Let the base view handle the double tap first
            var handled = base.OnGeoViewDoubleTapped(screenLocation, device);
            // The base view gets the double tap first. The zoom runs only if the base left it
            // unhandled and zooming is allowed; Control held zooms out instead of in.
            if (!handled && CurrentInteractionOptions.CanZoom)
            {
                if (DeviceInteractionHandler.IsModifierKeyPressed("Control"))
                {
                    CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
                }
                else
                {
                    CoreReference.InteractionZoomInAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
                }
                handled = true;
            }
            return handled;
        }

        /// <summary></summary>
        internal override bool OnGeoViewTwoFingerTap(PointF screenLocation)
        {
            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null || !CurrentInteractionOptions.CanZoom)
                return false;

            CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
            return true;
        }

        /// <summary></summary>
        internal override bool OnGeoViewPointerDown()
        {
            // Any running flick stops as soon as a pointer touches down, before the base handles
            // the press.
            CoreReference.InteractionCancelFlick();
            return base.OnGeoViewPointerDown();
        }

        /// <summary></summary>
        internal override bool OnGeoViewPointerWheel(PointF screenLocation, double rollAmount, DeviceIndependentPointingDevice device)
        {
            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null || !CurrentInteractionOptions.CanMouseWheelZoom || rollAmount == 0)
                return false;

            // If the wheel direction is reversed, negate the roll amount.
            if (CurrentInteractionOptions.WheelZoomDirection == WheelZoomDirection.Reversed)
                rollAmount *= -1;

            // A full notch zooms by one animated step. A fractional roll gives a partial factor:
            // with ZoomFactor 2 and roll 0.5, Math.Pow(2.5, 0.5) is about 1.58; with roll -0.5 it
            // is about 0.63.
            if (rollAmount >= 1)
            {
                CoreReference.InteractionZoomInAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
            }
            else if (rollAmount <= -1)
            {
                CoreReference.InteractionZoomOutAnimated(TransformToDrawSurface(screenLocation), CurrentInteractionOptions.ZoomFactor);
            }
            else
            {
                // Use the partial roll amount to add a fraction of a zoom factor; this gives the user feedback that
                // they are causing a zoom by rolling the wheel.
                // Also, reset the origin when the user moves the mouse from the origin or when they move the first time.
                if (!_isOriginSet || _lastWheelLocation != screenLocation)
                {
                    // The zoom origin follows the pointer, so partial wheel zooms centre on the
                    // current location.
                    CoreReference.InteractionSetOrigin(TransformToDrawSurface(screenLocation));
                    _lastWheelLocation = screenLocation;
                    _isOriginSet = true;
                }
                CoreReference.InteractionUpdateZoomToOrigin(Math.Pow(CurrentInteractionOptions.ZoomFactor + 0.5, rollAmount));
            }
            return true;
        }

        // Track the last wheel location to detect when the zoom origin must be reset.
        private PointF _lastWheelLocation;

        // Track the current number of pointers during each manipulation.
        private double _currentPointerCount = 0;

        // Track whether the origin has been set in this manipulation.
        private bool _isOriginSet;

        // Determines what type of multi-touch manipulation to handle.
        private MultitouchManipulationType _currentMultitouchType = MultitouchManipulationType.None;

        // The multi-touch types supported by the SceneView.
        private enum MultitouchManipulationType
        {
            None,
            HeadingPitch,
            RotatePinchZoom
        }

        // Track the cumulative changes to distinguish 2finger pitch vs. pan/zoom/rotate.
        private double _cumulativeZoomFactor = 0;
        private double _cumulativeRotation = 0;
        private double _cumulativeTranslationX = 0;
        private double _cumulativeTranslationY = 0;

        /// <summary></summary>
        internal override bool OnGeoViewManipulationDelta(PointF origin, PointF screenLocation, double translateX, double translateY, double scale, double rotation, bool isFlick, DeviceIndependentPointingDevice device)
        {
            // Ignore input if the Scene is not loaded.
            if (SpatialReference == null)
                return false;

            // A flick reports unhandled so the computed flick keeps being applied. It is activated
            // only when IsFlickEnabled is set.
            if (isFlick)
            {
                // Activate the flick if supported.
                if (CurrentInteractionOptions.IsFlickEnabled)
                    CoreReference.InteractionActivateFlick();
                // Return false so the computed flick gesture keeps being applied.
                return false;
            }

            // If the pointer count changes, reset the gesture when beginning or ending a gesture with one finger.
            if (_currentPointerCount != device.PointerCount)
            {
                // The origin moves to the new pointer centre whenever the number of pointers
                // changes.
                CoreReference.InteractionSetOrigin(TransformToDrawSurface(origin));
                _isOriginSet = true;
                // Classification resets only when a gesture starts or ends with one pointer. Going
                // from two to three pointers keeps the current type. The pointer count starts at
                // 0, so the first delta always sets the origin.
                if (_currentPointerCount == 1 || device.PointerCount == 1)
                {
                    _currentMultitouchType = MultitouchManipulationType.None;
                    _cumulativeTranslationX = 0;
                    _cumulativeTranslationY = 0;
                    _cumulativeRotation = 0;
                    _cumulativeZoomFactor = 0;
                }
                _currentPointerCount = device.PointerCount;
            }

            // Ignore input when interaction is disabled.
            var performPanZoom = (translateX != 0 || translateY != 0 || rotation != 0 || (scale != 1 && scale != 0)) && CurrentInteractionOptions.IsEnabled;

            if (performPanZoom)
            {
                // In the event the origin was not set, set it before applying the next delta
                if (!_isOriginSet)
                {
                    CoreReference.InteractionSetOrigin(TransformToDrawSurface(origin));
                    _isOriginSet = true;
                }

                // Enable interacting mode on the map to allow the renderer to prepare any interaction optimizations
                CoreReference.IsInteracting = true;

                if (device.PointerCount > 1)
                {
                    // Check the manipulation type and get out if no action is performed.
                    UpdateCurrentMultitouchManipulationType(origin, translateX, translateY, scale, rotation);
                    // While the type is undecided, deltas are only accumulated and nothing moves.
                    // Returning false reports the delta as unhandled.
                    if (_currentMultitouchType == MultitouchManipulationType.None)
                        return false;

                    // Pan corresponds to the center point between the two fingers
                    if (translateX != 0 || translateY != 0)
                    {
                        if (_currentMultitouchType == MultitouchManipulationType.RotatePinchZoom)
                        {
                            // Pan requires zoom
                            if (CurrentInteractionOptions.CanZoom)
                            {
                                // The totals built up while the gesture type was undecided are
                                // added here, so movement from that phase is not lost.
                                CoreReference.InteractionUpdatePanOrigin(translateX + _cumulativeTranslationX,
                                                                         translateY + _cumulativeTranslationY);
                            }
                        }
                        else if (_currentMultitouchType == MultitouchManipulationType.HeadingPitch)
                        {
                            // Vertical drag adjusts pitch
                            // translateY corresponds to vertical movement --> pitch control
                            var height = 480;
                            // A fixed height of 480 maps vertical drag to pitch. A 48 px drag
                            // gives 48 * 90 / 480 = 9, applied as a pitch change of -9 degrees.
                            var yChangeToScreenRatio = translateY * 90 / height;
                            var pitch = -1 * yChangeToScreenRatio;
                            CoreReference.InteractionUpdateRotateAroundOrigin(0, pitch);
                        }
                    }

                    // Rotation applies only in rotate/pinch/zoom mode; a two-finger heading/pitch
                    // drag ignores it.
                    if (rotation != 0 && _currentMultitouchType == MultitouchManipulationType.RotatePinchZoom)
                    {
                        // Rotate about the focus point
                        CoreReference.InteractionUpdateRotateAroundOrigin(rotation + _cumulativeRotation, 0);
                    }
                    // A scale of 0 or 1 means no zoom. Zoom also requires CanZoom.
                    if (scale != 1 && scale != 0 && _currentMultitouchType == MultitouchManipulationType.RotatePinchZoom && CurrentInteractionOptions.CanZoom)
                    {
                        // Zoom requires focus point
                        CoreReference.InteractionUpdateZoomToOrigin(scale + _cumulativeZoomFactor);
                    }

                    // Reset cumulative values now that they have been applied
                    _cumulativeTranslationX = 0;
                    _cumulativeTranslationY = 0;
                    _cumulativeRotation = 0;
                    _cumulativeZoomFactor = 0;

                    return true;
                }

                if (translateX != 0 || translateY != 0)
                {
                    // A single pointer pans; the right mouse button rotates instead.

                    switch (device.PointingDeviceButton)
                    {
                        // A middle-button drag is ignored but is still reported as handled through
                        // performPanZoom.
                        case DeviceIndependentPointingDevice.Button.Middle:
                            break;

                        case DeviceIndependentPointingDevice.Button.Right:
                            // Convert drag pixels into percentage of rotation.
                            const double degreeMultiplierHorizontal = 360.0 / 2000.0;
                            // Right-button drag maps 2000 px horizontally to 360 degrees and 1500
                            // px vertically to 180 degrees. A 100 px drag right gives -18 degrees
                            // of heading.
                            const double degreeMultiplierVertical = 180.0 / 1500.0;
                            CoreReference.InteractionUpdateRotateAroundOrigin(-translateX * degreeMultiplierHorizontal, -translateY * degreeMultiplierVertical);
                            break;

                        default:
                            CoreReference.InteractionUpdatePanOrigin(translateX, translateY);
                            break;
                    }
                }
            }
            // This is true whenever any delta was present and interaction is enabled, even if no
            // single-pointer action ran.
            return performPanZoom;
        }

        // update _currentMultitouchType:

        private void UpdateCurrentMultitouchManipulationType(PointF screenLocation, double translateX, double translateY, double scale, double rotation)
        {
            // Don't change the manipulation if one has already been determined.
            if (_currentMultitouchType != MultitouchManipulationType.None)
                return;
            _cumulativeTranslationX = _cumulativeTranslationX + translateX;
            _cumulativeTranslationY = _cumulativeTranslationY + translateY;
            // Subtracting 1 makes an unchanged scale contribute nothing. Two deltas of scale 1.03
            // total 0.06, which does not pass the threshold; a third, giving 0.09, switches to
            // pinch-zoom.
            _cumulativeZoomFactor = _cumulativeZoomFactor + scale - 1;
            _cumulativeRotation = _cumulativeRotation + rotation;
            // Use 6% of a zoom factor change as the threshold before changing modes.
            const double zoomFactorChangeThreshold = .06;
            // Use 6 degrees of rotation as the threshold before changing modes.
            const double rotationChangeThreshold = 6.0;

            // Threshold to ignore mode change due to small amounts of drag during a pinch.
            // Scaled by the display scale factor.
            var panZoomThreshold = 25.0;
            // The 25 px drag threshold grows with the display scale factor; at a factor of 2 it is
            // 50 px.
            panZoomThreshold *= GeoView.GetScaleFactor();

            // Zoom and rotation are checked first, so they take precedence over drag when both
            // pass their thresholds.
            if (Math.Abs(_cumulativeZoomFactor) > zoomFactorChangeThreshold || Math.Abs(_cumulativeRotation) > rotationChangeThreshold)
            {
                // Change of zoom factor or rotation means pinch-zoom
                _currentMultitouchType = MultitouchManipulationType.RotatePinchZoom;
            }
            else if ((Math.Abs(_cumulativeTranslationX + _cumulativeTranslationY) > panZoomThreshold))
            {
                // X and Y are summed with their signs before taking the absolute value. A drag of
                // +30 in X and -30 in Y totals 0 and does not select this mode.
                _currentMultitouchType = MultitouchManipulationType.HeadingPitch;
            }

            if (_currentMultitouchType != MultitouchManipulationType.None && !_isOriginSet)
            {
                CoreReference.InteractionSetOrigin(TransformToDrawSurface(screenLocation));
                _isOriginSet = true;

                // We have skipped already doing 1 pan/zoom/rotate in this manipulation because we
                // were trying to determine whether we were doing heading/pitch vs. zoom/pan/rotate.
                _cumulativeZoomFactor++;
            }
        }

        /// <summary></summary>
        internal override void OnGeoViewManipulationComplete(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            // Disable interacting mode to allow the renderer to perform its final output at high quality
            CoreReference.IsInteracting = false;
            // The pointer count is kept between gestures, so the origin for the next gesture is
            // set through the _isOriginSet check before its first pan or zoom.
            _isOriginSet = false;
            _currentMultitouchType = MultitouchManipulationType.None;
            _cumulativeTranslationX = 0;
            _cumulativeTranslationY = 0;
            _cumulativeRotation = 0;
            _cumulativeZoomFactor = 0;
            base.OnGeoViewManipulationComplete(screenLocation, device);
        }

#endregion

#region Viewpoint

        /// <summary>Immediately sets the <see cref="SceneView"/> to the specified <see cref="Mapping.Camera"/>.</summary>
        /// <param name="camera">The camera with which to set the <see cref="SceneView"/>.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when <paramref name="camera"/> is <see langword="null"/>.</exception>
        /// <since>10.2.1</since>
        public void SetViewpointCamera(Mapping.Camera camera)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
            CoreReference.SetViewpointCamera(camera.CoreCamera);
        }
        /// <summary>Asynchronously animates the <see cref="SceneView"/> to a specified camera and viewpoint <see cref="TimeSpan"/>.</summary>
        /// <param name="camera">The camera to use when setting the <see cref="SceneView"/>.</param>
        /// <param name="duration">The length of time for the operation to take.</param>
        /// <returns>A task that resolves to a bool indicating the success or failure of the set operation.</returns>
        public Task<bool> SetViewpointCameraAsync(Mapping.Camera camera, TimeSpan duration)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
            // The duration is passed to the core as float seconds; 1.5 s becomes 1.5f.
            return CoreReference.SetViewpointCameraAsync(camera.CoreCamera, (float)duration.TotalSeconds).AsTask();
        }

        /// <summary>Sets the viewpoint camera geo element to the specified value.</summary>
        /// <param name="camera">The camera geometry to use when setting the scene view.</param>
        /// <returns>A task that represents a boolean value that is true if the operation is successful.</returns>    
        public Task<bool> SetViewpointCameraAsync(Mapping.Camera camera)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
            return CoreReference.SetViewpointCameraAsync(camera.CoreCamera).AsTask();
        }

        /// <summary></summary>
        public override void CancelSetViewpointOperations()
        {
            // This stops a flick, then re-applies the current camera to end any running animation.
            // Exceptions from the core are ignored, so cancelling never throws.
            DeviceInteractionHandler?.CancelFlick();
            if (CoreReference != null)
            {
                try
                {
                    using (var currentViewpointCamera = CoreReference.GetCurrentViewpointCamera())
                    {
                        CoreReference.SetViewpointCamera(currentViewpointCamera);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

#endregion

#region Properties

        internal override void OnRaiseViewpointChanged()
        {
            base.OnRaiseViewpointChanged();
            // Camera is rebuilt from the core on every read, so it is announced as changed with
            // every viewpoint change.
            OnPropertyChanged("Camera");
        }

        /// <summary>Gets or sets the scene displayed in this <see cref="SceneView"/>.</summary>
        /// <value>The <see cref="Mapping.Scene"/> to display.</value>
        [TypeConverter(typeof(SceneConverter))]
        public Mapping.Scene Scene
        {
            get
            {
                return _scene;
            }
            set
            {
                // The core scene is replaced before the field is updated. If the core assignment
                // throws, _scene keeps the old value and no change is raised.
                if (_scene != value)
                {
                    UpdateCoreSceneOnScenePropertyChanged(_scene, value);
                    _scene = value;
                    OnPropertyChanged("Scene");
                }
            }
        }
        private Mapping.Scene _scene;

        private void UpdateCoreSceneOnScenePropertyChanged(Mapping.Scene oldScene, Mapping.Scene newScene)
        {
            // In design mode the scene is only stored and never reaches the core view, which is
            // null there.
            if (!DesignTime.IsDesignMode)
            {
                if (newScene != null)
                {
                    try
                    {
                        CoreReference.Scene = newScene.CoreScene;
                    }
                    catch
                    {
                        throw;
                    }
                }
                else
                    CoreReference.Scene = null;
            }
        }

        /// <summary>Gets or sets the collection of analysis overlays.</summary>
        /// <value>The collection of analysis overlays for the sceneview.</value>
        public AnalysisOverlayCollection AnalysisOverlays
        {
            get
            {
                return _analysisOverlays;
            }
            set
            {
                if (_analysisOverlays != value)
                {
                    var oldValue = _analysisOverlays;
                    _analysisOverlays = value;
                    OnAnalysisOverlaysChanged(this, value, oldValue);
                }
            }
        }
        private AnalysisOverlayCollection _analysisOverlays;
         
        private static void OnAnalysisOverlaysChanged(SceneView sceneView, AnalysisOverlayCollection newOverlays, AnalysisOverlayCollection oldOverlays)
        {
            if (DesignTime.IsDesignMode)
                return;

            // The core collection is reassigned only when it differs; a null collection clears it
            // in the core.
            if (sceneView.CoreReference.AnalysisOverlays != newOverlays?.CoreReference)
                sceneView.CoreReference.AnalysisOverlays = newOverlays?.CoreReference;

            sceneView.OnPropertyChanged("AnalysisOverlays");
        }

        /// <summary>Gets or sets the collection of image overlays.</summary>
        /// <value>The collection of image overlays for the sceneview.</value>
        public ImageOverlayCollection ImageOverlays
        {
            get
            {
                return _imageOverlays;
            }
            set
            {
                if (_imageOverlays != value)
                {
                    var oldValue = _imageOverlays;
                    _imageOverlays = value;
                    OnImageOverlaysPropertyChanged(this, value, oldValue);
                }
            }
        }
        private ImageOverlayCollection _imageOverlays;

        private static void OnImageOverlaysPropertyChanged(SceneView sceneView, ImageOverlayCollection newImageOverlays, ImageOverlayCollection oldImageOverlays)
        {
            if (DesignTime.IsDesignMode)
                return;

            if (sceneView.CoreReference.ImageOverlays != newImageOverlays?.CoreReference)
                sceneView.CoreReference.ImageOverlays = newImageOverlays?.CoreReference;

            sceneView.OnPropertyChanged("ImageOverlays");
        }

        /// <summary>Gets the current camera geometry.</summary>
        /// <value>The current camera.</value>
        /// <since>10.2.1</since>
        public Mapping.Camera Camera
        {
            get
            {
                // Each read creates a new Camera wrapper around the core's current camera.
                return Mapping.Camera.CreateFromCore(CoreReference.GetCurrentViewpointCamera());
            }
        }

        /// <summary>Gets the scene's current field of view.</summary>
        /// <value>
        /// The full field of view of a camera is measured perpendicular to the camera view direction.
        /// This full angle is twice the field of view angle measured between the camera view direction.
        /// </value>
        public double FieldOfView
        {
            get
            {
                return CoreReference.FieldOfView;
            }
        }

        /// <summary>Gets the scene view's current field of view distortion ratio in the x direction.</summary>
        /// <value>
        /// <para>The value is the amount that objects at other view frustum cross-sections appear to be smaller than objects at the central view frustum cross-section.
        /// </para>
        /// </value>
        public double FieldOfViewDistortionRatio
        {
            get
            {
                return CoreReference.FieldOfViewDistortionRatio;
            }
        }

        private CameraController _cameraController;

        /// <summary>Get or set the camera controller for the scene view.</summary>
        /// <value>The camera controller.</value>
        public CameraController CameraController
        {
            get
            {
                return _cameraController;
            }
            set
            {
                // A null value installs a new GlobeCameraController in the core, but the getter
                // then returns null.
                var cameraController = value ?? new GlobeCameraController();
                CoreReference.CameraController = cameraController.CoreCameraController;
                _cameraController = value;
                OnPropertyChanged("CameraController");
            }
        }

        private void InitializeCameraController()
        {
            // The core's existing controller is wrapped, so the getter is not null before the
            // first set.
            _cameraController = CameraController.CreateFromCore(CoreReference.CameraController);
        }

        /// <summary>Gets or sets the atmosphere effect to be used when rendering the scene.</summary>
        /// <value>The atmosphere effect to use when rendering the scene.</value>
        public AtmosphereEffect AtmosphereEffect
        {
            get
            {
                return CoreReference.AtmosphereEffect;
            }
            set
            {
                CoreReference.AtmosphereEffect = value;
                OnPropertyChanged("AtmosphereEffect");
            }
        }

        /// <summary>Gets or sets the sun lighting mode when rendering the scene.</summary>
        /// <value>The sun lighting mode to use when rendering the scene.</value>
        public LightingMode SunLighting
        {
            get
            {
                return CoreReference.SunLighting;
            }
            set
            {
                CoreReference.SunLighting = value;
                OnPropertyChanged("SunLighting");
            }
        }

        /// <summary>Gets or sets the sun time when rendering the scene.</summary>
        /// <value>The sun time to use when rendering the scene.</value>
        public DateTimeOffset SunTime
        {
            get
            {
                return CoreReference.SunTime.ToDateTime();
            }
            set
            {
                CoreReference.SunTime = value.ToCoreDateTime(true);
                OnPropertyChanged("SunTime");
            }
        }

        /// <summary>Gets or sets the ambient light color applied when rendering the scene.</summary>
        /// <value>The ambient light color applied when rendering the scene.</value>
        public Color AmbientLightColor
        {
            get
            {
                return ColorUtils.FromCoreToPlatformColor(CoreReference.AmbientLightColor);
            }
            set
            {
                CoreReference.AmbientLightColor = value.FromColorToCore();
                OnPropertyChanged("AmbientLightColor");
            }
        }

        /// <summary>Gets or sets the space effect used when rendering the scene.</summary>
        /// <value>The space effect used when rendering the scene.</value>
        public SpaceEffect SpaceEffect
        {
            get
            {
                return CoreReference.SpaceEffect;
            }
            set
            {
                CoreReference.SpaceEffect = value;
                OnPropertyChanged("SpaceEffect");
            }
        }

#endregion


#region Scene InteractionOptions

        /// <summary>Gets or sets the gesture settings used by a <see cref="SceneView"/>.</summary>
        /// <value>The <see cref="SceneViewInteractionOptions">interaction options</see>, which defines the gesture settings of the <see cref="SceneView"/>.</value>
        /// <seealso cref="SceneViewInteractionOptions"/>
        public SceneViewInteractionOptions InteractionOptions
        {
            get { return _interactionOptions; }
            set
            {
                _interactionOptions = value;
                // The getter returns exactly what was set, including null. Gesture code uses the
                // non-null fallback instead.
                CurrentInteractionOptions = value ?? new SceneViewInteractionOptions();
                OnPropertyChanged("InteractionOptions");
            }
        }

        private SceneViewInteractionOptions _interactionOptions;
#endregion

        /// <summary>Converts a point on a screen to a point on the surface of the base scene.</summary>
        /// <param name="screenPoint">A point, in screen units, relative to the <see cref="SceneView"/></param>.
        /// <returns>The point, in map units, specified by <paramref name="screenPoint" />.</returns>
        public MapPoint ScreenToBaseSurface(PointF screenPoint)
        {
            // Android PointF is a class, so a null argument is possible and is rejected here.
            if (screenPoint == null)
                throw new ArgumentNullException("screenPoint");

            return MapPoint.CreateFromCore(CoreReference.ScreenToBaseSurface(TransformToDrawSurface(screenPoint)));
        }

        /// <summary>Returns the screen coordinate for the specified map point.</summary>
        /// <param name="location">The point in map coordinates to convert to screen coordinates.</param>
        /// <returns>The screen coordinate for the specified map point.</returns>
        /// <remarks>
        /// <para>When no screen location can be determined, a point with NaN coordinates is returned.
        /// </para>
        /// </remarks>
        public PointF LocationToScreen(MapPoint location)
        {
            LocationVisibility visibility;
            return LocationToScreen(location, out visibility);
        }

        /// <summary>Returns the screen coordinate for the specified map point.</summary>
        /// <param name="location">The point in map coordinates to convert to screen coordinates.</param>
        /// <param name="visibility">The visibility state of the location from the point of view of the camera.</param>
        /// <returns>The screen coordinate for the specified map point.</returns>
        /// <remarks>
        /// <para>When no screen location can be determined, a point with NaN coordinates is returned.
        /// Use <paramref name="visibility"/> to determine whether the resulting screen point is
        /// on screen, in front of the camera, clipped, or unknown.
        /// </para>
        /// </remarks>
        public PointF LocationToScreen(MapPoint location, out LocationVisibility visibility)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            var result = CoreReference.LocationToScreen(location.CorePoint);
            // With no core result, the visibility is Unknown and the point is NaN, NaN.
            if (result == null)
            {
                visibility = LocationVisibility.Unknown;
                return new PointF(float.NaN, float.NaN);
            }

            visibility = result.Visibility;
            return TransformFromDrawSurface(result.ScreenPoint);
        }

        /// <summary>Asynchronously returns the geometry for the specified <paramref name="screenPoint"/> in the drawing surface.</summary>
        /// <param name="screenPoint">The coordinate point of the <see cref="SceneView"/>.</param>
        /// <returns>A <see cref="System.Threading.Tasks.Task`1">Task</see> that resolves to a <see cref="MapPoint"/> that corresponds to the specified <paramref name="screenPoint"/>.</returns>
        /// <exception cref="System.ArgumentNullException">Occurs if <paramref name="screenPoint"/> is <see langword="null"/>.</exception>
        public async Task<MapPoint> ScreenToLocationAsync(PointF screenPoint)
        {
            if (screenPoint == null)
                throw new ArgumentNullException("screenPoint");

            // Because of ConfigureAwait(false), the rest of this method may run off the UI thread.
            var result = await CoreReference.ScreenToLocationAsync(TransformToDrawSurface(screenPoint)).AsTask<CorePoint>().ConfigureAwait(false);
            return MapPoint.CreateFromCore(result);
        }

        /// <summary>Sets the field of view angle in degrees for the scene view.</summary>
        /// <param name="angle">The angle of the field of view.</param>
        /// <since>10.2.1</since>
        public void SetFieldOfView(double angle)
        {
            CoreReference.SetFieldOfView(angle);
            OnPropertyChanged("FieldOfView");
            // Both properties are raised because the core may change the distortion ratio along
            // with the angle.
            OnPropertyChanged("FieldOfViewDistortionRatio");
        }

        /// <summary>Sets the field of view angle and field of view distortion ratio for the scene view.</summary>
        /// <param name="angle">The angle of the field of view.</param>
        /// <param name="distortionRatio">
        /// <para>
        /// The distortion ratio is the amount that objects at other view frustum cross-sections appear to be smaller than objects at the central view frustum cross-section.
        /// </para>
        /// </param>
        /// <since>10.2.1</since>
        public void SetFieldOfView(double angle, double distortionRatio)
        {
            CoreReference.SetFieldOfViewAndDistortionRatio(angle, distortionRatio);
            OnPropertyChanged("FieldOfView");
            OnPropertyChanged("FieldOfViewDistortionRatio");
        }

        /// <summary>
        /// Sets the field of view angle, aspect ratio, and distortion ratio for the scene view
        /// based on camera properties.
        /// </summary>
        /// <param name="xFocalLength">The focal length of the device camera along the x-axis.</param>
        /// <param name="yFocalLength">The focal length of the device camera along the y-axis.</param>
        /// <param name="xPrincipal">The point on the device camera's x-axis where the optical axis intersects the sensor. It is the center of the field of view.</param>
        /// <param name="yPrincipal">The point on the device camera's y-axis where the optical axis intersects the sensor. It is the center of the field of view.</param>
        /// <param name="xImageSize">The width of the image in pixels along the x-axis.</param>
        /// <param name="yImageSize">The height of the image in pixels along the y-axis.</param>
        /// <param name="deviceOrientation">The physical orientation of the device with respect to the world coordinate system.</param>
        /// <since>10.2.1</since>
        public void SetFieldOfView(float xFocalLength, float yFocalLength, float xPrincipal, float yPrincipal, float xImageSize, float yImageSize, DeviceOrientation deviceOrientation)
        {
            CoreReference.SetFieldOfViewFromLensIntrinsics(xFocalLength, yFocalLength, xPrincipal, yPrincipal, xImageSize, yImageSize, deviceOrientation);
            OnPropertyChanged("FieldOfView");
            OnPropertyChanged("FieldOfViewDistortionRatio");
        }

        internal RuntimeCoreNet.GeneratedWrappers.CoreSceneView CoreReference
        {
            // This is null in design mode, since CreateCoreSceneView returns null there.
            get { return (RuntimeCoreNet.GeneratedWrappers.CoreSceneView) CoreGeoView; }
        }

 
        private static RuntimeCoreNet.GeneratedWrappers.CoreSceneView CreateCoreSceneView()
        {
            // There is no application context while in the designer.
            if (Application.Context == null)
            {
                // A missing application context switches the whole process into design mode as a
                // side effect and yields no core view. CoreReference is then null.
                DesignTime.IsDesignMode = true;
                return null;
            }
            else
            {
                // The core view starts at 0 by 0 and gets its real size later through
                // ResizeCoreView.
                int width = 0;
                int height = 0;
                // Scale relative to the default DPI value (96)
                float dpiScale = GeoView.GetInitialDpi()/96.0f;
                // The DPI is scaled against 96; a 480 dpi device gives 5.0.
                CorePulseThread pulseThread = new CorePulseThread();
                return new CoreSceneView(width, height, dpiScale, pulseThread);
            }
        }

        /// <summary/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use SceneView(context) overload instead")]
        public SceneView()
            : base(CreateCoreSceneView())
        {
            Initialize();
        }

        private void Initialize()
        {
            // In design mode no callback is registered and the overlays, camera controller and
            // lighting defaults stay unset.
            if (DesignTime.IsDesignMode)
            {
                return;
            }

            // This lets the core request MemoryLimit through TotalMemoryRequestCallback.
            CoreReference.SetTotalMemoryCallback(this);

            // initialize definition defaults
            var sunTime = CoreReference.SunTime.ToDateTime();
            var ambientLightColor = ColorUtils.FromCoreToPlatformColor(CoreReference.AmbientLightColor);

            var analysisOverlays = new AnalysisOverlayCollection();
            var imageOverlays = ImageOverlayCollection.CreateFromCore(CoreReference.ImageOverlays);

            // The core's own defaults are written back through the setters so change notifications
            // fire. The image overlay collection wraps the core's existing one, so its setter
            // skips reassigning the core.
            SunTime = sunTime;
            AmbientLightColor = ambientLightColor;
            AnalysisOverlays = analysisOverlays;
            ImageOverlays = imageOverlays;
            InitializeCameraController();
        }

        internal override void ResizeCoreView(int width, int height)
        {
            CoreReference.Resize(width, height);
        }

        internal override Size GetCoreViewSize()
        {
            return new Size(CoreReference.Width, CoreReference.Height);
        }

        internal override Mapping.Layer FindLayerByCoreLayer(CoreLayer coreLayer)
        {
            if (coreLayer == null)
            {
                return null;
            }

            Mapping.Scene scene = Scene;
            if (scene == null)
            {
                return null;
            }

            // Layers are matched by core InstanceId rather than by reference, across AllLayers of
            // the current scene.
            return scene.AllLayers.FirstOrDefault(l => l.CoreLayer.InstanceId == coreLayer.InstanceId);
        }
    }
}
