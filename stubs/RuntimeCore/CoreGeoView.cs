// Stand-in for the native map engine's generated wrapper: the state, callbacks and identify shared by map and scene views.
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>
    /// A view of the engine: pixel size and screen scale (DIPs = pixels / screen scale; screen points are pixels),
    /// rendering state, overlays, identify and the view callbacks, which fire synchronously when their value changes.
    /// </summary>
    public abstract class CoreGeoView
    {
        // DIPs per metre (a DIP is 1/96 inch): metres per DIP = scale / DipsPerMetre.
        internal const double DipsPerMetre = 96 * 39.3700787;

        private readonly HashSet<long> _knownLayers = new HashSet<long>();
        private ICoreCallback_GeoView_AttributionChanged _attributionChanged;
        private ICoreCallback_GeoView_DrawRequested _drawRequested;
        private ICoreCallback_GeoView_DrawStatusChanged _drawStatusChanged;
        private ICoreCallback_GeoView_LayerViewStateChanged _layerViewStateChanged;
        private ICoreCallback_GeoView_NavigationChanged _navigationChanged;
        private ICoreCallback_GeoView_SpatialReferenceChanged _spatialReferenceChanged;
        private ICoreCallback_GeoView_TimeExtentChanged _timeExtentChanged;
        private ICoreCallback_GeoView_ViewpointChanged _viewpointChanged;
        private CoreVector _layers;
        private CoreTimeExtent _timeExtent;
        private bool _isInteracting;
        private bool _paused = true;

        internal CoreGeoView(int width, int height, float screenScale, CorePulseThread pulseThread)
        {
            Width = Math.Max(0, width);
            Height = Math.Max(0, height);
            ScreenScale = screenScale > 0 ? screenScale : 1;
        }

        /// <summary>Gets the width in pixels.</summary>
        public int Width { get; private set; }

        /// <summary>Gets the height in pixels.</summary>
        public int Height { get; private set; }

        /// <summary>Gets the pixels per DIP.</summary>
        public float ScreenScale { get; private set; }

        /// <summary>Gets the spatial reference of the map or scene shown (null when none).</summary>
        public CoreSpatialReference SpatialReference { get; private set; }

        /// <summary>Gets whether the view wraps around the dateline.</summary>
        public virtual bool IsWrapAroundEnabled => false;

        /// <summary>Gets the layers' attribution strings joined with ", ".</summary>
        public string AttributionText { get; private set; } = string.Empty;

        /// <summary>Gets or sets whether the attribution is shown.</summary>
        public bool IsAttributionTextVisible { get; set; } = true;

        /// <summary>Gets or sets the graphics overlays (items are <see cref="CoreGraphicsOverlay"/>, bottom first).</summary>
        public CoreVector GraphicsOverlays { get; set; } = new CoreVector();

        /// <summary>Gets or sets the overlay used for sketching.</summary>
        public CoreGraphicsOverlay SketchOverlay { get; set; }

        /// <summary>Gets or sets how selections are drawn.</summary>
        public CoreSelectionProperties SelectionProperties { get; set; } = new CoreSelectionProperties();

        /// <summary>Gets or sets how labels are drawn.</summary>
        public CoreViewLabelProperties Labeling { get; set; } = new CoreViewLabelProperties();

        /// <summary>Gets or sets the time extent shown (raises TimeExtentChanged).</summary>
        public CoreTimeExtent TimeExtent
        {
            get => _timeExtent;
            set
            {
                _timeExtent = value;
                _timeExtentChanged?.TimeExtentChanged();
            }
        }

        /// <summary>Gets or sets whether the user is interacting; navigation ends when it is set back to false.</summary>
        public bool IsInteracting
        {
            get => _isInteracting;
            set
            {
                _isInteracting = value;
                if (!value && !IsAnimating)
                {
                    EndNavigation();
                }
            }
        }

        /// <summary>Gets whether the view is navigating.</summary>
        public bool IsNavigating { get; private set; }

        /// <summary>Gets the draw status.</summary>
        public CoreDrawStatus DrawStatus { get; private set; } = CoreDrawStatus.Completed;

        /// <summary>Gets whether the view was disposed.</summary>
        public bool IsDisposed { get; }

        // Ready to convert coordinates: a map or scene is shown and the view has a size.
        internal bool Ready => SpatialReference != null && HasValidSize();

        /// <summary>Sets the size in pixels.</summary>
        public void Resize(int width, int height)
        {
            bool changed = width != Width || height != Height;
            Width = Math.Max(0, width);
            Height = Math.Max(0, height);
            OnSizeOrDraw();
            if (changed)
            {
                OnViewChanged();
                ApplyPendingViewpoint();
            }
        }

        /// <summary>Sets the pixels per DIP.</summary>
        public void SetScreenScale(float scale)
        {
            if (scale > 0 && scale != ScreenScale)
            {
                ScreenScale = scale;
                OnViewChanged();
            }
        }

        /// <summary>Returns whether the view has a non-zero size.</summary>
        public bool HasValidSize() => Width > 0 && Height > 0;

        /// <summary>Draws a frame (unless paused); the draw status is InProgress until the next pulse (raises DrawStatusChanged).</summary>
        public void Draw(CoreDevice device)
        {
            if (_paused)
            {
                return;
            }

            OnSizeOrDraw();
            SyncLayers();
            SetDrawStatus(CoreDrawStatus.InProgress);
        }

        /// <summary>Lets the engine do its work between frames (it notices layers added to the map or scene, moves a running flick on, completes the drawing).</summary>
        public void Pulse()
        {
            SyncLayers();
            OnPulse();
            SetDrawStatus(CoreDrawStatus.Completed);
        }

        /// <summary>Pauses drawing.</summary>
        public void Pause(CoreDevice device, CoreGraphicsHardwareResources resources) => _paused = true;

        /// <summary>Resumes drawing and requests a frame.</summary>
        public void Resume(CoreDevice device)
        {
            _paused = false;
            RequestDraw();
        }

        /// <summary>Returns whether drawing is paused (it is until the first Resume).</summary>
        public bool IsPaused() => _paused;

        /// <summary>Sets the listener.</summary>
        public void SetAttributionChangedCallback(ICoreCallback_GeoView_AttributionChanged cb) => _attributionChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetDrawRequestedCallback(ICoreCallback_GeoView_DrawRequested cb) => _drawRequested = cb;

        /// <summary>Sets the listener.</summary>
        public void SetDrawStatusChangedCallback(ICoreCallback_GeoView_DrawStatusChanged cb) => _drawStatusChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetLayerViewStateChangedCallback(ICoreCallback_GeoView_LayerViewStateChanged cb) => _layerViewStateChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetNavigationChangedCallback(ICoreCallback_GeoView_NavigationChanged cb) => _navigationChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetSpatialReferenceChangedCallback(ICoreCallback_GeoView_SpatialReferenceChanged cb) => _spatialReferenceChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetTimeExtentChangedCallback(ICoreCallback_GeoView_TimeExtentChanged cb) => _timeExtentChanged = cb;

        /// <summary>Sets the listener.</summary>
        public void SetViewpointChangedCallback(ICoreCallback_GeoView_ViewpointChanged cb) => _viewpointChanged = cb;

        /// <summary>Returns the current viewpoint (null when it cannot be computed).</summary>
        public abstract CoreViewpoint GetCurrentViewpoint(ViewpointType viewpointType);

        /// <summary>Applies a viewpoint now; it waits for the map or scene (and a size, to fit a geometry).</summary>
        public abstract void SetViewpoint(CoreViewpoint viewpoint);

        /// <summary>Applies a viewpoint; completes at once with true.</summary>
        public CoreTask SetViewpointAsync(CoreViewpoint viewpoint) => Navigate(() => SetViewpoint(viewpoint));

        /// <summary>Applies a viewpoint; completes at once with true.</summary>
        public CoreTask SetViewpointAsync(CoreViewpoint viewpoint, float durationSeconds) => SetViewpointAsync(viewpoint);

        /// <summary>Applies a bookmark's viewpoint; completes at once with true (false without a viewpoint).</summary>
        public CoreTask SetBookmarkAsync(CoreBookmark bookmark) =>
            bookmark?.Viewpoint == null ? CoreTask.FromResult(false) : SetViewpointAsync(bookmark.Viewpoint);

        /// <summary>Returns Active for a layer of the map or scene shown, else NotVisible.</summary>
        public CoreLayerViewState GetLayerViewState(CoreLayer layer) =>
            new CoreLayerViewState(layer != null && Snapshot(_layers).Contains(layer) ? LayerViewStatus.Active : LayerViewStatus.NotVisible);

        /// <summary>Exports a blank image of the view's pixel size (result: <see cref="CoreImage"/>).</summary>
        public CoreTask ExportImageAsync() => CoreTask.Run(() => new CoreImage(Width, Height));

        /// <summary>Identifies the graphics of an overlay (result: <see cref="CoreIdentifyGraphicsOverlayResult"/>).</summary>
        public CoreTask IdentifyGraphicsOverlay(CoreGraphicsOverlay overlay, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly) =>
            IdentifyGraphicsOverlay(overlay, screenPoint, tolerance, returnPopupsOnly, 0);

        /// <summary>Identifies at most <paramref name="maximumResults"/> (no limit when 0 or less) graphics of an overlay.</summary>
        public CoreTask IdentifyGraphicsOverlay(CoreGraphicsOverlay overlay, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximumResults) =>
            CoreTask.Run(() => new CoreIdentifyGraphicsOverlayResult(overlay, Hits<CoreGraphic>(overlay?.Graphics, screenPoint, tolerance, returnPopupsOnly, maximumResults, g => g.Geometry)));

        /// <summary>Identifies the graphics of all overlays (result: <see cref="CoreArray"/> of results for overlays with hits).</summary>
        public CoreTask IdentifyGraphicsOverlays(CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly) =>
            IdentifyGraphicsOverlays(screenPoint, tolerance, returnPopupsOnly, 0);

        /// <summary>Identifies at most <paramref name="maximumResultsPerOverlay"/> graphics per overlay (no limit when 0 or less).</summary>
        public CoreTask IdentifyGraphicsOverlays(CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximumResultsPerOverlay) =>
            CoreTask.Run(() => new CoreArray(Snapshot(GraphicsOverlays).OfType<CoreGraphicsOverlay>().Reverse()
                .Select(o => new CoreIdentifyGraphicsOverlayResult(o, Hits<CoreGraphic>(o.Graphics, screenPoint, tolerance, returnPopupsOnly, maximumResultsPerOverlay, g => g.Geometry)))
                .Where(r => r.Graphics.Count > 0)));

        /// <summary>Identifies the features of a layer (result: <see cref="CoreIdentifyLayerResult"/>).</summary>
        public CoreTask IdentifyLayer(CoreLayer layer, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly) =>
            IdentifyLayer(layer, screenPoint, tolerance, returnPopupsOnly, 0);

        /// <summary>Identifies at most <paramref name="maximumResults"/> (no limit when 0 or less) features of a layer.</summary>
        public CoreTask IdentifyLayer(CoreLayer layer, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximumResults) =>
            CoreTask.Run(() => LayerHits(layer, screenPoint, tolerance, returnPopupsOnly, maximumResults));

        /// <summary>Identifies the features of all layers (result: <see cref="CoreArray"/> of results for layers with hits).</summary>
        public CoreTask IdentifyLayers(CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly) =>
            IdentifyLayers(screenPoint, tolerance, returnPopupsOnly, 0);

        /// <summary>Identifies at most <paramref name="maximumResultsPerLayer"/> features per layer (no limit when 0 or less).</summary>
        public CoreTask IdentifyLayers(CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximumResultsPerLayer) =>
            CoreTask.Run(() => new CoreArray(Snapshot(_layers).OfType<CoreLayer>().Reverse()
                .Select(l => LayerHits(l, screenPoint, tolerance, returnPopupsOnly, maximumResultsPerLayer))
                .Where(r => r.GeoElements.Count > 0)));

        // Returns the surface location under a screen point and the map units per DIP there (null when none).
        internal abstract CorePoint ToSurface(CoreCoordinate2D screenPoint, out double unitsPerDip);

        // Applies the viewpoint set last, once the view can.
        internal abstract void ApplyPendingViewpoint();

        // Whether the engine moves the view on its own (a flick), so that a navigation goes on after the interaction.
        internal virtual bool IsAnimating => false;

        // Called on each frame pulse.
        internal virtual void OnPulse()
        {
        }

        // Called on each resize and frame.
        internal virtual void OnSizeOrDraw()
        {
        }

        // Raises ViewpointChanged and DrawRequested.
        internal void OnViewChanged()
        {
            _viewpointChanged?.ViewpointChanged();
            RequestDraw();
        }

        // Raises DrawRequested.
        internal void RequestDraw() => _drawRequested?.DrawRequested();

        // Runs a navigation step between NavigationChanged(true) and, unless interacting or animating, NavigationChanged(false).
        internal CoreTask Navigate(Action change)
        {
            if (!IsNavigating)
            {
                IsNavigating = true;
                _navigationChanged?.NavigationChanged(true);
            }

            try
            {
                return CoreTask.Run(() =>
                {
                    change();
                    return true;
                });
            }
            finally
            {
                if (!_isInteracting && !IsAnimating)
                {
                    EndNavigation();
                }
            }
        }

        // Shows the layers of a new map or scene: loads the spatial reference and raises the callbacks.
        internal void SetSource(CoreSpatialReference spatialReference, CoreVector layers)
        {
            bool changed = !CoreSpatialReference.AreEqual(spatialReference, SpatialReference);
            SpatialReference = spatialReference;
            _layers = layers;
            lock (_knownLayers)
            {
                _knownLayers.Clear();
            }

            if (changed)
            {
                _spatialReferenceChanged?.SpatialReferenceChanged();
            }

            SyncLayers();
            RequestDraw();
        }

        // Returns the geometry in <paramref name="spatialReference, or null when it cannot be projected.
        internal static CoreGeometry TryProject(CoreGeometry geometry, CoreSpatialReference spatialReference)
        {
            try
            {
                return geometry == null ? null : GeometryEngine.ProjectCore(geometry, spatialReference);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        // Returns the vertices of a geometry (the four corners of an envelope).
        internal static IEnumerable<CorePoint> Vertices(CoreGeometry geometry)
        {
            switch (geometry)
            {
                case CorePoint p:
                    return new[] { p };
                case CoreEnvelope e:
                    return new[] { new CorePoint(e.XMin, e.YMin, null), new CorePoint(e.XMax, e.YMin, null), new CorePoint(e.XMax, e.YMax, null), new CorePoint(e.XMin, e.YMax, null) };
                case CoreMultipoint m:
                    return m.Points;
                case CorePolyline l:
                    return l.Parts.SelectMany(p => p);
                case CorePolygon a:
                    return a.Parts.SelectMany(p => p);
                default:
                    return Enumerable.Empty<CorePoint>();
            }
        }

        // Returns the envelope of points (null for none).
        internal static CoreEnvelope Extent(ICollection<CorePoint> points, CoreSpatialReference spatialReference) =>
            points.Count == 0 ? null : new CoreEnvelope(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y), spatialReference);

        // Returns a copy of a vector that another thread may be changing.
        internal static List<object> Snapshot(CoreVector vector)
        {
            while (true)
            {
                try
                {
                    return vector == null ? new List<object>() : new List<object>(vector);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        private void SetDrawStatus(CoreDrawStatus status)
        {
            if (DrawStatus != status)
            {
                DrawStatus = status;
                _drawStatusChanged?.DrawStatusChanged(status);
            }
        }

        internal void EndNavigation()
        {
            if (IsNavigating)
            {
                IsNavigating = false;
                _navigationChanged?.NavigationChanged(false);
            }
        }

        // Raises LayerViewStateChanged (Active) for layers not seen yet and AttributionChanged when the text changes.
        private void SyncLayers()
        {
            var layers = Snapshot(_layers).OfType<CoreLayer>().ToList();
            foreach (var layer in layers)
            {
                bool added;
                lock (_knownLayers)
                {
                    added = _knownLayers.Add(layer.InstanceId);
                }

                if (added)
                {
                    _layerViewStateChanged?.LayerViewStateChanged(layer, new CoreLayerViewState(LayerViewStatus.Active));
                }
            }

            string text = string.Join(", ", layers.Select(l => l.Attribution).Where(a => !string.IsNullOrEmpty(a)));
            if (text != AttributionText)
            {
                AttributionText = text;
                _attributionChanged?.AttributionChanged();
            }
        }

        private CoreIdentifyLayerResult LayerHits(CoreLayer layer, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximum) =>
            new CoreIdentifyLayerResult(layer, Hits<CoreFeature>((layer as CoreFeatureLayer)?.FeatureTable.Features, screenPoint, tolerance, returnPopupsOnly, maximum, f => f.Geometry));

        // The elements (topmost first) whose geometry contains the surface point under screenPoint or lies within
        // tolerance DIPs of it. No element has a popup, so returnPopupsOnly finds none.
        private List<T> Hits<T>(CoreVector elements, CoreCoordinate2D screenPoint, double tolerance, bool returnPopupsOnly, int maximum, Func<T, CoreGeometry> geometryOf)
        {
            var hits = new List<T>();
            double unitsPerDip = 0;
            var location = returnPopupsOnly || screenPoint == null ? null : ToSurface(screenPoint, out unitsPerDip);
            if (location == null)
            {
                return hits;
            }

            double reach = Math.Max(0, tolerance) * unitsPerDip;
            foreach (var element in Snapshot(elements).OfType<T>().Reverse())
            {
                if (maximum > 0 && hits.Count >= maximum)
                {
                    break;
                }

                var geometry = TryProject(geometryOf(element), SpatialReference);
                if (geometry != null && (GeometryEngine.ContainsCore(geometry, location)
                    || (GeometryEngine.NearestCoordinateCore(geometry, location, out double distance) != null && distance <= reach)))
                {
                    hits.Add(element);
                }
            }

            return hits;
        }
    }
}
