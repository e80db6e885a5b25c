// Example host app: does what an Android app does with the controls, on the stand-in host (stubs/Android) and the
// engine stand-in (stubs/RuntimeCore): a UI thread, views laid out in a window, touches, a callout and an identify.
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;

namespace MapViewExample
{
    public static class Program
    {
        private static readonly Handler s_ui = new Handler(Looper.MainLooper);

        public static void Main()
        {
            var context = Android.App.Application.Context;

            // A map view over a Web Mercator map with one graphic, in a 400 x 300 pixel window, centred on (0, 0).
            var overlay = new GraphicsOverlay();
            var tapped = new TaskCompletionSource<GeoViewInputEventArgs>();
            var mapView = Ui(() =>
            {
                var view = new MapView(context) { Map = new Map(SpatialReferences.WebMercator) };
                overlay.Graphics.Add(new Graphic(new MapPoint(10000, 0, SpatialReferences.WebMercator), new Symbol(Color.Red, 10)));
                view.GraphicsOverlays.Add(overlay);
                view.GeoViewTapped += (s, e) => tapped.TrySetResult(e);
                view.AttachToWindow(400, 300);
                view.SetViewpoint(new Viewpoint(new MapPoint(0, 0, SpatialReferences.WebMercator), 100000));
                return view;
            });
            WaitFor(() => mapView.MapScale > 0 && mapView.VisibleArea != null);
            Console.WriteLine($"map: scale {mapView.MapScale:F0}, {Ui(() => mapView.UnitsPerPixel):F3} m per pixel");

            // A tap: the view reports where on the map it was; the app shows a callout there.
            Send(mapView, MotionEventActions.Down, 1000, 300, 150);
            Send(mapView, MotionEventActions.Up, 1050, 300, 150);
            var tap = tapped.Task.Wait(5000) ? tapped.Task.Result : null;
            Console.WriteLine(tap == null ? "tap: no event" : $"tap: screen ({tap.Position.X}, {tap.Position.Y}) is map ({tap.Location.X:F1}, {tap.Location.Y:F1})");
            if (tap != null)
            {
                Ui(() => { mapView.ShowCalloutAt(tap.Location, new CalloutDefinition("Tapped", $"{tap.Location.X:F0}, {tap.Location.Y:F0}")); return true; });
                WaitFor(() => Callout(mapView)?.Width > 0);
                var callout = Callout(mapView);
                Console.WriteLine($"callout: {callout.Width} x {callout.Height} pixels at ({callout.Left}, {callout.Top}), anchored at screen (300, 150)");
            }

            // The graphic is 10 km east of the centre: 378 pixels right of it at 26.458 m per pixel, off the view.
            // The centre is the middle of the area the view insets leave free: the attribution bar's height is part of
            // the bottom inset, so it is half the bar's height above the middle of the view.
            // Centre the map on the graphic, then identify at the centre and where nothing is.
            var graphicOnScreen = Ui(() => mapView.LocationToScreen(new MapPoint(10000, 0, SpatialReferences.WebMercator)));
            Console.WriteLine($"graphic: on screen at ({graphicOnScreen.X:F1}, {graphicOnScreen.Y:F1})");
            Ui(() => { mapView.SetViewpointCenterAsync(new MapPoint(10000, 0, SpatialReferences.WebMercator)); return true; });
            var centre = Ui(() => mapView.LocationToScreen(new MapPoint(10000, 0, SpatialReferences.WebMercator)));
            var hits = UiAsync(() => mapView.IdentifyGraphicsOverlayAsync(overlay, centre, 5, false));
            var misses = UiAsync(() => mapView.IdentifyGraphicsOverlayAsync(overlay, new Android.Graphics.PointF(20, 20), 5, false));
            Console.WriteLine($"identify: {hits.Graphics.Count} graphic(s) at the centre ({centre.X:F1}, {centre.Y:F1}), {misses.Graphics.Count} at (20, 20)");

            // A drag of 100 pixels to the right pans the map 100 pixels' worth of metres to the west.
            var before = Ui(() => mapView.ScreenToLocation(centre));
            Send(mapView, MotionEventActions.Down, 2000, 100, 150);
            for (int i = 1; i <= 5; i++)
            {
                Send(mapView, MotionEventActions.Move, 2000 + 20 * i, 100 + 20 * i, 150);
            }
            Send(mapView, MotionEventActions.Up, 2400, 200, 150);
            WaitFor(() => !mapView.IsNavigating);
            var after = Ui(() => mapView.ScreenToLocation(centre));
            Console.WriteLine($"drag: centre moved from x {before.X:F1} to x {after.X:F1} ({before.X - after.X:F1} m)");

            // A scene view with a camera 10 km above (0, 0) looking straight down.
            var sceneView = Ui(() =>
            {
                var view = new SceneView(context) { Scene = new Scene(SpatialReferences.Wgs84) };
                view.AttachToWindow(400, 300);
                view.SetViewpointCamera(new Camera(new MapPoint(0, 0, 10000, SpatialReferences.Wgs84), 0, 0, 0));
                return view;
            });
            var ground = Ui(() => sceneView.ScreenToBaseSurface(new Android.Graphics.PointF(200, 150)));
            var corner = Ui(() => sceneView.ScreenToBaseSurface(new Android.Graphics.PointF(400, 150)));
            Console.WriteLine($"scene: centre pixel is ground ({ground.X:F4}, {ground.Y:F4}); right edge is {corner.X:F4} degrees east");

            Ui(() => { mapView.DetachFromWindow(); sceneView.DetachFromWindow(); mapView.Dispose(); sceneView.Dispose(); return true; });
        }

        private static T Ui<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            s_ui.Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        private static T UiAsync<T>(Func<Task<T>> func) => Ui(func).GetAwaiter().GetResult();

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !Ui(condition); i++)
            {
                Thread.Sleep(10);
            }
        }

        private static void Send(View view, MotionEventActions action, long time, float x, float y) =>
            Ui(() => view.DispatchTouchEvent(MotionEvent.Obtain(0, time, action, x, y, 0)));

        private static FrameLayout Callout(ViewGroup view)
        {
            for (int i = 0; i < view.ChildCount; i++)
            {
                if (view.GetChildAt(i) is FrameLayout callout)
                {
                    return callout;
                }
            }
            return null;
        }
    }
}
