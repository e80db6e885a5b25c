/*
 * Puts graphics in overlays and features in layers of a 400 x 300 px map view centred on (0, 0) at
 * 1000 m per DIP, then identifies at screen points and checks what comes back. Helpers place each
 * element by the pixel it should sit under and add overlays and layers on the UI thread in order.
 * Each identify also runs on the UI thread, and the helpers wait for its task. The tests cover
 * hits and misses against the tolerance, the order of results across overlays and layers, the
 * tolerance's unit at two display densities, a maximum result count, cancellation and null
 * arguments.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Util;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;

namespace Esri.ArcGISRuntime.Tests
{
    public class IdentifyTests
    {
        // The scale at which a DIP shows 1000 m (a DIP is 1/96 inch).
        private const double Scale = 96 * 39.3700787 * 1000;

        /// <summary>
        /// 50 px right of the centre, so at density 1 it sits over (50000, 0) m.
        /// </summary>
        private static readonly PointF s_point = new PointF(250, 150);

        // A 400 x 300 pixel map view centred on (0, 0) at 1000 m a DIP.
        private static MapView Create()
        {
            var view = Host.MapView(400, 300);
            Host.Ui(() => view.SetViewpoint(new Viewpoint(new MapPoint(0, 0, SpatialReferences.WebMercator), Scale)));
            return view;
        }

        // The location under pixel (x, y): the centre (200, 150) is (0, 0), a pixel is 1000 / density m, y up.
        private static MapPoint At(double x, double y, double density = 1) =>
            new MapPoint((x - 200) * 1000 / density, (150 - y) * 1000 / density, SpatialReferences.WebMercator);

        /// <summary>
        /// Each call adds a new overlay after those already in the view, and the tests below expect
        /// later overlays to be reported as the topmost.
        /// </summary>
        private static GraphicsOverlay AddOverlay(MapView view, params Graphic[] graphics) => Host.Ui(() =>
        {
            var overlay = new GraphicsOverlay();
            Array.ForEach(graphics, overlay.Graphics.Add);
            view.GraphicsOverlays.Add(overlay);
            return overlay;
        });

        private static FeatureLayer AddLayer(MapView view, params Feature[] features) => Host.Ui(() =>
        {
            var table = new FeatureTable();
            Array.ForEach(features, table.AddFeature);
            var layer = new FeatureLayer(table);
            view.Map.OperationalLayers.Add(layer);
            return layer;
        });

        /// <summary>
        /// The tolerance is in DIPs and popups-only is off; the matching graphics come back as an
        /// array.
        /// </summary>
        private static Graphic[] Found(MapView view, GraphicsOverlay overlay, float x, float y, double tolerance = 5) =>
            Host.UiAsync(() => view.IdentifyGraphicsOverlayAsync(overlay, new PointF(x, y), tolerance, false)).Graphics.ToArray();

        [Fact]
        public void IdentifyGraphicsOverlayFindsTheGraphicsUnderThePointAndNothingElsewhere()
        {
            var view = Create();
            var point = new Graphic(At(253, 150), null);
            // A square from pixel (100, 50) to (140, 90); pixel (120, 70) lies inside it, so it is
            // found even with a tolerance of 0.
            var area = new Graphic(new Polygon(new[] { At(100, 50), At(140, 50), At(140, 90), At(100, 90) }, SpatialReferences.WebMercator), null);
            var overlay = AddOverlay(view, point, area);

            // The point graphic sits 3 px right of (250, 150), inside the 5 DIP tolerance; from
            // the centre (200, 150) it is 53 px away, so that lookup is empty.
            Assert.Equal(new[] { point }, Found(view, overlay, 250, 150));
            Assert.Equal(new[] { area }, Found(view, overlay, 120, 70, 0));
            Assert.Empty(Found(view, overlay, 200, 150));
        }

        [Fact]
        public void IdentifyGraphicsOverlaysReturnsTheOverlaysWithHitsTopmostFirst()
        {
            var view = Create();
            var low = new Graphic(At(250, 150), null);
            var high = new Graphic(At(251, 151), null);
            var bottom = AddOverlay(view, low);
            // The top overlay's other graphic, 50 px to the right, is outside the tolerance, and
            // the third overlay has no hit, so neither shows up in the results.
            var top = AddOverlay(view, new Graphic(At(300, 150), null), high);
            AddOverlay(view, new Graphic(At(100, 100), null));

            var results = Host.UiAsync(() => view.IdentifyGraphicsOverlaysAsync(s_point, 5, false));

            Assert.Equal(new[] { top, bottom }, results.Select(r => r.GraphicsOverlay));
            Assert.Equal(new[] { high, low }, results.SelectMany(r => r.Graphics));
        }

        [Fact]
        public void IdentifyLayerFindsTheFeaturesUnderThePointUnlessCanceled()
        {
            var view = Create();
            var hit = new Feature(At(250, 147));
            // The second feature is 10 px above the point, outside the tolerance of 5.
            var layer = AddLayer(view, hit, new Feature(At(250, 140)));

            var result = Host.UiAsync(() => view.IdentifyLayerAsync(layer, s_point, 5, false, CancellationToken.None));

            Assert.Same(layer, result.Layer);
            Assert.Equal(new GeoElement[] { hit }, result.GeoElements);
            // A token that is already canceled makes the identify end in a cancellation instead of
            // a result.
            var canceled = new CancellationToken(true);
            Assert.ThrowsAny<OperationCanceledException>(() => Host.UiAsync(() => view.IdentifyLayerAsync(layer, s_point, 5, false, canceled)));
        }

        [Fact]
        public void IdentifyLayersReturnsTheLayersWithHitsTopmostFirst()
        {
            var view = Create();
            var low = new Feature(At(250, 150));
            var high = new Feature(At(249, 149));
            var bottom = AddLayer(view, low);
            var top = AddLayer(view, high, new Feature(At(260, 150)));
            AddLayer(view, new Feature(At(100, 100)));

            var results = Host.UiAsync(() => view.IdentifyLayersAsync(s_point, 5, false));

            Assert.Equal(new Layer[] { top, bottom }, results.Select(r => r.Layer));
            Assert.Equal(new GeoElement[] { high, low }, results.SelectMany(r => r.GeoElements));
        }

        [Theory]
        [InlineData(1f, 5, false)]
        [InlineData(1f, 7, true)]
        [InlineData(2f, 2, false)]
        [InlineData(2f, 4, true)]
        public void TheToleranceIsInDips(float density, double tolerance, bool hit)
        {
            // The graphic lies 6 pixels right of the point: 6 DIPs at density 1, 3 DIPs at density 2.
            float old = DisplayMetrics.HostDensity;
            // Tests run one at a time, so the changed HostDensity is seen by this test only, and
            // finally puts the old value back for the rest.
            try
            {
                DisplayMetrics.HostDensity = density;
                var view = Create();
                // At(256, 150, density) is 6000 / density m east, which is 6 px at either density
                // because a pixel covers 1000 / density m.
                var overlay = AddOverlay(view, new Graphic(At(256, 150, density), null));

                Assert.Equal(hit ? 1 : 0, Found(view, overlay, 250, 150, tolerance).Length);
            }
            finally
            {
                DisplayMetrics.HostDensity = old;
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void AMaximumKeepsTheTopmostElementsOfEachOverlayOrLayer(int call)
        {
            var view = Create();
            // Three elements at the same spot in one overlay and in one layer; with a maximum of
            // 2, only the last two added come back, topmost first.
            var graphics = Enumerable.Range(0, 3).Select(i => new Graphic(At(250, 150), null)).ToArray();
            var features = Enumerable.Range(0, 3).Select(i => new Feature(At(250, 150))).ToArray();
            var overlay = AddOverlay(view, graphics);
            var layer = AddLayer(view, features);

            // Calls 0 and 1 identify graphics in one or all overlays, and 2 and 3 identify
            // features in one or all layers. Single holds because the view has only one overlay
            // and one layer.
            var found = call switch
            {
                0 => Host.UiAsync(() => view.IdentifyGraphicsOverlayAsync(overlay, s_point, 5, false, 2)).Graphics,
                1 => Host.UiAsync(() => view.IdentifyGraphicsOverlaysAsync(s_point, 5, false, 2)).Single().Graphics,
                2 => Host.UiAsync(() => view.IdentifyLayerAsync(layer, s_point, 5, false, 2)).GeoElements,
                _ => Host.UiAsync(() => view.IdentifyLayersAsync(s_point, 5, false, 2)).Single().GeoElements,
            };

            Assert.Equal(call < 2 ? new GeoElement[] { graphics[2], graphics[1] } : new GeoElement[] { features[2], features[1] }, found);
        }

        [Fact]
        public void NullArgumentsThrow()
        {
            var view = Create();
            Assert.Equal("graphicsOverlay", NullParameter(() => view.IdentifyGraphicsOverlayAsync(null, s_point, 5, false)));
            Assert.Equal("screenPoint", NullParameter(() => view.IdentifyGraphicsOverlaysAsync(null, 5, false)));
            Assert.Equal("layer", NullParameter(() => view.IdentifyLayerAsync(null, s_point, 5, false)));
            Assert.Equal("screenPoint", NullParameter(() => view.IdentifyLayersAsync(null, 5, false, 1)));
        }

        /// <summary>
        /// Host.Ui hands back the identify task. ThrowsAsync records the ArgumentNullException
        /// whether the call throws it on the UI thread or the task faults with it, and the method
        /// returns that exception's parameter name.
        /// </summary>
        private static string NullParameter(Func<Task> call) =>
            Assert.ThrowsAsync<ArgumentNullException>(() => Host.Ui(call)).GetAwaiter().GetResult().ParamName;
    }
}
