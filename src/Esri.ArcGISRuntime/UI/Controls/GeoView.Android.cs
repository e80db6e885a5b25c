using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;

using RuntimeCoreNet = Esri.ArcGISRuntime.RuntimeCoreNet;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>
    /// Represents the base control that displays a map or a scene.
    /// </summary>
    public abstract class GeoView : ViewGroup,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_DrawRequested,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_NavigationChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_DrawStatusChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_LayerViewStateChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_SpatialReferenceChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_ViewpointChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_AttributionChanged,
        RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_TimeExtentChanged,
        IGeoView, INotifyPropertyChanged
    {
        #region Internal private members

        // Properties for attribution view
        private LinearLayout _attributionView;
        private TextView _poweredByEsriTextView;
        private TextView _esriAttributionTextView;
        private ImageView _previewImageView;
        // Properties for TextureView
        private TextureView mTextureView;
        private RenderingThread mRenderer;
        private Callout _callout;
        /// <summary>
        /// Shared by all instances. It is fetched in the static constructor and fetched again in
        /// GetDisplayMetrics while still null.
        /// </summary>
        private static IWindowManager s_windowManager;
        private CalloutStyle _calloutStyle;
        /// <summary>
        /// Last IsNavigating value that was reported, so PropertyChanged for IsNavigating is raised
        /// only when the value flips.
        /// </summary>
        private bool _lastIsNavigatingState;
        /// <summary>
        /// True only while the TimeExtent setter writes to the core. This keeps the core's change
        /// callback from clearing the value the setter is about to cache.
        /// </summary>
        private bool _suppressTimeExtentChangedEvent;
        private const string PoweredByString = "Powered by Esri";
        private readonly RuntimeCoreNet.GeneratedWrappers.CoreGeoView _coreReference;
        /// <summary>
        /// Assigned once, in the static constructor. It keeps its default value in design mode.
        /// </summary>
        private static readonly RuntimeCoreNet.GeneratedWrappers.CoreGraphicAPIType s_GraphicAPIType;
        private Esri.ArcGISRuntime.UI.GraphicsOverlayCollection _graphicsOverlays;

        /// <summary>
        /// The AndroidDeviceInteractionHandler associated with this view
        /// </summary>
        internal readonly UserInteractionHandler DeviceInteractionHandler;

        /// <summary>
        /// The three handlers below back the IGeoView events. They run only when the public events
        /// leave Handled false.
        /// </summary>
        private EventHandler<IGeoViewInputEventArgs> _geoViewDoubleTapped;
        private EventHandler<IGeoViewInputEventArgs> _geoViewTapped;
        private EventHandler<IGeoViewInputEventArgs> _geoViewDragCompleted;
        /// <summary>
        /// True while InitializeDependencyProperties copies values out of the core. Setters that
        /// check it do not write those values back.
        /// </summary>
        private bool _initializingDependencyProperties;
        private bool _lazySketchOverlayInitialized;
        private GraphicsOverlay _lazySketchOverlay;
        private PropertyChangedEventHandler _propertyChanged;
        private SpatialReference _spatialReference;
        private bool _spatialReferenceInitialized;
        /// <summary>
        /// Insets are stored as given, in pixels. UpdateViewInsets converts them to
        /// density-independent units for the core.
        /// </summary>
        private int _viewInsetsLeft;
        private int _viewInsetsTop;
        private int _viewInsetsRight;
        private int _viewInsetsBottom;
        private TimeExtent _lazyTimeExtent;
        private bool _lazyTimeExtentInitialized;
        private SelectionProperties _lazySelectionProperties;
        private bool _lazySelectionPropertiesInitialized;
        private ViewLabelProperties _lazyViewLabelProperties;
        /// <summary>
        /// Non-null while a debounced resize is pending.
        /// </summary>
        private Esri.ArcGISRuntime.Internal.DispatcherTimer _resizeDelayTimer;
        private bool _isManualRendering;

        /// <summary>
        /// Starts as Completed, so a first Completed status from the core raises no event.
        /// </summary>
        private RuntimeCoreNet.GeneratedWrappers.CoreDrawStatus _lastDrawStatus = RuntimeCoreNet.GeneratedWrappers.CoreDrawStatus.Completed;

        /// <summary>
        /// Guards the lazily created wrappers below. It is the same lock handed to RuntimeLazy and
        /// shared with subclasses.
        /// </summary>
        private protected object _thisLock = new object();

        #endregion // Internal private members

        #region Abstract members

        /// <summary>
        /// Cancels any pending set viewpoint operations.
        /// </summary>
        public abstract void CancelSetViewpointOperations();

        internal abstract Layer FindLayerByCoreLayer(RuntimeCoreNet.GeneratedWrappers.CoreLayer coreLayer);

        internal abstract void ResizeCoreView(int width, int height);

        /// <summary>
        /// Size of the core view in pixels. ResizeSurface treats Size.Empty as never sized.
        /// </summary>
        internal abstract System.Drawing.Size GetCoreViewSize();

        #endregion // Abstract members

        #region Constructors

        /// <summary>
        /// In edit mode this returns after adding the preview image, so the texture view, renderer,
        /// callout and attribution view stay null. The code below null-checks them for that reason.
        /// </summary>
        internal GeoView(RuntimeCoreNet.GeneratedWrappers.CoreGeoView geoView, Context context, IAttributeSet attr)
            : base(context, attr)
        {
            // Must run first, because AddAttributionView and the other design-mode checks read
            // DesignTime.IsDesignMode.
            DesignTime.IsDesignMode = this.IsInEditMode;
            _coreReference = geoView;

            DeviceInteractionHandler = CreateInteractionHandler();

            // Keeps layout parameters that came from inflation and otherwise fills the parent.
            // AddViewInternal(child) reuses these parameters for its children.
            this.LayoutParameters = this.LayoutParameters ?? new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            if (this.IsInEditMode)
            {
                AddDesignTimePreviewImage();
                return;
            }

            // Create the texture view to paint into
            mTextureView = new TextureView(Context);
            // Route all touch events through the interaction handler
            mTextureView.Touch += (s, e) =>
                e.Handled = ((AndroidDeviceInteractionHandler)DeviceInteractionHandler).OnTouchEvent(e.Event);

            // Create the renderer
            mRenderer = new RenderingThread(this);

            // Wire up the renderer to the texture view for SurfaceTextureAvailable events
            mTextureView.SurfaceTextureListener = mRenderer;

            // Index 0 puts the texture view at the bottom of the drawing order, so the attribution
            // strip and the callout added later draw above the map.
            base.AddView(mTextureView, 0, new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

            // Started only after becoming the surface texture listener, so surface-available
            // events reach it.
            mRenderer.Start();

            AddAttributionView();

            // Create a container to hold callout
            _callout = new Callout(Context);
            var layoutParam = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Added last so it draws above the attribution strip. It goes through AddViewInternal
            // because the public AddView overloads throw.
            AddViewInternal(_callout, layoutParam);

            // Runs after the child views exist, so core callbacks that arrive right away find the
            // texture view, the renderer and the callout.
            Initialize(geoView);
        }

        /// <summary>
        /// Wraps an existing Java instance. No core view, renderer or child views are set up here.
        /// </summary>
        private protected GeoView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Runs once, before the first instance. The window manager is fetched even in design mode,
        /// while the core setup below is skipped there.
        /// </summary>
        static GeoView()
        {
            // The application context may not exist yet. The null-conditionals then leave the
            // field null, and GetDisplayMetrics tries again later.
            s_windowManager = Android.App.Application.Context?.GetSystemService(Context.WindowService)?.JavaCast<IWindowManager>();

            if (DesignTime.IsDesignMode) return;

            // Must run before any generated-wrapper call, including SetGraphicsAPI below.
            Esri.ArcGISRuntime.ArcGISRuntimeEnvironment.OnBeforeFirstUseOfGeneratedWrapper();

            s_GraphicAPIType = RuntimeCoreNet.GeneratedWrappers.CoreGraphicAPIType.OpenGL;
            RuntimeCoreNet.GeneratedWrappers.CoreArcGISRuntimeEnvironment.SetGraphicsAPI(s_GraphicAPIType);
        }

        /// <summary>
        /// Uses the application context and creates no texture view, renderer, callout or
        /// attribution view. Drawing callbacks and callout calls therefore do nothing for this
        /// instance.
        /// </summary>
        internal GeoView(RuntimeCoreNet.GeneratedWrappers.CoreGeoView geoView)
            : base(Android.App.Application.Context)
        {
            _coreReference = geoView;

            DeviceInteractionHandler = CreateInteractionHandler();

            Initialize(geoView);
        }

        /// <summary>
        /// Registers this view as the target of every core callback. Skipped in edit mode.
        /// </summary>
        internal void Initialize(RuntimeCoreNet.GeneratedWrappers.CoreGeoView geoView)
        {
            if (this.IsInEditMode)
                return;

            // Cancel any ongoing viewpoint operations when the view is detached.
            this.ViewDetachedFromWindow += (s, e) => { this.CancelSetViewpointOperations(); };

            // Only the draw callback is attached before the initial property copy. The other
            // callbacks are attached after it, so they cannot reach their handlers during that
            // copy.
            geoView.SetDrawRequestedCallback(this);
            this.InitializeDependencyProperties();

            geoView.SetDrawStatusChangedCallback(this);
            geoView.SetLayerViewStateChangedCallback(this);
            geoView.SetNavigationChangedCallback(this);
            geoView.SetSpatialReferenceChangedCallback(this);
            geoView.SetViewpointChangedCallback(this);
            geoView.SetAttributionChangedCallback(this);
            geoView.SetTimeExtentChangedCallback(this);
        }

        #endregion Constructors

        #region Child views

        internal void AddViewInternal(Android.Views.View child)
        {
            // Bypasses the public AddView overrides, which throw. Index -1 appends the child, so
            // later children draw on top.
            base.AddView(child, -1, this.LayoutParameters);
        }

        internal void AddViewInternal(Android.Views.View child, ViewGroup.LayoutParams layoutParams)
        {
            base.AddView(child, -1, layoutParams);
        }

        internal void RemoveViewInternal(Android.Views.View child)
        {
            base.RemoveView(child);
        }

        #endregion // Child views

        #region Attribution

        /// <summary>
        /// A full-size vertical layout with bottom gravity, so the strip inside it sits at the
        /// bottom edge. In design mode it is always visible; otherwise the core's setting decides.
        /// </summary>
        internal void AddAttributionView()
        {
            // Add a linear layout to cover the whole map.
            _attributionView = new LinearLayout(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent),
                Visibility = DesignTime.IsDesignMode ? ViewStates.Visible : IsAttributionTextVisible ? ViewStates.Visible : ViewStates.Gone,
                Orientation = Orientation.Vertical
            };
            _attributionView.SetGravity(GravityFlags.Bottom);

            // Add a container for attribution text and powered-by-esri that aligns the controls to the bottom.
            var layout = new LinearLayout(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                Orientation = Orientation.Horizontal
            };
            // Alpha 166 of 255 is about 65 % opaque white behind the attribution text.
            layout.SetBackgroundColor(Color.Argb(166, 255, 255, 255));
            _attributionView.AddView(layout);

            // Add attribution text that aligns to left.
            _esriAttributionTextView = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.Left,
                    Weight = 1
                },
                Ellipsize = Android.Text.TextUtils.TruncateAt.End,
                Text = _coreReference?.AttributionText
            };

            // 2 units in pixels, truncated rather than rounded, for example 2 × 2.625 = 5.25 gives
            // 5.
            int defaultPaddingSmall = (int)(2 * GetScaleFactor());

            _esriAttributionTextView.SetPadding(defaultPaddingSmall, defaultPaddingSmall, defaultPaddingSmall, defaultPaddingSmall);
            _esriAttributionTextView.SetTextSize(ComplexUnitType.Dip, 15);
            _esriAttributionTextView.SetTextColor(Color.Rgb(50, 50, 50));
            _esriAttributionTextView.SetTextIsSelectable(false);
            _esriAttributionTextView.SetSingleLine(true);
            // Allow multi-line attribution when tapped
            _esriAttributionTextView.Click += (s, e) =>
            {
                // Toggles between one line and wrapped text. A collapsed view has one line, so it
                // expands. An expanded view with several lines collapses. Text that fits on one
                // line stays expanded.
                _esriAttributionTextView.SetSingleLine(_esriAttributionTextView.LineCount != 1);
            };
            layout.AddView(_esriAttributionTextView);

            // Always show "Powered by Esri" text that aligns to right.
            _poweredByEsriTextView = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.Right
                },
                Text = PoweredByString
            };

            // 10 units in pixels, truncated, for example 26 px at density 2.625.
            int defaultPaddingLarge = (int)(10 * GetScaleFactor());

            _poweredByEsriTextView.SetPadding(defaultPaddingLarge, defaultPaddingSmall, defaultPaddingLarge, defaultPaddingSmall);
            _poweredByEsriTextView.SetTextSize(ComplexUnitType.Dip, 15);
            _poweredByEsriTextView.SetTextColor(Color.Rgb(50, 50, 50));
            layout.AddView(_poweredByEsriTextView);

            // Added after the texture view, so it draws above the map.
            AddViewInternal(_attributionView, new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));

            _attributionView.RequestLayout();
        }

        /// <summary>
        /// Reached through the dispatcher from the attribution callback. The text view is null when
        /// no attribution view was created.
        /// </summary>
        private void UpdateAttributionText()
        {
            if (_esriAttributionTextView != null)
            {
                _esriAttributionTextView.Text = _coreReference.AttributionText;
            }
        }

        private bool ExpandAttribution()
        {
            _esriAttributionTextView.SetSingleLine(false);
            return false;
        }

        private void CollapseAttribution()
        {
            _esriAttributionTextView.SetSingleLine(true);
        }

        #endregion

        #region Layout

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Children are measured before the final size is set. The final size is only the
            // padding resolved against the spec: an exact spec gives the spec size, while at-most
            // or unspecified specs give just the padding.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            if (_attributionView != null)
            {
                // The attribution layout is limited to at most the given height, whatever mode the
                // parent used.
                MeasureChild(_attributionView, widthMeasureSpec, MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(heightMeasureSpec), MeasureSpecMode.AtMost));
            }
            if (DesignTime.IsDesignMode)
            {
                // The preview image exists only in design mode, which is the same case in which
                // the texture view is never created.
                MeasureChild(_previewImageView, widthMeasureSpec, heightMeasureSpec);
            }
            else
            {
                MeasureChild(mTextureView, widthMeasureSpec, heightMeasureSpec);
            }

            int resolvedWidth = PaddingLeft + PaddingRight;
            int resolvedHeight = PaddingTop + PaddingBottom;

            int width = ResolveSize(resolvedWidth, widthMeasureSpec);
            int height = ResolveSize(resolvedHeight, heightMeasureSpec);

            SetMeasuredDimension(width, height);

        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (this.IsInEditMode)
            {
                _previewImageView.Layout(PaddingLeft, PaddingTop, MeasuredWidth - PaddingRight, MeasuredHeight - PaddingBottom);
                return;
            }

            // Map and attribution layout share the padded area. The bottom gravity of the
            // attribution layout keeps its strip at the bottom.
            mTextureView?.Layout(PaddingLeft, PaddingTop, MeasuredWidth - PaddingRight, MeasuredHeight - PaddingBottom);
            _attributionView?.Layout(PaddingLeft, PaddingTop, MeasuredWidth - PaddingRight, MeasuredHeight - PaddingBottom);
            // Insets are recomputed on every layout, because the core's bottom inset includes the
            // attribution strip height, which is known only after layout.
            UpdateViewInsets();

            if (_callout != null)
            {
                // Repositions the callout after every layout, so it follows size changes.
                ArrangeCallout();
            }
        }

        /// <summary>
        /// Gone removes the strip from layout entirely. The insets are updated because the strip's
        /// height is part of the bottom inset.
        /// </summary>
        private void ApplyAttributionVisibilityToView()
        {
            if (_attributionView != null)
            {
                _attributionView.Visibility = IsAttributionTextVisible ? ViewStates.Visible : ViewStates.Gone;
            }
            // Changes the visible attribution and powered by esri areas
            UpdateViewInsets();
        }

        internal void AddDesignTimePreviewImage()
        {
            // For a MapView the resource name becomes
            // "Esri.ArcGISRuntime.UI.Controls.MapViewDesignImage.jpg". The runtime type name and
            // the assembly of that type are used.
            const string designtimeImagePrefix = "Esri.ArcGISRuntime.UI.Controls.";
            const string designtimeImageSuffix = "DesignImage.jpg";

            // Load the preview image that matches this control
            string imageName = designtimeImagePrefix + GetType().Name + designtimeImageSuffix;
            Bitmap designTimeImage = null;
            using (var stream = System.Reflection.Assembly.GetAssembly(this.GetType()).GetManifestResourceStream(imageName))
            {
                designTimeImage = BitmapFactory.DecodeStream(stream);
            }

            _previewImageView = new ImageView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
            };
            // CenterCrop fills the whole view and crops whatever overflows.
            _previewImageView.SetAdjustViewBounds(true);
            _previewImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            _previewImageView.SetImageBitmap(designTimeImage);

            AddViewInternal(_previewImageView);
        }

        #endregion // Layout

        #region ICoreCallback_GeoView_DrawRequested

        /// <summary>
        /// Implementation for ICoreCallback_GeoView_DrawRequested.
        /// </summary>
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_DrawRequested.DrawRequested()
        {
            // The renderer is null in design mode and for views built without an Android context,
            // so draw requests are dropped there.
            mRenderer?.Draw();
        }

        #endregion

        #region Callouts internal

        /// <summary>
        /// Show the given view as a callout at a given location.
        /// </summary>
        private void ShowCalloutAtInternal(MapPoint location, Android.Views.View calloutContent, PointF leaderOffset)
        {
            // The null check runs before the _callout check, so a null location throws even when
            // this view has no callout container.
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (_callout == null)
                return;

            // With no spatial reference yet, the callout is silently not shown.
            var refSpatialReference = this.SpatialReference;
            if (refSpatialReference == null)
                return;

            _callout.Content = calloutContent;
            // A null leader offset means no offset.
            _callout.LeaderOffsetX = leaderOffset?.X ?? 0;
            _callout.LeaderOffsetY = leaderOffset?.Y ?? 0;

            // A location in another spatial reference is projected into the view's spatial
            // reference before it is anchored.
            if (location.SpatialReference != null && !location.SpatialReference.IsEqual(refSpatialReference))
            {
                location = GeometryEngine.Project(location, refSpatialReference) as MapPoint;
            }
            else if (location.SpatialReference == null)
            {
                // A location without a spatial reference is taken to be in the view's spatial
                // reference already. Z is kept when present.
                if (location.HasZ)
                {
                    location = new MapPoint(location.X, location.Y, location.Z, refSpatialReference);
                }
                else
                {
                    location = new MapPoint(location.X, location.Y, refSpatialReference);
                }
            }

            _callout.AnchorLocation = location;
            // Content was set above, so IsCalloutVisible is true and ArrangeCallout positions the
            // callout right away.
            ArrangeCallout();
        }

        private Android.Views.View GenerateCalloutContents(CalloutDefinition calloutDefinition)
        {
            return new CalloutDefinitionView(Context, calloutDefinition);
        }

        /// <summary>
        /// Close the callout if it is visible.
        /// </summary>
        private void DismissCalloutInternal()
        {
            // Clearing Content is what makes IsCalloutVisible false. Visibility Gone alone would
            // not.
            if (_callout != null)
            {
                _callout.Visibility = ViewStates.Gone;
                _callout.Content = null;
            }
        }

        /// <summary>
        /// Visibility here means content is set. The callout can still be hidden because its anchor
        /// is offscreen.
        /// </summary>
        private bool IsCalloutVisibleInternal
        {
            get
            {
                return _callout?.Content != null;
            }
        }

        /// <summary>
        /// Moves the callout to its anchor's screen point. Map views judge visibility from the view
        /// bounds, scene views from LocationToScreen. Offscreen anchors only update visibility.
        /// </summary>
        private void ArrangeCallout()
        {
            if (IsCalloutVisible)
            {
                // Stays Offscreen for any view that is neither a MapView nor a SceneView.
                LocationVisibility visibility = LocationVisibility.Offscreen;
                var viewSize = GetCoreViewSize();
                var anchorLocation = _callout?.AnchorLocation;
                if (anchorLocation == null)
                    return;

                var width = viewSize.Width;
                var height = viewSize.Height;
                PointF locationOnScreen = new PointF(0, 0);
                if (this is MapView)
                {
                    locationOnScreen = ((MapView)this).LocationToScreen(anchorLocation);
                    // The bounds are inclusive, so a point exactly at x = width or y = height
                    // still counts as onscreen.
                    visibility = locationOnScreen.X < 0 || locationOnScreen.Y < 0 ||
                                locationOnScreen.X > width || locationOnScreen.Y > height ?
                               LocationVisibility.Offscreen : LocationVisibility.OnscreenVisible;
                }
                else if (this is SceneView)
                {
                    locationOnScreen = ((SceneView)this).LocationToScreen(anchorLocation, out visibility);
                    if (visibility == LocationVisibility.Invisible || visibility == LocationVisibility.NearClip)
                    {
                        // Only Invisible and NearClip are overridden. An Offscreen anchor stays
                        // hidden at any altitude.
                        if (((SceneView)this).Camera.Location.Z > 1e4d)
                        {
                            // Keep call outs visible if we are above 10 km altitude.
                            visibility = LocationVisibility.OnscreenVisible;
                        }
                    }
                }

                // Visibility is applied first, so an offscreen anchor hides the callout without a
                // position update.
                _callout.UpdateVisibility(visibility);
                if (visibility != LocationVisibility.Offscreen)
                {
                    var scaleValue = GetScaleFactor();
                    // The size passed on excludes the view insets, so the callout is placed within
                    // the area the insets leave.
                    var controlSize = new System.Drawing.Size(
                        MeasuredWidth - (int)Math.Round(ViewInsetsLeft * scaleValue) - (int)Math.Round(ViewInsetsRight * scaleValue),
                        MeasuredHeight - (int)Math.Round(ViewInsetsTop * scaleValue) - (int)Math.Round(ViewInsetsBottom * scaleValue));

                    _callout.Update(viewSize, controlSize, locationOnScreen, false);
                }
            }
        }

        #endregion

        #region Overridden View methods

        // The View APIs which modify the children aren't applicable to GeoView since it handles children internally.

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddView(Android.Views.View child)
        {
            // Children are managed internally. Code in this class adds and removes them through
            // AddViewInternal and RemoveViewInternal, which call the base class directly.
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(AddView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddView(Android.Views.View child, int index)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(AddView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddView(Android.Views.View child, int index, Android.Views.ViewGroup.LayoutParams @params)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(AddView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddView(Android.Views.View child, int width, int height)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(AddView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddView(Android.Views.View child, Android.Views.ViewGroup.LayoutParams @params)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(AddView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveAllViews()
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveAllViews)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveView(Android.Views.View view)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveView)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveViewAt(int index)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveViewAt)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveViews(int start, int count)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveViews)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveAllViewsInLayout()
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveAllViewsInLayout)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveViewInLayout(Android.Views.View view)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveViewInLayout)));
        }

        /// <summary>Unsupported.</summary>
        /// <exception cref="NotSupportedException">Method not supported</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveViewsInLayout(int start, int count)
        {
            throw new NotSupportedException(string.Format(Esri.ArcGISRuntime.Properties.Resources.GetString("Method_InternalUseOnly"), nameof(RemoveViewsInLayout)));
        }

        // Methods not overridden/hidden due to them being unreachable publicly.

        ///<inheritdoc cref="ViewGroup.BringChildToFront"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void BringChildToFront(Android.Views.View child)
        {
            base.BringChildToFront(child);
        }

        ///<inheritdoc cref="ViewGroup.GetChildAt"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Android.Views.View GetChildAt(int index)
        {
            return base.GetChildAt(index);
        }

        ///<inheritdoc cref="ViewGroup.IndexOfChild"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int IndexOfChild(Android.Views.View child)
        {
            return base.IndexOfChild(child);
        }

        ///<inheritdoc cref="ViewGroup.AddChildrenForAccessibility"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddChildrenForAccessibility(IList<Android.Views.View> children)
        {
            base.AddChildrenForAccessibility(children);
        }

        ///<inheritdoc cref="ViewGroup.RequestChildFocus"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RequestChildFocus(Android.Views.View child, Android.Views.View focused)
        {
            base.RequestChildFocus(child, focused);
        }

        ///<inheritdoc cref="ViewGroup.RequestChildRectangleOnScreen"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool RequestChildRectangleOnScreen(Android.Views.View child, Rect rectangle, bool immediate)
        {
            return base.RequestChildRectangleOnScreen(child, rectangle, immediate);
        }

        ///<inheritdoc cref="ViewGroup.ClearChildFocus"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearChildFocus(Android.Views.View child)
        {
            base.ClearChildFocus(child);
        }

        ///<inheritdoc cref="ViewGroup.ClearDisappearingChildren"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearDisappearingChildren()
        {
            base.ClearDisappearingChildren();
        }

        ///<inheritdoc cref="ViewGroup.AddStatesFromChildren"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AddStatesFromChildren()
        {
            return base.AddStatesFromChildren();
        }

        ///<inheritdoc cref="ViewGroup.ChildDrawableStateChanged"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ChildDrawableStateChanged(Android.Views.View child)
        {
            base.ChildDrawableStateChanged(child);
        }

        ///<inheritdoc cref="ViewGroup.GetChildVisibleRect"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool GetChildVisibleRect(Android.Views.View child, Rect r, Point offset)
        {
            return base.GetChildVisibleRect(child, r, offset);
        }

        ///<inheritdoc cref="ViewGroup.SetAddStatesFromChildren"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void SetAddStatesFromChildren(bool addsStates)
        {
            base.SetAddStatesFromChildren(addsStates);
        }

        ///<inheritdoc cref="ViewGroup.SetClipChildren"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void SetClipChildren(bool clipChildren)
        {
            base.SetClipChildren(clipChildren);
        }

        ///<inheritdoc cref="ViewGroup.ShouldDelayChildPressedState"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldDelayChildPressedState()
        {
            return base.ShouldDelayChildPressedState();
        }

        ///<inheritdoc cref="ViewGroup.ShowContextMenuForChild"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShowContextMenuForChild(Android.Views.View originalView)
        {
            return base.ShowContextMenuForChild(originalView);
        }

        ///<inheritdoc cref="ViewGroup.StartActionModeForChild"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ActionMode StartActionModeForChild(Android.Views.View originalView, ActionMode.ICallback callback)
        {
            return base.StartActionModeForChild(originalView, callback);
        }

        ///<inheritdoc cref="ViewGroup.FocusableViewAvailable"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void FocusableViewAvailable(Android.Views.View v)
        {
            base.FocusableViewAvailable(v);
        }

        ///<inheritdoc cref="ViewGroup.RequestTransparentRegion"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RequestTransparentRegion(Android.Views.View child)
        {
            base.RequestTransparentRegion(child);
        }

        ///<inheritdoc cref="ViewGroup.RequestSendAccessibilityEvent"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool RequestSendAccessibilityEvent(Android.Views.View child, Android.Views.Accessibility.AccessibilityEvent e)
        {
            return base.RequestSendAccessibilityEvent(child, e);
        }

        ///<inheritdoc cref="ViewGroup.RecomputeViewAttributes"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RecomputeViewAttributes(Android.Views.View child)
        {
            base.RecomputeViewAttributes(child);
        }

        ///<inheritdoc cref="ViewGroup.OnRequestSendAccessibilityEvent"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool OnRequestSendAccessibilityEvent(Android.Views.View child, Android.Views.Accessibility.AccessibilityEvent e)
        {
            return base.OnRequestSendAccessibilityEvent(child, e);
        }

        ///<inheritdoc cref="ViewGroup.EndViewTransition"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void EndViewTransition(Android.Views.View view)
        {
            base.EndViewTransition(view);
        }

        ///<inheritdoc cref="ViewGroup.FocusSearch"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Android.Views.View FocusSearch(Android.Views.View focused, [GeneratedEnum] FocusSearchDirection direction)
        {
            return base.FocusSearch(focused, direction);
        }

        ///<inheritdoc cref="ViewGroup.InvalidateChildInParent"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override IViewParent InvalidateChildInParent(int[] location, Rect dirty)
        {
            return base.InvalidateChildInParent(location, dirty);
        }

        ///<inheritdoc cref="ViewGroup.StartViewTransition"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void StartViewTransition(Android.Views.View view)
        {
            base.StartViewTransition(view);
        }

        ///<inheritdoc cref="ViewGroup.UpdateViewLayout"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void UpdateViewLayout(Android.Views.View view, Android.Views.ViewGroup.LayoutParams @params)
        {
            base.UpdateViewLayout(view, @params);
        }

        // Properties not hidden due to them being unreachable publicly.

        /// <summary>
        /// Inherited ViewGroup member.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int ChildCount
        {
            get
            {
                return base.ChildCount;
            }
        }

        /// <summary>
        /// Inherited ViewGroup member.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Android.Views.View FocusedChild
        {
            get
            {
                return base.FocusedChild;
            }
        }

        #endregion // Overridden View methods

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The renderer is disposed before the base view. It is null in design mode.
            mRenderer?.Dispose();
            base.Dispose(disposing);
        }

        #region Static Desktop Properties

        // Static properties quick access
        internal static float GetInitialDpi()
        {
            // Display density times 96, for example density 2.0 gives 192.
            const float baseDpi = 96f;

            var initialDensity = GetDisplayMetrics()?.Density;
            return (baseDpi * initialDensity) ?? 1;
        }

        internal float GetDpi()
        {
            return GetInitialDpi();
        }

        /// <summary>
        /// Pixels per density-independent unit, for example 2.0 means 1 unit is 2 px. Falls back to
        /// 1 when there is no window manager.
        /// </summary>
        internal static double GetScaleFactor()
        {
            // We can use the DisplayMetrics density as a multiplier to do rough conversions from DPs to pixels.
            return GetDisplayMetrics()?.Density ?? 1;
        }

        private static DisplayMetrics GetDisplayMetrics()
        {
            DisplayMetrics metrics = new DisplayMetrics();

            if (s_windowManager == null)
            {
                // Tried again here because the static constructor may have run before the
                // application context existed.
                s_windowManager = Android.App.Application.Context?.GetSystemService(Context.WindowService)?.JavaCast<IWindowManager>();
            }
            if (s_windowManager == null)
            {
                return null;
            }

            // Fills the metrics object passed in, using the default display.
            s_windowManager.DefaultDisplay.GetMetrics(metrics);
            return metrics;
        }

        #endregion

        /// <summary>
        /// Gets or sets the properties that determine the style and behavior of the callout.
        /// </summary>
        public CalloutStyle CalloutStyle
        {
            get { return _calloutStyle; }
            set
            {
                // Compares references, so assigning the same instance again raises nothing. Null
                // is stored as is, while the callout receives a new default style.
                if (_calloutStyle != value)
                {
                    _calloutStyle = value;
                    if (_callout != null)
                    {
                        _callout.CalloutStyle = value ?? new CalloutStyle();
                    }
                    OnPropertyChanged();
                }
            }
        }

        #region ICoreCallback_GeoView_NavigationChanged
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_NavigationChanged.NavigationChanged(bool isNavigating)
        {
            // Runs on the dispatcher and waits 50 ms before reading the core state again.
            Action action = async () =>
            {
                // The scene's IsNavigating is not always false right when this is raised
                await System.Threading.Tasks.Task.Delay(50);
                bool scenesIsNavigating = _coreReference.IsNavigating || _coreReference.IsInteracting;
                // NavigationCompleted needs both the callback argument and the core state to
                // report idle. IsNavigating follows the core state only.
                bool mapsIsNavigating = isNavigating;

                if (!mapsIsNavigating && !scenesIsNavigating)
                {
                    NavigationCompleted?.Invoke(this, EventArgs.Empty);
                }
                if (_lastIsNavigatingState != scenesIsNavigating)
                {
                    OnPropertyChanged(nameof(IsNavigating));
                    _lastIsNavigatingState = scenesIsNavigating;
                }

                // Collapse the attribution on any interaction
                if (_coreReference.IsInteracting)
                {
                    CollapseAttribution();
                }
            };
            RunOnDispatcher(action);
        }
        #endregion ICoreCallback_GeoView_NavigationChanged

        #region ICoreCallback_GeoView_DrawStatusChanged

        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_DrawStatusChanged.DrawStatusChanged(Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers.CoreDrawStatus status)
        {
            // The status argument is not used. The current core status is read on the dispatcher,
            // so repeated or stale statuses raise nothing.
            void raiseDrawStatusChanged()
            {
                RuntimeCoreNet.GeneratedWrappers.CoreDrawStatus drawStatus = _coreReference.DrawStatus;
                if (drawStatus != _lastDrawStatus)
                {
                    _lastDrawStatus = drawStatus;
                    // Invoked directly because this already runs on the dispatcher.
                    // OnPropertyChanged would queue it once more.
                    _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrawStatus)));
                    DrawStatusChanged?.Invoke(this, new Esri.ArcGISRuntime.UI.DrawStatusChangedEventArgs(drawStatus));
                }
            }
            RunOnDispatcher(raiseDrawStatusChanged);
        }

        /// <summary>
        /// Raised when arcgis maps sdk draws new content.
        /// </summary>
        public event EventHandler<Esri.ArcGISRuntime.UI.DrawStatusChangedEventArgs> DrawStatusChanged;

        #endregion

        #region ICoreCallback_GeoView_LayerViewStateChanged

        /// <summary>
        /// Raised when the LayerViewState of any <see cref="Mapping.Layer"/> within a GeoView changes.
        /// </summary>
        public event EventHandler<LayerViewStateChangedEventArgs> LayerViewStateChanged;

        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_LayerViewStateChanged.LayerViewStateChanged(RuntimeCoreNet.GeneratedWrappers.CoreLayer coreLayer, RuntimeCoreNet.GeneratedWrappers.CoreLayerViewState layerViewState)
        {
            // The subscriber list is captured when the callback arrives, so handlers added before
            // the dispatch runs miss this change.
            EventHandler<LayerViewStateChangedEventArgs> handler = LayerViewStateChanged;

            Action action = () =>
            {
                if (handler != null)
                {
                    // Create layer view state object
                    var layer = FindLayerByCoreLayer(coreLayer);
                    // Layers that FindLayerByCoreLayer does not return produce no event.
                    if (layer != null)
                    {
                        var eventArgs = new LayerViewStateChangedEventArgs(layer, LayerViewState.CreateFromCore(layerViewState));
                        handler(this, eventArgs);
                    }
                }
            };
            RunOnDispatcher(action);
        }

        #endregion ICoreCallback_GeoView_LayerViewStateChanged

        #region ICoreCallback_GeoView_SpatialReferenceChanged
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_SpatialReferenceChanged.SpatialReferenceChanged()
        {
            // The cache is cleared right away on the calling thread, so the next read rebuilds the
            // wrapper from the core. The event itself is raised later on the dispatcher.
            _spatialReference = null;
            _spatialReferenceInitialized = false;
            OnPropertyChanged(nameof(SpatialReference));
            EventHandler handler = SpatialReferenceChanged;
            Action action = () => { handler?.Invoke(this, EventArgs.Empty); };
            RunOnDispatcher(action);
        }

        /// <summary>
        /// Raised when the SpatialReference of the GeoView changes.
        /// </summary>
        public event EventHandler SpatialReferenceChanged;

        #endregion ICoreCallback_GeoView_SpatialReferenceChanged

        #region ICoreCallback_GeoView_ViewpointChanged
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_ViewpointChanged.ViewpointChanged()
        {
            // Both the ViewpointChanged event and the callout move run on the dispatcher.
            RunOnDispatcher(OnRaiseViewpointChanged);
        }
        #endregion ICoreCallback_GeoView_ViewpointChanged

        #region ICoreCallback_GeoView_AttributionChanged
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_AttributionChanged.AttributionChanged()
        {
            // Both updates are queued on the dispatcher: the text directly, the property
            // notification through OnPropertyChanged.
            RunOnDispatcher(UpdateAttributionText);
            OnPropertyChanged(nameof(AttributionText));
        }
        #endregion ICoreCallback_GeoView_AttributionChanged

        #region ICoreCallback_GeoView_TimeExtentChanged
        void RuntimeCoreNet.GeneratedWrappers.ICoreCallback_GeoView_TimeExtentChanged.TimeExtentChanged()
        {
            // Skips callbacks caused by this class's own TimeExtent setter, so the instance it
            // cached is kept. Only callbacks that arrive while the flag is set are skipped.
            if (_suppressTimeExtentChangedEvent)
                return;

            lock (_thisLock)
            {
                // Cleared under the same lock that RuntimeLazy.Get uses, so a concurrent read
                // cannot keep the stale wrapper.
                _lazyTimeExtent = null;
                _lazyTimeExtentInitialized = false;
            }

            OnPropertyChanged(nameof(TimeExtent));
        }
        #endregion ICoreCallback_GeoView_TimeExtentChanged

        #region Viewpoint changed

        /// <summary>
        /// Raised when the viewpoint of the GeoView changes.
        /// </summary>
        public event EventHandler ViewpointChanged;

        /// <summary>
        /// Handlers run before the callout moves, so they still see its previous position.
        /// </summary>
        internal virtual void OnRaiseViewpointChanged()
        {
            ViewpointChanged?.Invoke(this, EventArgs.Empty);
            ArrangeCallout();
        }

        private void RunOnDispatcher(Action action)
        {
            // Queues the action on the UI dispatcher, so core callbacks can arrive on any thread.
            Esri.ArcGISRuntime.Internal.Dispatcher.RunAsyncAction(action, false);
        }

        #endregion // Viewpoint changed

        #region Callouts

        /// <summary>
        /// Presents a callout anchored to a <see cref="MapView"/> or <see cref="SceneView"/> control.
        /// </summary>
        /// <param name="element">The GeoElement being used to generate the callout (typically the element tapped to show the callout)</param>
        /// <param name="tapPosition">Position on screen to center the callout on (typically the coordinate of a tap).</param>
        /// <param name="definition">The definition the callout should apply - should be defined using the element's attributes.</param>
        public async void ShowCalloutForGeoElement(GeoElement element, PointF tapPosition, CalloutDefinition definition)
        {
            // Steps: find the tap location, choose an anchor point on the element's geometry,
            // derive an icon from the element's symbol if none is set, then show. Arguments are
            // checked before anything awaits.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // A tap off the map or off the base surface gives null.
            MapPoint tapLocation = (this is MapView) ? ((MapView)this).ScreenToLocation(tapPosition) : ((SceneView)this).ScreenToBaseSurface(tapPosition);
            
            // When the tap location is unknown, a point element still anchors at its own point.
            if (tapLocation == null && element.Geometry is MapPoint point)
                tapLocation = point;

            if (tapLocation == null)
                return;

            // An element without geometry anchors at the tap.
            var geometry = element.Geometry ?? tapLocation;
            // When only one side has a spatial reference, the tap point takes the geometry's
            // spatial reference (or none), so the two agree. Z is dropped.
            if (geometry.SpatialReference == null || tapLocation.SpatialReference == null)
            {
                if (tapLocation.SpatialReference != geometry.SpatialReference)
                    tapLocation = new MapPoint(tapLocation.X, tapLocation.Y, geometry.SpatialReference);
            }

            // With two spatial references that differ, the geometry is projected into the tap's
            // spatial reference.
            if (geometry.SpatialReference != null && tapLocation.SpatialReference != null &&
                !geometry.SpatialReference.IsEqual(tapLocation.SpatialReference))
            {
                geometry = GeometryEngine.Project(geometry, tapLocation.SpatialReference);
            }

            MapPoint calloutPoint = null;
            if (geometry is MapPoint pt)
            {
                calloutPoint = pt;
            }
            else
            {
                // A tap inside the area anchors at the tap. A tap outside anchors at the nearest
                // point on the boundary.
                if (geometry is Polygon || geometry is Envelope)
                {
                    calloutPoint = GeometryEngine.Within(tapLocation, geometry)
                        ? tapLocation
                        : GeometryEngine.NearestCoordinate(geometry, tapLocation)?.Coordinate;
                }
                else if (geometry is Multipoint)
                {
                    // Multipoints snap to the nearest vertex. Polylines snap to the nearest point
                    // anywhere along the line.
                    calloutPoint = GeometryEngine.NearestVertex(geometry, tapLocation)?.Coordinate;
                }
                else if (geometry is Polyline)
                {
                    calloutPoint = GeometryEngine.NearestCoordinate(geometry, tapLocation)?.Coordinate;
                }
            }

            // Other geometry types, and nearest-point lookups that return null, show no callout.
            if (calloutPoint == null)
                return;

            if (definition.Icon == null)
            {
                Symbol symbol = null;

                // Features take their symbol from their layer's renderer. A graphic's own symbol
                // wins over its overlay's renderer.
                if (element is Feature feature)
                {
                    symbol = feature.FeatureTable?.FeatureLayer?.Renderer?.GetSymbol(feature);
                }
                else
                {
                    var graphic = element as Graphic;
                    symbol = graphic?.Symbol ?? graphic?.GraphicsOverlay?.Renderer?.GetSymbol(element);
                }

                if (symbol != null && definition.Icon == null)
                {
                    // Writes the icon into the caller's definition at this view's dpi, so reusing
                    // the definition keeps this icon.
                    await definition.SetIconFromSymbolAsync(symbol, GetDpi());
                }
            }

            ShowCalloutAt(calloutPoint, definition);
        }

        /// <summary>
        /// Presents a callout anchored to a <see cref="MapView"/> or <see cref="SceneView"/> control.
        /// </summary>
        /// <param name="location">The point to center the callout on.</param>
        /// <param name="definition">The definition the callout should apply.</param>
        /// <exception cref="ArgumentNullException">Throws an ArgumentNullException if location/definition is null.</exception>
        public void ShowCalloutAt(MapPoint location, CalloutDefinition definition)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // The leader offsets are narrowed from double to float.
            ShowCalloutAtInternal(location, GenerateCalloutContents(definition), new PointF((float)definition.LeaderOffsetX, (float)definition.LeaderOffsetY));
        }


        /// <summary>
        /// Presents a callout anchored to a <see cref="MapView"/> or <see cref="SceneView"/> control.
        /// </summary>
        /// <param name="location">The point to center the callout on.</param>
        /// <param name="calloutContent">The view object used to represent the contents of the Callout.</param>
        /// <param name="leaderOffset">The offset between the anchor location and where the leader is centered. Only used when the Callout style is Leader.</param>
        /// <exception cref="ArgumentNullException">Throws an ArgumentNullException if location/calloutContent is null.</exception>
        public void ShowCalloutAt(MapPoint location, Android.Views.View calloutContent, PointF leaderOffset = null)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }
            if (calloutContent == null)
            {
                throw new ArgumentNullException(nameof(calloutContent));
            }

            // A null leader offset is treated as zero in ShowCalloutAtInternal.
            ShowCalloutAtInternal(location, calloutContent, leaderOffset);
        }

        /// <summary>
        /// Closes any currently displayed <see cref="MapView"/> or <see cref="SceneView"/> callout.
        /// </summary>
        public void DismissCallout()
        {
            DismissCalloutInternal();
        }

        /// <summary>
        /// Determines whether a callout is currently displayed.
        /// </summary>
        public bool IsCalloutVisible
        {
            get
            {
                return IsCalloutVisibleInternal;
            }
        }

        #endregion

        internal RuntimeCoreNet.GeneratedWrappers.CoreGeoView CoreGeoView
        {
            get { return _coreReference; }
        }

        #region Public methods

        /// <summary>
        /// Exports an image of the current content of the view.
        /// </summary>
        /// <returns>Returns an asynchronous result with the exported image.</returns>
        public async Task<RuntimeImage> ExportImageAsync()
        {
            var image = RuntimeImage.CreateFromCore(await _coreReference.ExportImageAsync().AsTask<RuntimeCoreNet.GeneratedWrappers.CoreImage>(), GetDpi());
            // the Android bitmap bytes need to be flipped
            image.FlipByteOrder = true;
            return image;
        }

        #endregion

        #region GraphicsOverlay

        /// <summary>
        /// Gets or sets the collection of Esri.ArcGISRuntime.UI.GraphicsOverlays to be visualized in this view.
        /// </summary>
        public Esri.ArcGISRuntime.UI.GraphicsOverlayCollection GraphicsOverlays
        {
            get { return _graphicsOverlays; }
            set
            {
                // Compares references. Only a different collection is pushed to the core.
                if (_graphicsOverlays != value)
                {
                    var oldValue = _graphicsOverlays;
                    _graphicsOverlays = value;
                    OnGraphicsOverlaysPropertyChanged(this, value, oldValue);
                }
            }
        }

        private static void OnGraphicsOverlaysPropertyChanged(GeoView geoView, Esri.ArcGISRuntime.UI.GraphicsOverlayCollection newGraphicsOverlays, Esri.ArcGISRuntime.UI.GraphicsOverlayCollection oldGraphicsOverlays)
        {
            if (DesignTime.IsDesignMode)
            {
                return; // no action required
            }

            // During initialization the collection came from the core, so it is not written back.
            if (!geoView._initializingDependencyProperties)
            {
                // A null collection clears the core's overlays.
                geoView.CoreGeoView.GraphicsOverlays = newGraphicsOverlays?.CoreReference;
            }

            geoView.OnPropertyChanged(nameof(GraphicsOverlays));
        }
        #endregion //GraphicsOverlay

        #region Viewpoint

        /// <summary>
        /// Returns the current viewpoint of the given type.
        /// </summary>
        /// <param name="viewpointType">The type of value to retrieve.</param>
        /// <returns>Returns the current viewpoint.</returns>
        public Viewpoint GetCurrentViewpoint(Mapping.ViewpointType viewpointType)
        {
            return Viewpoint.CreateFromCore(_coreReference.GetCurrentViewpoint(viewpointType));
        }

        // SetViewpointAsync and SetBookmarkAsync will call this method, with different lambda functions.
        internal virtual Task<bool> SetViewpoint_Internal(Func<RuntimeCoreNet.GeneratedWrappers.CoreTask> setViewpointAction)
        {
            // Stops any running flick first, so its momentum does not move the view after the new
            // viewpoint is applied.
            DeviceInteractionHandler?.CancelFlick();
            return setViewpointAction().AsTask<bool>();
        }

        /// <summary>
        /// Applies the provided <see cref="Mapping.Viewpoint"/> immediately.
        /// </summary>
        /// <param name="viewpoint">The viewpoint to be set.</param>
        public void SetViewpoint(Viewpoint viewpoint)
        {
            if (viewpoint == null)
            {
                throw new ArgumentNullException(nameof(viewpoint));
            }

            _coreReference.SetViewpoint(viewpoint.CoreViewpoint);
        }

        /// <summary>
        /// Will applied the provided <see cref="Mapping.Viewpoint"/>.
        /// </summary>
        /// <param name="viewpoint">The viewpoint to be set.</param> 
        /// <returns>Returns the result representing the asynchronous operation. When awaited it will return a bool value which will be true if the previous operation has successfully completed otherwise it will be false.</returns>
        public Task<bool> SetViewpointAsync(Viewpoint viewpoint)
        {
            if (viewpoint == null)
            {
                throw new ArgumentNullException(nameof(viewpoint));
            }

            return SetViewpoint_Internal(() =>
            {
                return _coreReference.SetViewpointAsync(viewpoint.CoreViewpoint);
            });
        }

        /// <summary>
        /// Will applied the provided <see cref="Mapping.Viewpoint"/> over the time frame specified in the duration parameter.
        /// </summary>
        /// <param name="viewpoint">The viewpoint to be set.</param>
        /// <param name="duration">Specifies the time frame in which to complete the animation.</param>
        /// <returns>Returns the result representing the asynchronous operation. When awaited it will return a bool value which will be true if the previous operation has successfully completed otherwise it will be false.</returns>
        public Task<bool> SetViewpointAsync(Viewpoint viewpoint, TimeSpan duration)
        {
            if (viewpoint == null)
            {
                throw new ArgumentNullException(nameof(viewpoint));
            }

            return SetViewpoint_Internal(() =>
            {
                // Duration is passed as seconds, for example 1.5 s becomes 1.5f.
                return _coreReference.SetViewpointAsync(viewpoint.CoreViewpoint, (float)duration.TotalSeconds);
            });
        }

        /// <summary>
        /// Will apply the provided <see cref="Mapping.Bookmark"/>.
        /// </summary>
        /// <param name="bookmark">The bookmark to be set.</param>
        /// <returns>Returns the result representing the asynchronous operation. When awaited it will return a bool value which will be true if the previous operation has successfully completed otherwise it will be false.</returns>
        public Task<bool> SetBookmarkAsync(Bookmark bookmark)
        {
            if (bookmark == null)
            {
                throw new ArgumentNullException(nameof(bookmark));
            }
            return SetViewpoint_Internal(() =>
            {
                return _coreReference.SetBookmarkAsync(bookmark.CoreBookmark);
            });
        }

        #endregion //Viewpoint

        #region LayerViewState

        /// <summary>
        /// Gets the state of a given <see cref="Mapping.Layer"/>.
        /// </summary>
        /// <param name="layer">The layer to retrieve the state of.</param>
        /// <returns>The state of the given layer.</returns>
        public LayerViewState GetLayerViewState(Layer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }

            return LayerViewState.CreateFromCore(_coreReference.GetLayerViewState(layer.CoreLayer));
        }

        #endregion LayerViewState

        #region Identify

        /// <summary>
        /// Returns the results of the given graphics overlay as an asynchronous result.
        /// </summary>
        /// <param name="graphicsOverlay">The graphics overlay to identify in the display.</param>
        /// <param name="screenPoint">The coordinate where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip graphics without popups.</param>
        /// <returns>The results of the given graphics overlay as an asynchronous result.</returns>
        public async Task<IdentifyGraphicsOverlayResult> IdentifyGraphicsOverlayAsync(GraphicsOverlay graphicsOverlay, PointF screenPoint, double tolerance, bool returnPopupsOnly)
        {
            // These checks run inside an async method, so the ArgumentNullException comes through
            // the returned task rather than being thrown at the call.
            if (graphicsOverlay == null)
            {
                throw new ArgumentNullException(nameof(graphicsOverlay));
            }
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            // With ConfigureAwait(false), the result wrapper may be built off the UI thread.
            return IdentifyGraphicsOverlayResult.CreateFromCore(
                await _coreReference.IdentifyGraphicsOverlay(
                    graphicsOverlay.CoreGraphicsOverlay,
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly).AsTask<RuntimeCoreNet.GeneratedWrappers.CoreIdentifyGraphicsOverlayResult>()
                   .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Returns the results of the given graphics overlay as an asynchronous result.
        /// </summary>
        /// <param name="graphicsOverlay">The graphics overlay to identify in the display.</param>
        /// <param name="screenPoint">The coordinate where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip graphics without popups.</param>
        /// <param name="maximumResults">The maximum number of graphics to return in the results.</param>
        /// <returns>The results of the given graphics overlay as an asynchronous result.</returns>
        public async Task<IdentifyGraphicsOverlayResult> IdentifyGraphicsOverlayAsync(GraphicsOverlay graphicsOverlay, PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResults)
        {
            if (graphicsOverlay == null)
            {
                throw new ArgumentNullException(nameof(graphicsOverlay));
            }
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            // The cast is unchecked, so values above int.MaxValue wrap, for example 2^32 + 5
            // becomes 5.
            return IdentifyGraphicsOverlayResult.CreateFromCore(
                await _coreReference.IdentifyGraphicsOverlay(
                    graphicsOverlay.CoreGraphicsOverlay,
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly,
                    (int)maximumResults).AsTask<RuntimeCoreNet.GeneratedWrappers.CoreIdentifyGraphicsOverlayResult>()
                   .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Returns all GraphicsOverlays as an asynchronous result.
        /// </summary>
        /// <param name="screenPoint">The coordinate where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip graphics without popups.</param>
        /// <returns>The results for each graphics overlay.</returns>
        public async Task<IReadOnlyList<IdentifyGraphicsOverlayResult>> IdentifyGraphicsOverlaysAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly)
        {
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return new Esri.ArcGISRuntime.Internal.IdentifyGraphicsOverlayResultList(
                await _coreReference.IdentifyGraphicsOverlays(
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly).AsTask<RuntimeCoreNet.GeneratedWrappers.CoreArray>()
                   .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Returns all GraphicsOverlays as an asynchronous result.
        /// </summary>
        /// <param name="screenPoint">The coordinate where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip graphics without popups</param>
        /// <param name="maximumResultsPerOverlay">The maximum number of graphics to return per graphics overlay.</param>
        /// <returns>The results for each graphics overlay</returns>
        /// <remarks>\since 100.0</remarks>
        public async Task<IReadOnlyList<IdentifyGraphicsOverlayResult>> IdentifyGraphicsOverlaysAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResultsPerOverlay)
        {
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return new Esri.ArcGISRuntime.Internal.IdentifyGraphicsOverlayResultList(
                await _coreReference.IdentifyGraphicsOverlays(
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly,
                    (int)maximumResultsPerOverlay).AsTask<RuntimeCoreNet.GeneratedWrappers.CoreArray>()
                   .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Returns the results for the given layer as an asynchronous result.
        /// </summary>
        /// <param name="layer">The layer within this GeoView to identify.</param>
        /// <param name="screenPoint">The coordinates where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <returns>The results for the given layer.</returns>
        public Task<IdentifyLayerResult> IdentifyLayerAsync(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly)
        {
            return IdentifyLayerInternal(layer, screenPoint, tolerance, returnPopupsOnly, CancellationToken.None);
        }

        /// <summary>
        /// Returns the results for the given layer as an asynchronous result.
        /// </summary>
        /// <param name="layer">The layer within this GeoView to identify.</param>
        /// <param name="screenPoint">The coordinates where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> that can be used to request cancellation of the task.</param>
        /// <returns>The results for the given layer.</returns>
        public Task<IdentifyLayerResult> IdentifyLayerAsync(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly, CancellationToken cancellationToken)
        {
            return IdentifyLayerInternal(layer, screenPoint, tolerance, returnPopupsOnly, cancellationToken);
        }

        /// <summary>
        /// Argument checks here fault the returned task instead of throwing at the public
        /// IdentifyLayerAsync call.
        /// </summary>
        private async Task<IdentifyLayerResult> IdentifyLayerInternal(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly, CancellationToken cancellationToken)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return IdentifyLayerResult.CreateFromCore(
                await _coreReference.IdentifyLayer(layer.CoreLayer,
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly)
                   .AsTask<RuntimeCoreNet.GeneratedWrappers.CoreIdentifyLayerResult>(cancellationToken)
                   .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Returns the results for the given layer as an asynchronous result.
        /// </summary>
        /// <param name="layer">The layer within this GeoView to identify.</param>
        /// <param name="screenPoint">The coordinates where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="maximumResults">The maximum number of features to return in the results.</param>
        /// <returns>The results for the given layer.</returns>
        public Task<IdentifyLayerResult> IdentifyLayerAsync(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResults)
        {
            return IdentifyLayerInternal(layer, screenPoint, tolerance, returnPopupsOnly, maximumResults, CancellationToken.None);
        }

        /// <summary>
        /// Returns the results for the given layer as an asynchronous result.
        /// </summary>
        /// <param name="layer">The layer within this GeoView to identify.</param>
        /// <param name="screenPoint">The coordinates where the identify took place, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around the given coordinates where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="maximumResults">The maximum number of features to return in the results.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> that can be used to request cancellation of the task.</param>
        /// <returns>The results for the given layer.</returns>
        public Task<IdentifyLayerResult> IdentifyLayerAsync(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResults, CancellationToken cancellationToken)
        {
            return IdentifyLayerInternal(layer, screenPoint, tolerance, returnPopupsOnly, maximumResults, cancellationToken);
        }

        private async Task<IdentifyLayerResult> IdentifyLayerInternal(Layer layer, PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResults, CancellationToken cancellationToken)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return IdentifyLayerResult.CreateFromCore(
                await _coreReference.IdentifyLayer(layer.CoreLayer,
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly,
                    (int)maximumResults)
                    .AsTask<RuntimeCoreNet.GeneratedWrappers.CoreIdentifyLayerResult>(cancellationToken)
                    .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Identifies the location, looking for features within the tolerance parameter.
        /// </summary>
        /// <param name="screenPoint">The point to identify on the surface, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around surface position where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <returns>The list of results, one for each layer identified.</returns>
        public Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly)
        {
            return IdentifyLayersInternal(screenPoint, tolerance, returnPopupsOnly, CancellationToken.None);
        }

        /// <summary>
        /// Identifies the location, looking for features within the tolerance parameter.
        /// </summary>
        /// <param name="screenPoint">The point to identify on the surface, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around surface position where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> that can be used to request cancellation of the task.</param>
        /// <returns>The list of results, one for each layer identified.</returns>
        public Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly, CancellationToken cancellationToken)
        {
            return IdentifyLayersInternal(screenPoint, tolerance, returnPopupsOnly, cancellationToken);
        }

        private async Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersInternal(PointF screenPoint, double tolerance, bool returnPopupsOnly, CancellationToken cancellationToken)
        {
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return new Esri.ArcGISRuntime.Internal.IdentifyLayerResultList(
                await _coreReference.IdentifyLayers(
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly)
                    .AsTask<RuntimeCoreNet.GeneratedWrappers.CoreArray>(cancellationToken)
                    .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Identifies the location, looking for features within the tolerance parameter.
        /// </summary>
        /// <param name="screenPoint">The point to identify on the surface, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around surface position where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="maximumResultsPerLayer">The maximum number of features to return per layer.</param>
        /// <returns>The list of results, one for each layer identified.</returns>
        public Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResultsPerLayer)
        {
            return IdentifyLayersInternal(screenPoint, tolerance, returnPopupsOnly, maximumResultsPerLayer, CancellationToken.None);
        }

        /// <summary>
        /// Identifies the location, looking for features within the tolerance parameter.
        /// </summary>
        /// <param name="screenPoint">The point to identify on the surface, in device-independent pixels.</param>
        /// <param name="tolerance">The tolerance, in device-independent pixels, around surface position where the identify will search.</param>
        /// <param name="returnPopupsOnly">Indicates whether or not to skip features or geoelements without popups.</param>
        /// <param name="maximumResultsPerLayer">The maximum number of features to return per layer.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> that can be used to request cancellation of the task.</param>
        /// <returns>The list of results, one for each layer identified.</returns>
        public Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersAsync(PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResultsPerLayer, CancellationToken cancellationToken)
        {
            return IdentifyLayersInternal(screenPoint, tolerance, returnPopupsOnly, maximumResultsPerLayer, cancellationToken);
        }

        private async Task<IReadOnlyList<IdentifyLayerResult>> IdentifyLayersInternal(PointF screenPoint, double tolerance, bool returnPopupsOnly, long maximumResultsPerLayer, CancellationToken cancellationToken)
        {
            if (screenPoint == null)
            {
                throw new ArgumentNullException(nameof(screenPoint));
            }

            return new Esri.ArcGISRuntime.Internal.IdentifyLayerResultList(
                await _coreReference.IdentifyLayers(
                    TransformToDrawSurface(screenPoint),
                    tolerance,
                    returnPopupsOnly,
                    (int)maximumResultsPerLayer)
                    .AsTask<RuntimeCoreNet.GeneratedWrappers.CoreArray>(cancellationToken)
                    .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Screen points pass through unchanged. No unit conversion happens here.
        /// </summary>
        internal RuntimeCoreNet.GeneratedWrappers.CoreCoordinate2D TransformToDrawSurface(PointF p)
        {
            return TransformToDrawSurface(p.X, p.Y);
        }

        internal RuntimeCoreNet.GeneratedWrappers.CoreCoordinate2D TransformToDrawSurface(double x, double y)
        {
            return new RuntimeCoreNet.GeneratedWrappers.CoreCoordinate2D { X = x, Y = y };
        }

        internal PointF TransformFromDrawSurface(RuntimeCoreNet.GeneratedWrappers.CoreCoordinate2D corePoint)
        {
            return new PointF((float)corePoint.X, (float)corePoint.Y);
        }

        internal RuntimeCoreNet.GeneratedWrappers.CoreCoordinate2D GetCenterOfView()
        {
            var size = GetCoreViewSize();
            // Center of the area left by the insets, for example width 1000, left 200, right 0
            // gives x = 600.
            return TransformToDrawSurface((size.Width + _viewInsetsLeft - _viewInsetsRight) / 2d, (size.Height + _viewInsetsTop - _viewInsetsBottom) / 2d);
        }

        #endregion //Identify

        #region User Interaction Events

        /// <summary>
        /// Handles creation of a UserInteractionHandler, which is platform specific.
        /// </summary>
        /// <returns>Returns a UserInteractionHandler to be registered to this view.</returns>
        private Esri.ArcGISRuntime.UI.UserInteractionHandler CreateInteractionHandler()
        {
            return new Esri.ArcGISRuntime.UI.AndroidDeviceInteractionHandler(this, Context);
        }

        internal virtual bool OnGeoViewTapped(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            // Any tap collapses the attribution, even when no tap handler is attached.
            CollapseAttribution();
            // The map location is computed only when someone listens. Public handlers run first,
            // and interface handlers run only if Handled is still false.
            if (GeoViewTapped != null || _geoViewTapped != null)
            {
                var location = ScreenToLocationInternal(screenLocation);
                var eventArgs = new GeoViewInputEventArgs(screenLocation, location, device);
                GeoViewTapped?.Invoke(this, eventArgs);
                if (!eventArgs.Handled)
                {
                    _geoViewTapped?.Invoke(this, eventArgs);
                }
                return eventArgs.Handled;
            }
            return false;
        }

        internal virtual bool OnGeoViewDoubleTapped(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            if (GeoViewDoubleTapped != null || _geoViewDoubleTapped != null)
            {
                var location = ScreenToLocationInternal(screenLocation);
                var eventArgs = new GeoViewInputEventArgs(screenLocation, location, device);
                GeoViewDoubleTapped?.Invoke(this, eventArgs);
                if (!eventArgs.Handled)
                {
                    _geoViewDoubleTapped?.Invoke(this, eventArgs);
                }
                return eventArgs.Handled;
            }
            return false;
        }

        internal virtual bool OnGeoViewHolding(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            // Holding has no interface handler, only the public event.
            if (GeoViewHolding != null)
            {
                var location = ScreenToLocationInternal(screenLocation);
                var eventArgs = new GeoViewInputEventArgs(screenLocation, location, device);
                GeoViewHolding.Invoke(this, eventArgs);
                return eventArgs.Handled;
            }
            return false;
        }

        internal virtual bool OnGeoViewPointerDown()
        {
            return false;
        }

        internal virtual bool OnGeoViewKeyDown(string keyName, bool isRepeat, TimeSpan totalDuration, TimeSpan timeSinceLastRepeat, out bool startTracking)
        {
            startTracking = false;
            return false;
        }

        internal void OnGeoViewTouchDown()
        {
            CollapseAttribution();
        }

        internal virtual bool OnGeoViewKeyUp(string keyName)
        {
            return false;
        }

        private MapPoint ScreenToLocationInternal(PointF screenLocation)
        {
            if (this is MapView)
            {
                return ((MapView)this).ScreenToLocation(screenLocation);
            }
            if (this is SceneView)
            {
                return ((SceneView)this).ScreenToBaseSurface(screenLocation);
            }
            // Subclasses other than MapView and SceneView throw here.
            throw new NotSupportedException();
        }

        internal virtual bool OnGeoViewHoldEnded(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
            return false;
        }

        internal virtual bool OnGeoViewPointerWheel(PointF screenLocation, double rollAmount, DeviceIndependentPointingDevice device)
        {
            return false;
        }

        internal virtual bool OnGeoViewManipulationDelta(PointF origin, PointF screenLocation, double translateX, double translateY, double scale, double rotation, bool isFlick, DeviceIndependentPointingDevice device)
        {
            return false;
        }

        internal virtual void OnGeoViewManipulationComplete(PointF screenLocation, DeviceIndependentPointingDevice device)
        {
        }

        internal virtual bool OnGeoViewTwoFingerTap(PointF screenLocation)
        {
            return false;
        }

        #endregion //User Interaction Events

        #region Public events

        /// <summary>
        /// Raised when the user clicks and releases on the GeoView control.
        /// </summary>
        public event EventHandler<GeoViewInputEventArgs> GeoViewTapped;

        /// <summary>
        /// Raised when the user double clicks on the GeoView control.
        /// </summary>
        public event EventHandler<GeoViewInputEventArgs> GeoViewDoubleTapped;

        /// <summary>
        /// Raised when the user presses and holds on the GeoView control.
        /// </summary>
        public event EventHandler<GeoViewInputEventArgs> GeoViewHolding;

        internal event EventHandler<GeoViewInputEventArgs> DragCompleted;

        internal void RaiseDragCompleted(GeoViewInputEventArgs eventArgs)
        {
            // The internal event runs first. Interface handlers run only if it left Handled false.
            DragCompleted?.Invoke(this, eventArgs);
            if (!eventArgs.Handled)
            {
                _geoViewDragCompleted?.Invoke(this, eventArgs);
            }
        }

        event EventHandler<IGeoViewInputEventArgs> IGeoView.GeoViewDoubleTapped
        {
            add { _geoViewDoubleTapped += value; }
            remove { _geoViewDoubleTapped -= value; }
        }

        event EventHandler<IGeoViewInputEventArgs> IGeoView.GeoViewTapped
        {
            add { _geoViewTapped += value; }
            remove { _geoViewTapped -= value; }
        }

        event EventHandler<IGeoViewInputEventArgs> IGeoView.DragCompleted
        {
            add { _geoViewDragCompleted += value; }
            remove { _geoViewDragCompleted -= value; }
        }

        #endregion //Public events

        #region Properties

        /// <summary>
        /// The flag makes setters that check it skip writing back to the core. The Labeling setter
        /// does not check it and writes its value back.
        /// </summary>
        private void InitializeDependencyProperties()
        {
            _initializingDependencyProperties = true;
            // Captures the current SynchronizationContext for the collection, so this must run on
            // the UI thread. A null result is replaced by an empty collection.
            GraphicsOverlays = Esri.ArcGISRuntime.UI.GraphicsOverlayCollection.CreateFromCore(_coreReference.GraphicsOverlays, SynchronizationContext.Current) ?? new Esri.ArcGISRuntime.UI.GraphicsOverlayCollection();
            this.SelectionProperties = SelectionProperties.CreateFromCore(_coreReference.SelectionProperties);
            Labeling = ViewLabelProperties.CreateFromCore(_coreReference.Labeling);
            _initializingDependencyProperties = false;
        }

        internal GraphicsOverlay SketchOverlay
        {
            get
            {
                // The wrapper is built once from the core and then served from the cache until
                // RefreshSketchOverlay clears it.
                return RuntimeLazy.Get(
                    ref _lazySketchOverlay, ref _lazySketchOverlayInitialized, _thisLock, _coreReference,
                    c => GraphicsOverlay.CreateFromCore(c.SketchOverlay));
            }
            set
            {
                lock (_thisLock)
                {
                    // The core is updated before the cache. Null clears the core overlay and
                    // caches null as initialized.
                    _coreReference.SketchOverlay = value?.CoreGraphicsOverlay;
                    _lazySketchOverlay = value;
                    _lazySketchOverlayInitialized = true;
                }
            }
        }

        internal void RefreshSketchOverlay()
        {
            lock (_thisLock)
            {
                // The next read rebuilds the wrapper from the core's current sketch overlay.
                _lazySketchOverlay = null;
                _lazySketchOverlayInitialized = false;
            }
        }

        /// <summary>
        /// Explicit implementation, so subscribing requires a cast to INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Always dispatched, even from the UI thread. The subscriber list is captured at call
        /// time.
        /// </summary>
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = _propertyChanged;
            Action action = () => { handler?.Invoke(this, new PropertyChangedEventArgs(propertyName)); };
            RunOnDispatcher(action);
        }

        #region AttributionText

        /// <summary>
        /// True when attribution text is visible, false otherwise.
        /// </summary>
        public bool IsAttributionTextVisible
        {
            get
            {
                return _coreReference.IsAttributionTextVisible;
            }
            set
            {
                // Core first, then view visibility and insets, then notification. Setting the same
                // value still notifies.
                _coreReference.IsAttributionTextVisible = value;
                ApplyAttributionVisibilityToView();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the attribution text to be displayed in the map/scene view, retrieved from the underlying layers.
        /// </summary>
        public string AttributionText
        {
            get
            {
                return CoreGeoView.AttributionText;
            }
        }
        #endregion //AttributionText

        #region SpatialReference
        /// <summary>
        /// Gets the spatial reference this map or scene.
        /// </summary>
        public SpatialReference SpatialReference
        {
            get
            {

                // Cleared by the spatial reference callback. It stays null until the map or scene
                // provides a spatial reference.
                return RuntimeLazy.Get(
                    ref _spatialReference, ref _spatialReferenceInitialized, _thisLock, _coreReference,
                    c => SpatialReference.CreateFromCore(c.SpatialReference));

            }
        }
        #endregion //SpatialReference

        #region IsWrapAroundEnabled

        /// <summary>
        /// Determines if the display should wrap around the international dateline when crossed.
        /// </summary>
        public bool IsWrapAroundEnabled
        {
            get
            {
                return _coreReference.IsWrapAroundEnabled;
            }
        }

        #endregion //IsWrapAroundEnabled

        #region IsNavigating

        /// <summary>
        /// Gets a value indicating whether the view is currently navigating or being interacted with.
        /// </summary>
        public bool IsNavigating
        {
            get
            {
                // True while the core is either navigating or being interacted with.
                return _coreReference.IsNavigating || _coreReference.IsInteracting;
            }
        }
        /// <summary>
        /// Raised when navigation of the view has completed.
        /// </summary>
        public event EventHandler NavigationCompleted;
        #endregion //IsNavigating

        #region DrawStatus
        /// <summary>
        /// Gets the current draw status of the view.
        /// </summary>
        public Esri.ArcGISRuntime.UI.DrawStatus DrawStatus
        {
            get
            {
                // A direct cast, which relies on the two enums sharing values.
                return (Esri.ArcGISRuntime.UI.DrawStatus)_coreReference.DrawStatus;
            }
        }
        #endregion //DrawStatus

        #region View Insets
        /// <summary>
        /// Modifies the visible area of the MapView or SceneView without resizing it.
        /// Effects of view insets: attribution and powered by esri position are changed, the center of the visible area is changed.
        /// Passing in a large inset (i.e. the MapView is half full of controls), will result in a center around the map space available.
        /// ('s' is the center of the MapView, 'o' is the center of the area available, and 'i' is the desired inset.)
        /// ___________
        /// |          |
        /// |          |
        /// |     o    |--
        /// |    s|    |  |
        /// |          |  |
        /// |          |  i
        /// |__________|--
        /// For example, to center the MapView between a left and right inset: left equals right equals the desired inset.
        /// Changing the view insets also changes the center of the MapView due to the new visible space.
        /// </summary>
        /// <param name="left">The left side of the view in pixels</param>
        /// <param name="top">The top of the view in pixels</param>
        /// <param name="right">The right side of the view in pixels</param>
        /// <param name="bottom">The bottom of the view in pixels</param>
        public void SetViewInsets(int left, int top, int right, int bottom)
        {
            // Values are stored unchecked. Negative insets are clamped to 0 only in what is sent
            // to the core.
            _viewInsetsLeft = left;
            _viewInsetsTop = top;
            _viewInsetsRight = right;
            _viewInsetsBottom = bottom;
            UpdateViewInsets();
        }

        /// <summary>
        /// Gets the left position for the inset in pixels.
        /// </summary>
        public int ViewInsetsLeft
        {
            get
            {
                return _viewInsetsLeft;
            }
        }

        /// <summary>
        /// Gets the top position for the inset in pixels.
        /// </summary>
        public int ViewInsetsTop
        {
            get
            {
                return _viewInsetsTop;
            }
        }

        /// <summary>
        /// Gets the right position for the inset in pixels.
        /// </summary>
        public int ViewInsetsRight
        {
            get
            {
                return _viewInsetsRight;
            }
        }

        /// <summary>
        /// Gets the bottom position for the inset in pixels.
        /// </summary>
        public int ViewInsetsBottom
        {
            get
            {
                return _viewInsetsBottom;
            }
        }

        /// <summary>
        /// Triggers logic to update view insets. Also used to change attribution text view.
        /// </summary>
        private void UpdateViewInsets()
        {
            // The core expects view insets to be in Device Independent Pixels.
            var scale = GetScaleFactor();
            // Pixels to density-independent units, for example 300 px at density 2.0 is 150.
            var leftIndependent = _viewInsetsLeft / scale;
            var topIndependent = _viewInsetsTop / scale;
            var rightIndependent = _viewInsetsRight / scale;
            var bottomIndependent = _viewInsetsBottom / scale;

            if (_attributionView != null)
            {
                // Padding is in pixels and leaves the top out, so the strip stays at the bottom,
                // above the bottom inset.
                _attributionView.SetPadding(_viewInsetsLeft, 0, _viewInsetsRight, _viewInsetsBottom);
            }

            // The height of the esriAttribution text block is view measured.
            double attributionHeight = GetAttributionHeight();

            // Argument order is left, right, top, bottom. The bottom adds the strip height, for
            // example a 40 px strip at density 2.0 adds 20.
            var viewInsets = new Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers.CoreInsets(
                Math.Max(0, leftIndependent),
                Math.Max(0, rightIndependent),
                Math.Max(0, topIndependent),
                Math.Max(0, attributionHeight + bottomIndependent));

            // Only map views receive insets. For other core views they are stored but not sent.
            if (CoreGeoView is RuntimeCoreNet.GeneratedWrappers.CoreMapView)
            {
                ((RuntimeCoreNet.GeneratedWrappers.CoreMapView)CoreGeoView).ViewInsets = viewInsets;
            }
        }

        private double GetAttributionHeight()
        {
            if (IsAttributionTextVisible)
            {
                // Measures the "Powered by" view height, which is 0 before the first layout.
                return (_poweredByEsriTextView?.Height ?? 0) / GetScaleFactor(); // In GeoView coordinates
            }

            return 0;
        }

        #endregion

        /// <summary>
        /// Gets or sets the time extent defining the current time or time range visible in the view.
        /// </summary>
        /// <value>The time extent defining the current time or time range visible in the view.</value>
        public TimeExtent TimeExtent
        {
            get
            {
                return RuntimeLazy.Get(
                    ref _lazyTimeExtent, ref _lazyTimeExtentInitialized, _thisLock, _coreReference,
                    c => TimeExtent.CreateFromCore(c.TimeExtent));
            }
            set
            {
                lock (_thisLock)
                {
                    // The flag is set only around the core write, under the lock, so the core's
                    // callback does not clear the value cached just below.
                    _suppressTimeExtentChangedEvent = true;
                    _coreReference.TimeExtent = value?.CoreTimeExtent;
                    _suppressTimeExtentChangedEvent = false;

                    _lazyTimeExtent = value;
                    _lazyTimeExtentInitialized = true;
                }

                // Notifies even when the same value is set again.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the object that defines how selected features or geoelements are visually displayed in this view.
        /// </summary>
        public SelectionProperties SelectionProperties
        {
            get
            {
                return
                    RuntimeLazy.Get(
                        ref _lazySelectionProperties, ref _lazySelectionPropertiesInitialized, _thisLock, CoreGeoView,
                        c => SelectionProperties.CreateFromCore(c.SelectionProperties));
            }
            set
            {
                lock (_thisLock)
                {
                    // During initialization the value came from the core, so it is not written
                    // back. Null sends a new default core object.
                    if (!_initializingDependencyProperties)
                    {
                        CoreGeoView.SelectionProperties = value?.CoreSelectionProperties ??
                                                          new Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers.CoreSelectionProperties();
                    }

                    _lazySelectionProperties = value;
                    _lazySelectionPropertiesInitialized = true;
                }

                OnPropertyChanged();
            }
        }

        #region Labeling

        /// <summary>
        /// Convenience wrapper around the class <see cref="Esri.ArcGISRuntime.UI.ViewLabelProperties"/>, which has all the common functions for labeling.
        /// </summary>
        /// <value>Methods for one stop access to label management on all layers of a MapView and a SceneView</value>
        /// <example>
        /// <para>
        /// MapView m_mapView = new MapView();
        /// m_mapView.Labeling.EnableAll();
        /// m_mapView.Labeling.DisableLabels(myFeatureLayer);
        /// m_mapView.Labeling.DisableAll();
        /// </para>
        /// </example>
        public ViewLabelProperties Labeling
        {
            get
            {
                return RuntimeLazy.GetNonNull(
                    ref _lazyViewLabelProperties, _thisLock, _coreReference,
                    c => ViewLabelProperties.CreateFromCore(c.Labeling));
            }
            set
            {
                lock (_thisLock)
                {
                    // Null sends a new default core object, while the cache stores null.
                    _coreReference.Labeling = value?.CoreViewLabelProperties ?? new Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers.CoreViewLabelProperties();
                    _lazyViewLabelProperties = value;
                }

                OnPropertyChanged();
            }
        }

        #endregion

        #endregion // Properties

        #region Rendering

        internal RuntimeCoreNet.GeneratedWrappers.CoreDevice CoreDevice
        {
            // Null until the renderer exists and has a device, and always null without a renderer.
            get { return mRenderer?.CoreDevice; }
        }

        /// <summary>
        /// Raised by the subclasses when this element's size changes.
        /// </summary>
        /// <param name="oldWidth">The previous Width of this element in pixels</param>
        /// <param name="oldHeight">The previous Height of this element in pixels</param>
        /// <param name="newWidth">The new Width of this element in pixels</param>
        /// <param name="newHeight">The new Height of this element in pixels</param>
        /// <param name="notifyResizeCompleteCallback">Invoked after a delayed resize has been applied</param>
        internal void OnSurfaceSizeChanged(double oldWidth, double oldHeight, double newWidth, double newHeight, Action notifyResizeCompleteCallback = null)
        {
            // If the resize starts but a new resize is triggered before that, we need to wait for
            // the new size to settle.
            if (oldWidth == 0 && oldHeight == 0 && _resizeDelayTimer == null)
            {
                // The first sizing from 0×0 is applied immediately, without the completion
                // callback. Later sizes wait 0.2 s, so rapid changes collapse into one resize.
                ResizeSurface(newWidth, newHeight);
            }
            else
            {
                if (_resizeDelayTimer != null)
                {
                    // A pending timer is dropped and the method runs again. It then restarts the
                    // 0.2 s window with the newest size, or applies that size at once if the old
                    // size was 0×0.
                    _resizeDelayTimer.Stop();
                    _resizeDelayTimer = null;

                    OnSurfaceSizeChanged(oldWidth, oldHeight, newWidth, newHeight, notifyResizeCompleteCallback);
                    return;
                }
                else
                {
                    _resizeDelayTimer = new Esri.ArcGISRuntime.Internal.DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.2) };
                    _resizeDelayTimer.Tick += (s, t) =>
                    {
                        if (_resizeDelayTimer != null)
                        {
                            _resizeDelayTimer.Stop();
                        }
                        // Only the size captured by the last timer is applied.
                        _resizeDelayTimer = null;

                        ResizeSurface(newWidth, newHeight);
                        notifyResizeCompleteCallback?.Invoke();
                    };
                    _resizeDelayTimer.Start();
                }
            }
        }

        private void ResizeSurface(double width, double height)
        {
            // A zero dimension is ignored and the core keeps its previous size.
            if (width == 0 || height == 0)
            {
                return;
            }

            // Truncated, for example 812.9 becomes 812.
            var pixelWidth = (int)width;
            var pixelHeight = (int)height;

            // Check whether the core view is already at the new size.
            var coreSize = GetCoreViewSize();
            if (coreSize == System.Drawing.Size.Empty || pixelWidth != coreSize.Width || pixelHeight != coreSize.Height)
            {
                // The screen scale is set before resizing, so the core sizes for the current
                // density.
                _coreReference.SetScreenScale((float)GetScaleFactor());
                ResizeCoreView(pixelWidth, pixelHeight);
                OnSizeAppliedToCoreView();
            }
                       
        }

        /// <summary>
        /// Indicates whether the view has had its size set.
        /// </summary>
        internal bool CoreViewHasSize { get; private set; }

        internal virtual void OnSizeAppliedToCoreView()
        {
            CoreViewHasSize = true;
            _coreReference.HasValidSize();
        }
        
        internal void StopRendering()
        {
            // Pausing discards GPU resources. Nothing happens when there is no device or the view
            // is already paused.
            if ((this.CoreGeoView != null) && !this.CoreGeoView.IsPaused() )
            {
                if (CoreDevice != null)
                    this.CoreGeoView.Pause(this.CoreDevice, RuntimeCoreNet.GeneratedWrappers.CoreGraphicsHardwareResources.Discard);
            }
        }

        internal void StartRendering()
        {
            // Throws before the renderer has created a device.
            if (CoreDevice == null)
                throw new InvalidOperationException("Device not initialized");

            if ((this.CoreGeoView != null) && this.CoreGeoView.IsPaused() && CoreDevice != null)
            {
                this.CoreGeoView.Resume(CoreDevice);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not automatic rendering is enabled.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal bool IsManualRendering
        {
            get { return _isManualRendering; }
            set
            {
                if (IsManualRendering != value)
                {
                    _isManualRendering = value;
                    // Leaving manual mode restarts frame-driven rendering when a device exists.
                    // Entering manual mode only sets the flag.
                    if (CoreDevice != null && !value)
                    {
                        mRenderer.StartChoreographer();
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the contents of the control. 
        /// </summary>
        /// <remarks>You must call this method when automatic rendering is disabled (<see cref="IsManualRendering" />).
        ///  When automatic rendering is enabled (default) the control gets redrawn as soon as something changes in the MapView.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void RenderFrame()
        {
            if (!IsManualRendering)
            {
                throw new InvalidOperationException("View is not in manual rendering mode");
            }
            mRenderer.RenderFrame();
        }
        #endregion
    }
}
