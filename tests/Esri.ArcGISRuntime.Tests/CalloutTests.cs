/*
 * Drives map and scene views through Host and checks what they show. The map tests use a 400 x 300
 * map centred at a known scale, so each map point has a screen point that can be worked out by
 * hand. Each test calls the view on the UI thread through Host.Ui and then polls with
 * Host.WaitUntil or Host.Settle until the view has drawn or laid out. The checks read the
 * callout's children, paddings and bounds, the attribution bar's children, and the insets the view
 * passes to its CoreReference.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Android.Util;
using Android.Views;
using Android.Widget;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;
using PointF = Android.Graphics.PointF;

namespace Esri.ArcGISRuntime.Tests
{
    /// <summary>
    /// Callout positions are checked as pixel sides and points through Leader, so a change to
    /// callout padding or border drawing changes these expectations.
    /// </summary>
    public class CalloutTests
    {
        // The scale at which a Web Mercator metre is a pixel (density 1): map (x, y) is at screen (200 + x, 150 - y).
        private const double PixelPerMetre = 96 * 39.3700787;

        /// <summary>
        /// Every map point here uses Web Mercator, the map's own spatial reference, so no location
        /// is projected unless a test asks for it.
        /// </summary>
        private static readonly SpatialReference Wm = SpatialReferences.WebMercator;

        [Fact]
        public void ShowCalloutAtShowsTheDefinitionOnTheAnchorFollowingTheViewpointUntilDismissed()
        {
            // The anchor (-50, 30) lands at screen (150, 120).
            var view = CentredMap();
            object clicked = null;
            // The click handler records the definition's Tag so the button click can be checked.
            var definition = new CalloutDefinition("Title", "Detail") { Icon = Png(20), ButtonImage = Png(20), Tag = "tag", OnButtonClick = t => clicked = t };
            var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(-50, 30, Wm), definition));

            Assert.Equal(("Bottom", 150, 120), Tip(callout));
            // The callout's first child holds the content: the icon at index 0, the title and
            // detail in a group at index 1, and the button at index 2.
            var content = Host.Ui(() => (ViewGroup)callout.GetChildAt(0));
            Assert.Equal((ViewStates.Visible, "Title", "Detail"), Host.Ui(() => (content.GetChildAt(0).Visibility,
                ((TextView)Child(content, 1, 0)).Text, ((TextView)Child(content, 1, 1)).Text)));
            // PerformClick returns true only when a click listener ran, so this waits until the
            // button is wired up.
            Host.WaitUntil(() => content.GetChildAt(2).PerformClick());
            Assert.Equal("tag", clicked);

            // Centring on -100 shifts the anchor 100 pixels right: 200 + (-50 + 100) = 250.
            Centre(view, -100);
            Host.WaitUntil(() => Leader(callout) == ("Bottom", 250, 120));
            // At centre 1000 the anchor falls at screen x 200 - 1050 = -850.
            Centre(view, 1000); // the anchor is off screen
            // The callout is hidden but still counts as shown, so it comes back when the anchor
            // returns.
            Host.WaitUntil(() => callout.Visibility == ViewStates.Gone && view.IsCalloutVisible);
            Centre(view, 0);
            Host.WaitUntil(() => callout.Visibility == ViewStates.Visible && Leader(callout) == ("Bottom", 150, 120));
            Host.Ui(() => view.DismissCallout());
            Assert.Equal((false, ViewStates.Gone), Host.Ui(() => (view.IsCalloutVisible, callout.Visibility)));
        }

        [Fact]
        public void ShowCalloutAtWithAViewMovesTheLeaderByTheOffset()
        {
            var view = CentredMap();
            var text = Host.Ui(() => new TextView(view.Context) { Text = "Hello" });
            // The anchor is (200, 150). The offset (10, 5) moves the tip to (210, 145): 10 to the
            // right and 5 up.
            var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(0, 0, Wm), text, new PointF(10, 5)));

            Assert.Equal((text, ("Bottom", 210, 145)), Host.Ui(() => (callout.GetChildAt(0), Leader(callout))));
        }

        [Fact]
        public void ShowCalloutAtThrowsForNullArguments()
        {
            var view = CentredMap();
            var p = new MapPoint(0, 0, Wm);
            Host.Ui(() =>
            {
                Assert.Throws<ArgumentNullException>("location", () => view.ShowCalloutAt(null, new CalloutDefinition("T", null)));
                Assert.Throws<ArgumentNullException>("definition", () => view.ShowCalloutAt(p, (CalloutDefinition)null));
                Assert.Throws<ArgumentNullException>("location", () => view.ShowCalloutAt(null, new View(view.Context)));
                Assert.Throws<ArgumentNullException>("calloutContent", () => view.ShowCalloutAt(p, (View)null));
            });
        }

        [Theory]
        [InlineData(4326, 0.001, 0, double.NaN, 111.32, 0, 0)] // projected: 0.001 degrees of longitude are 111.32 m
        [InlineData(0, -100, 20, double.NaN, -100, 20, 0)] // no spatial reference: the view's
        [InlineData(0, -100, 20, 5, -100, 20, 5)] // and its z is kept
        public void ShowCalloutAtAnchorsTheLocationInTheViewsSpatialReference(int wkid, double x, double y, double z, double anchorX, double anchorY, double anchorZ)
        {
            var view = CentredMap();
            // Wkid 0 means the location has no spatial reference.
            var sr = wkid == 0 ? null : new SpatialReference(wkid);
            var location = double.IsNaN(z) ? new MapPoint(x, y, sr) : new MapPoint(x, y, z, sr);
            var callout = Show(view, () => view.ShowCalloutAt(location, new CalloutDefinition("Title", null)));

            var anchor = Host.Ui(() => callout.AnchorLocation);
            // X and Y are rounded to centimetres. A location without z is expected to have Z 0.
            Assert.Equal((3857, anchorX, anchorY, anchorZ), (anchor.SpatialReference.Wkid, Math.Round(anchor.X, 2), Math.Round(anchor.Y, 2), anchor.Z));
        }

        [Theory]
        [InlineData(CalloutLeaderPosition.Automatic, 200, 150, "Bottom")] // room above
        [InlineData(CalloutLeaderPosition.Automatic, 200, 20, "Top")] // no room above: below it
        [InlineData(CalloutLeaderPosition.Automatic, 10, 150, "Left")] // no room for half the frame
        [InlineData(CalloutLeaderPosition.Automatic, 390, 150, "Right")]
        [InlineData(CalloutLeaderPosition.TopLeft, 200, 150, "Top")] // only sides of the combination
        [InlineData(CalloutLeaderPosition.Right, 200, 150, "Right")] // a single side is kept
        [InlineData(CalloutLeaderPosition.None, 200, 150, "None")] // frame corner on the anchor
        public void LeaderSideIsChosenByTheRoomAroundTheAnchor(CalloutLeaderPosition position, int x, int y, string side)
        {
            var view = CentredMap();
            Host.Ui(() => view.CalloutStyle = new CalloutStyle { LeaderPosition = position });
            // The location (x - 200, 150 - y) puts the anchor at screen (x, y).
            var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(x - 200, 150 - y, Wm), new CalloutDefinition("Title", null)));

            // The tip must sit exactly on the anchor, whichever side is chosen.
            Assert.Equal((side, x, y), Tip(callout));
        }

        [Fact]
        public void SceneCalloutOfAHiddenAnchorIsTranslucentBelowTenKilometresAndGoneOffScreen()
        {
            // The callout anchor is 100 m below the surface under a camera 20 km up.
            var view = Host.SceneView();
            Camera(view, 0, 20000);
            var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(0, 0, -100, SpatialReferences.Wgs84), new CalloutDefinition("Title", null)));

            Camera(view, 0, 5000); // the anchor is under the surface
            // An alpha of 76 out of 255 means the callout is drawn faint while its anchor is
            // hidden but the camera is near.
            Host.WaitUntil(() => callout.Background.Alpha == 76 && callout.Visibility == ViewStates.Visible);
            Camera(view, 0, 20000);
            Host.WaitUntil(() => callout.Background.Alpha == 255); // seen from above 10 km
            // Moving the camera a degree of longitude east takes the anchor out of view.
            Camera(view, 1, 20000);
            Host.WaitUntil(() => callout.Visibility == ViewStates.Gone);
        }

        [Fact]
        public void ShowCalloutForGeoElementAnchorsAtTheTapInsideAPolygonWithTheGraphicsSymbolAsIcon()
        {
            var view = CentredMap();
            // The overlay renderer's symbol has size 16 and the graphic's own symbol has size 12.
            // The icon width of 12 shows that the graphic's symbol is used first.
            var overlay = new GraphicsOverlay { Renderer = new Renderer(new Symbol(Color.Blue, 16)) };
            var square = new Polygon(new[] { new MapPoint(-50, -50, Wm), new MapPoint(50, -50, Wm), new MapPoint(50, 50, Wm), new MapPoint(-50, 50, Wm) }, Wm);
            var graphic = new Graphic(square, new Symbol(Color.Red, 12));
            overlay.Graphics.Add(graphic);
            var definition = new CalloutDefinition("Title", null);
            // The square spans screen x 150 to 250 and y 100 to 200, so the tap at (220, 140) is
            // inside it and becomes the anchor.
            var callout = Show(view, () => view.ShowCalloutForGeoElement(graphic, new PointF(220, 140), definition));

            Assert.Equal(("Bottom", 220, 140), Tip(callout));
            Assert.Equal(12, definition.Icon.Width);
            // The icon view is visible because an icon was set on the definition.
            Assert.Equal(ViewStates.Visible, Host.Ui(() => Child(callout, 0, 0).Visibility));
        }

        [Theory]
        [InlineData("point", 100, 100, 250, 130)] // the point itself
        [InlineData("envelope", 300, 140, 250, 140)] // tap outside: nearest coordinate
        [InlineData("polyline", 220, 100, 220, 150)] // nearest coordinate
        [InlineData("multipoint", 230, 120, 250, 110)] // nearest vertex
        public void ShowCalloutForGeoElementAnchorsByGeometryType(string kind, float tapX, float tapY, int screenX, int screenY)
        {
            // Anchors worked through: the point (50, 20) is at (250, 130). The envelope's right
            // edge is at x 250, so the tap at (300, 140) goes to (250, 140). The line lies at y
            // 150, so the tap at (220, 100) drops to (220, 150). The vertices are at (150, 150)
            // and (250, 110), and (250, 110) is about 22 pixels from the tap.
            var view = CentredMap();
            Geometry.Geometry geometry = kind switch
            {
                "point" => new MapPoint(50, 20, Wm),
                "envelope" => new Envelope(-50, -50, 50, 50, Wm),
                "polyline" => new Polyline(new[] { new MapPoint(-50, 0, Wm), new MapPoint(50, 0, Wm) }, Wm),
                _ => new Multipoint(new[] { new MapPoint(-50, 0, Wm), new MapPoint(50, 40, Wm) }, Wm),
            };
            var callout = Show(view, () => view.ShowCalloutForGeoElement(new Graphic(geometry, null), new PointF(tapX, tapY), new CalloutDefinition("Title", null)));

            Assert.Equal(("Bottom", screenX, screenY), Tip(callout));
        }

        [Theory]
        [InlineData("overlay renderer", 16)]
        [InlineData("feature layer renderer", 20)]
        public void ShowCalloutForGeoElementTakesTheIconFromTheRenderers(string source, int iconWidth)
        {
            var view = CentredMap();
            var graphic = new Graphic(new MapPoint(0, 0, Wm), null);
            // The graphic has no symbol, so only the overlay renderer (size 16) can give its icon.
            new GraphicsOverlay { Renderer = new Renderer(new Symbol(Color.Red, 16)) }.Graphics.Add(graphic);
            var feature = new Feature(new MapPoint(0, 0, Wm));
            var table = new FeatureTable();
            table.AddFeature(feature);
            // The layer is discarded, so the feature is linked to its renderer (size 20) only
            // through the table.
            _ = new FeatureLayer(table) { Renderer = new Renderer(new Symbol(Color.Red, 20)) };
            var definition = new CalloutDefinition("Title", null);
            Show(view, () => view.ShowCalloutForGeoElement(source == "feature layer renderer" ? feature : graphic, new PointF(200, 150), definition));

            Assert.Equal(iconWidth, definition.Icon.Width);
        }

        [Fact]
        public void CalloutStyleChangesRebuildTheCallout()
        {
            var view = CentredMap();
            var style = new CalloutStyle();
            Host.Ui(() => view.CalloutStyle = style);
            // The 60-character title makes the content wider than any MaxWidth set later.
            var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(0, 0, Wm), new CalloutDefinition(new string('x', 60), null)));

            // Changing a property on the style the view already uses is enough to rebuild the
            // callout.
            Host.Ui(() => style.LeaderPosition = CalloutLeaderPosition.Top);
            Host.WaitUntil(() => Leader(callout) == ("Top", 200, 150));
            Host.Ui(() => view.CalloutStyle = new CalloutStyle { BackgroundColor = Color.Red, BorderColor = Color.Blue, BorderWidth = 3, CornerRadius = 7, LeaderHeight = 20, MaxWidth = 100 });
            // Bottom padding is 20 for the leader, plus 7 for the corner, plus 3 for the border:
            // 30.
            Host.WaitUntil(() => callout.PaddingBottom == 30); // leader, corner and border
            // The other sides are padded 7 + 3 = 10. The width is MaxWidth plus both side
            // paddings: 100 + 10 + 10 = 120. The tip at y 150 sits a border width (3) inside the
            // bottom edge at 153.
            Assert.Equal((10, 10, 10, 120, 153), Host.Ui(() => (callout.PaddingLeft, callout.PaddingTop, callout.PaddingRight, callout.Width, callout.Bottom)));
        }

        [Fact]
        public void AttributionBarShowsTheLayersAttributionAndExpandsOnClickUntilATap()
        {
            var map = new Map(Wm);
            // The 60-character tail makes the roads text wrap to three lines when the bar is
            // expanded.
            string roads = "Roads " + new string('r', 60);
            map.OperationalLayers.Add(new FeatureLayer(new FeatureTable()) { Attribution = roads });
            map.OperationalLayers.Add(new FeatureLayer(new FeatureTable()) { Attribution = "Rivers" });
            var view = Host.MapView(map: map, attribution: true);
            var bar = Host.Ui(() => Child<LinearLayout>(view));
            var text = Host.Ui(() => (TextView)Child(bar, 0, 0));

            // Layer attributions are joined in layer order with ", ".
            Assert.Equal(roads + ", Rivers", Host.Ui(() => view.AttributionText));
            Host.WaitUntil(() => text.Text == view.AttributionText);
            Assert.Equal(("Powered by Esri", ViewStates.Visible), Host.Ui(() => (((TextView)Child(bar, 0, 1)).Text, bar.Visibility)));
            Host.Ui(() => view.IsAttributionTextVisible = false);
            Assert.Equal(ViewStates.Gone, Host.Ui(() => bar.Visibility));
            Host.Ui(() => view.IsAttributionTextVisible = true);

            // Each click toggles the text between one line and all its lines.
            void Click(int lines)
            {
                Host.Ui(() => text.PerformClick());
                Host.WaitUntil(() => text.LineCount == lines);
            }
            Click(3);
            Click(1);
            Click(3);
            // A tap on the map collapses the expanded text.
            Host.Tap(view, 200, 100);
            Host.WaitUntil(() => text.LineCount == 1);
        }

        [Fact]
        public void ViewInsetsReachTheEngineInDipsWithTheAttributionHeightPadTheBarAndMoveTheCentreAndTheCalloutsRoom()
        {
            // HostDensity is static, so the finally block restores it for the other tests.
            float density = DisplayMetrics.HostDensity;
            DisplayMetrics.HostDensity = 2;
            try
            {
                var view = Host.MapView(attribution: true);
                var bar = Host.Ui(() => Child<LinearLayout>(view));
                Centre(view, 0);
                Host.Settle();
                // The child's height in pixels divided by the density of 2 gives the bar's height
                // in DIPs.
                double poweredBy = Host.Ui(() => Child(bar, 0, 1).Height) / 2d;
                Assert.Equal((200, 150 - poweredBy), Screen(view, 0)); // half the bar's height above the middle

                Host.Ui(() => view.SetViewInsets(20, 10, 30, 40));
                Host.Settle();
                var strip = Host.Ui(() => bar.GetChildAt(0));
                var insets = Host.Ui(() => view.CoreReference.ViewInsets);
                // Insets given in pixels reach the engine halved into DIPs, and the bar's height
                // is added to the bottom inset.
                Assert.Equal((10d, 5d, 15d, 20 + poweredBy), (insets.Left, insets.Top, insets.Right, insets.Bottom));
                // The strip spans from the left inset, 20, to 400 - 30 = 370, and ends at the
                // bottom inset, 300 - 40 = 260.
                Assert.Equal((20, 370, 260), Host.Ui(() => (strip.Left, strip.Right, strip.Bottom)));
                var centre = (195, 135 - poweredBy); // the middle of the free area: ((400 + 20 - 30) / 2, (300 + 10 - 40 - bar) / 2)
                Assert.Equal(centre, Screen(view, 0));
                Centre(view, 50);
                // The viewpoint reads back X 50 at the free area's centre, so viewpoints are
                // measured from that centre and not from the view's middle.
                Assert.Equal((centre, 50d), (Screen(view, 50), Math.Round(Host.Ui(() => ((MapPoint)view.GetCurrentViewpoint(ViewpointType.CenterAndScale).TargetGeometry).X), 6)));
                Host.UiAsync(() => view.SetViewpointCenterAsync(new MapPoint(100, 0, Wm)));
                Assert.Equal(centre, Screen(view, 100));

                var callout = Show(view, () => view.ShowCalloutAt(new MapPoint(100, 0, Wm), new CalloutDefinition(new string('x', 200), null)));
                // The 200-character title would be wider than the view, so the callout is expected
                // to fit within the 350 pixels the side insets leave.
                Assert.InRange(Host.Ui(() => callout.Width), 1, 400 - 20 - 30); // within the room the insets leave
            }
            finally
            {
                DisplayMetrics.HostDensity = density;
            }
        }

        [Fact]
        public void ChildChangingMethodsAreNotSupported()
        {
            var view = Host.MapView();
            // Only methods declared on GeoView itself are counted, not inherited ones.
            var methods = typeof(GeoView).GetMethods().Where(m => m.DeclaringType == typeof(GeoView) && (m.Name.StartsWith("AddView") || m.Name.StartsWith("Remove"))).ToList();
            Assert.Equal(12, methods.Count); // 5 AddView, 7 Remove...
            foreach (var method in methods)
            {
                // Int parameters get 0 and all others get null.
                var args = method.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)0 : null).ToArray();
                // Reflection wraps the thrown exception, so the inner exception is checked.
                var ex = Host.Ui(() => Assert.Throws<TargetInvocationException>(() => method.Invoke(view, args))).InnerException;
                Assert.Equal((typeof(NotSupportedException), method.Name + " is for internal use only and is not supported on this view."), (ex.GetType(), ex.Message));
            }
        }

        // A 400 x 300 map view centred on (0, 0) at a metre a pixel.
        private static MapView CentredMap()
        {
            var view = Host.MapView();
            Centre(view, 0);
            return view;
        }

        /// <summary>
        /// The viewpoint is centred on (x, 0) at the scale where a metre is a pixel.
        /// </summary>
        private static void Centre(MapView view, double x) =>
            Host.Ui(() => view.SetViewpoint(new Viewpoint(new MapPoint(x, 0, Wm), PixelPerMetre)));

        /// <summary>
        /// X is rounded to whole pixels and Y to six decimals so it can be compared with worked
        /// values.
        /// </summary>
        private static (int, double) Screen(MapView view, double x) =>
            Host.Ui(() => view.LocationToScreen(new MapPoint(x, 0, Wm)) is var p ? ((int)Math.Round(p.X), Math.Round(p.Y, 6)) : default);

        /// <summary>
        /// The camera is at the given longitude and altitude over the equator, with heading, pitch
        /// and roll all 0.
        /// </summary>
        private static void Camera(SceneView view, double longitude, double altitude) =>
            Host.Ui(() => view.SetViewpointCamera(new Mapping.Camera(new MapPoint(longitude, 0, altitude, SpatialReferences.Wgs84), 0, 0, 0)));

        // Shows a callout, waits until it is shown and laid out, and returns it.
        private static Callout Show(GeoView view, Action show)
        {
            Host.Ui(show);
            Host.WaitUntil(() => view.IsCalloutVisible);
            Host.Settle();
            return Host.Ui(() => Child<Callout>(view));
        }

        /// <summary>
        /// The image is built from the data of a size x size CoreImage.
        /// </summary>
        private static RuntimeImage Png(int size) => new RuntimeImage(new CoreImage(size, size).Data);

        /// <summary>
        /// Returns child j of the group that is child i.
        /// </summary>
        private static View Child(ViewGroup group, int i, int j) => ((ViewGroup)group.GetChildAt(i)).GetChildAt(j);

        /// <summary>
        /// Returns the first child of type T and throws if there is none.
        /// </summary>
        private static T Child<T>(ViewGroup group) where T : View => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).OfType<T>().First();

        /// <summary>
        /// Reads the leader on the UI thread.
        /// </summary>
        private static (string, int, int) Tip(Callout callout) => Host.Ui(() => Leader(callout));

        // The leader's side (the side padded for it) and the screen point of its tip (a border width inside the edge).
        private static (string, int, int) Leader(Callout c) =>
            c.PaddingBottom > c.PaddingTop ? ("Bottom", c.Left + c.Width / 2, c.Bottom - 1)
            : c.PaddingTop > c.PaddingBottom ? ("Top", c.Left + c.Width / 2, c.Top + 1)
            : c.PaddingLeft > c.PaddingRight ? ("Left", c.Left + 1, c.Top + c.Height / 2)
            : c.PaddingRight > c.PaddingLeft ? ("Right", c.Right - 1, c.Top + c.Height / 2)
            : ("None", c.Left, c.Top);
    }
}
