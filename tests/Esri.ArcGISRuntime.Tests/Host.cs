using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Esri.ArcGISRuntime.Tests
{
    /// <summary>
    /// Does the host app's part for the tests: runs code on the stand-in host's UI thread (its main looper),
    /// lays views out in a window and sends touches.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// Every post goes to the main looper, so queued work runs there in posting order.
        /// </summary>
        private static readonly Handler s_ui = new Handler(Looper.MainLooper);

        /// <summary>Runs <paramref name="func"/> on the UI thread and returns its result.</summary>
        public static T Ui<T>(Func<T> func)
        {
            // Keeps continuations from running inline inside SetResult on the UI thread.
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            s_ui.Post(() =>
            {
                // An exception thrown by func is stored and then rethrown on the waiting thread by
                // GetResult.
                try { done.SetResult(func()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            // If the UI thread is stuck this gives up after 10 s. Called from the UI thread
            // itself, it can only time out, since the post cannot run while this waits.
            return done.Task.WaitAsync(TimeSpan.FromSeconds(10)).GetAwaiter().GetResult();
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread.</summary>
        public static void Ui(Action action) => Ui(() => { action(); return true; });

        /// <summary>Starts <paramref name="func"/> on the UI thread and waits for its task.</summary>
        public static T UiAsync<T>(Func<Task<T>> func) => Ui(func).WaitAsync(TimeSpan.FromSeconds(10)).GetAwaiter().GetResult();

        /// <summary>Waits until <paramref name="condition"/>, checked on the UI thread, is true.</summary>
        public static void WaitUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is read on the UI thread every 10 ms and fails the test once timeoutMs
            // passes.
            while (!Ui(condition))
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "Timed out waiting for the UI thread.");
                Thread.Sleep(10);
            }
        }

        /// <summary>Lets the UI thread run what is already posted, and the next frames.</summary>
        public static void Settle(int ms = 50)
        {
            Thread.Sleep(ms);
            // The round trip returns only after everything posted earlier has run.
            Ui(() => true);
        }

        /// <summary>
        /// Creates a map view showing a Web Mercator map, in a window of the given size, drawing. Unless
        /// <paramref name="attribution"/>, the attribution bar is hidden, so the map's centre is the middle of the view.
        /// </summary>
        public static MapView MapView(int width = 400, int height = 300, Map map = null, bool attribution = false)
        {
            var view = Ui(() =>
            {
                var v = new MapView(Android.App.Application.Context) { Map = map ?? new Map(SpatialReferences.WebMercator) };
                if (!attribution)
                {
                    v.IsAttributionTextVisible = false;
                }
                v.AttachToWindow(width, height);
                return v;
            });
            // Waits until layout has reached the engine, so tests see the final size.
            WaitUntil(() => view.GetCoreViewSize().Width == width);
            return view;
        }

        /// <summary>Creates a scene view showing a WGS84 scene, in a window of the given size, drawing.</summary>
        public static SceneView SceneView(int width = 400, int height = 300, Scene scene = null)
        {
            var view = Ui(() =>
            {
                var v = new SceneView(Android.App.Application.Context) { Scene = scene ?? new Scene(SpatialReferences.Wgs84) };
                v.AttachToWindow(width, height);
                return v;
            });
            WaitUntil(() => view.GetCoreViewSize().Width == width);
            return view;
        }

        /// <summary>Sends a touch with one or more pointers to the view, on the UI thread.</summary>
        public static void Touch(View view, MotionEventActions action, long time, params float[] xys)
        {
            int n = xys.Length / 2;
            var xs = new float[n];
            var ys = new float[n];
            for (int i = 0; i < n; i++)
            {
                xs[i] = xys[2 * i];
                ys[i] = xys[2 * i + 1];
            }
            // For PointerDown and PointerUp the last pointer in xys is the one going down or up,
            // matching DetectorTests.E.
            int index = action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp ? n - 1 : 0;
            Ui(() => view.DispatchTouchEvent(MotionEvent.Obtain(0, time, action, index, xs, ys)));
        }

        /// <summary>Taps the view at (x, y), starting at <paramref name="time"/> ms.</summary>
        public static void Tap(View view, float x, float y, long time = 1000)
        {
            Touch(view, MotionEventActions.Down, time, x, y);
            Touch(view, MotionEventActions.Up, time + 50, x, y);
        }

        /// <summary>Drags one finger from (x0, y0) by (dx, dy) in <paramref name="steps"/> moves of 20 ms.</summary>
        public static void Drag(View view, float x0, float y0, float dx, float dy, int steps = 5, long time = 1000)
        {
            Touch(view, MotionEventActions.Down, time, x0, y0);
            for (int i = 1; i <= steps; i++)
            {
                Touch(view, MotionEventActions.Move, time + 20 * i, x0 + dx * i / steps, y0 + dy * i / steps);
            }
            // The finger is lifted 300 ms after the last move.
            Touch(view, MotionEventActions.Up, time + 20 * steps + 300, x0 + dx, y0 + dy);
        }
    }
}
