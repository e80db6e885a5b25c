/*
 * Checks how a map view's rendering thread and engine follow the Android view's life. This covers
 * starting when laid out, choosing the OpenGL library, taking new sizes, manual rendering, losing
 * the surface, disposal, draw status and navigation events, and image export. Create builds a
 * TestMapView, which only exposes RenderFrame as Render, attaches it to a 400 x 300 window on the
 * UI thread, and waits until the engine has the size and a redraw reports InProgress. Redraw is
 * the probe for pulses: each call sets a viewpoint at a new x through the shared s_redraws, and
 * WaitForPulse waits for the status to turn Completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using Android.Opengl;
using Android.Views;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;

namespace Esri.ArcGISRuntime.Tests
{
    public class RenderingTests
    {
        /// <summary>
        /// Incremented by every Redraw so each viewpoint lands at a new x (1000, 2000, and so on)
        /// and is a real change; it is static, so the count carries on across tests.
        /// </summary>
        private static int s_redraws;

        private sealed class TestMapView : MapView
        {
            public TestMapView() : base(Android.App.Application.Context)
            {
            }

            public void Render() => RenderFrame();
        }

        // A 400 x 300 map view, laid out and resumed by its rendering thread, which has drawn a frame.
        private static TestMapView Create(bool manual = false)
        {
            var view = Host.Ui(() =>
            {
                var v = new TestMapView { Map = new Map(SpatialReferences.WebMercator), IsManualRendering = manual };
                v.AttachToWindow(400, 300);
                return v;
            });
            // The width check shows the layout reached the engine, and the InProgress read shows a
            // frame was drawn.
            Host.WaitUntil(() => view.GetCoreViewSize().Width == 400 && Redraw(view) == DrawStatus.InProgress);
            return view;
        }

        /// <summary>
        /// True on the main looper's thread, which is how the draw status test records where each
        /// event ran.
        /// </summary>
        private static bool OnUi() => Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper;

        // On the UI thread: moves the map, which draws a frame when the view can, and returns the draw status right
        // after it: a drawn frame is InProgress until the engine's next pulse.
        private static DrawStatus Redraw(GeoView view)
        {
            // The scale stays at 5e6; only x changes between calls.
            view.SetViewpoint(new Viewpoint(new MapPoint(1000 * ++s_redraws, 0, SpatialReferences.WebMercator), 5e6));
            return view.DrawStatus;
        }

        private static void WaitForPulse(GeoView view) => Host.WaitUntil(() => view.DrawStatus == DrawStatus.Completed);

        [Fact]
        public void LayingOutTheViewStartsTheEngineWhichDrawsAndPulses()
        {
            var view = Create();

            Assert.NotNull(view.CoreDevice);
            Assert.Equal(new System.Drawing.Size(400, 300), Host.Ui(() => view.GetCoreViewSize()));
            // Three rounds of a pulse completing the status followed by a redraw drawing again
            // show that the engine keeps pulsing, not just once.
            for (int i = 0; i < 3; i++)
            {
                WaitForPulse(view);
                Host.WaitUntil(() => Redraw(view) == DrawStatus.InProgress);
            }
        }

        [Theory]
        [InlineData("OpenGL ES 3.1 (device)", "libGLESv3.so")]
        [InlineData("OpenGL ES 2.0 (device)", "libGLESv2.so")]
        public void TheGlVersionStringChoosesTheOpenGlLibrary(string version, string library)
        {
            // The version string is changed only for this test and restored in finally, so later
            // views see the old one.
            string old = Android.Opengl.GLES20.Version;
            try
            {
                Android.Opengl.GLES20.Version = version;
                Create();
                // A 3.1 string leads to libGLESv3.so and a 2.0 string to libGLESv2.so, read from
                // the core environment after the view is created.
                Assert.Equal(library, Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers.CoreArcGISRuntimeEnvironment.CustomOpenglLibFilename);
            }
            finally
            {
                Android.Opengl.GLES20.Version = old;
            }
        }

        [Fact]
        public void LaterWindowSizesReachTheEngineOnceTheyHaveSettledForAFifthOfASecond()
        {
            var view = Create();
            var watch = Stopwatch.StartNew();

            // Two sizes are set back to back on the UI thread, yet the engine still reports 400 x
            // 300 right after.
            var sizeAtOnce = Host.Ui(() =>
            {
                view.AttachToWindow(500, 350);
                view.AttachToWindow(520, 360);
                return view.GetCoreViewSize();
            });

            Assert.Equal(new System.Drawing.Size(400, 300), sizeAtOnce);
            Host.WaitUntil(() => view.GetCoreViewSize() != sizeAtOnce);
            // The new size arrives no sooner than 200 ms after the resizes, and only the last one,
            // 520 x 360, gets through.
            Assert.True(watch.ElapsedMilliseconds >= 200);
            Assert.Equal(new System.Drawing.Size(520, 360), Host.Ui(() => view.GetCoreViewSize()));
        }

        [Fact]
        public void ManualRenderingStopsThePulsesAndRenderFramePulsesOnce()
        {
            var view = Create();
            // Render throws while automatic rendering is on.
            Assert.Throws<InvalidOperationException>(() => Host.Ui(() => view.Render()));

            Host.Ui(() => view.IsManualRendering = true);
            // The pause gives the switch to manual rendering time to reach the rendering thread
            // before the probe.
            Host.Settle(50);
            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => Redraw(view)));
            Host.Settle(100);
            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => view.DrawStatus)); // no pulse completes it

            // One RenderFrame completes the pending frame; a further redraw then stays InProgress.
            Host.Ui(() => view.Render());
            WaitForPulse(view);
            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => Redraw(view)));
            Host.Settle(100);
            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => view.DrawStatus)); // RenderFrame pulsed once

            // Turning manual rendering off brings the pulses back.
            Host.Ui(() => view.IsManualRendering = false);
            WaitForPulse(view);
        }

        [Fact]
        public void ADestroyedSurfacePausesTheEngineAndANewOneResumesIt()
        {
            var view = Create();

            WaitForPulse(view);
            // The private mRenderer holds the rendering thread object and mEglSurface the surface
            // it draws on; the old surface is kept so it can be tried after reattaching.
            var renderer = typeof(GeoView).GetField("mRenderer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            var eglSurface = renderer.GetType().GetField("mEglSurface", BindingFlags.NonPublic | BindingFlags.Instance);
            var oldSurface = (EGLSurface)eglSurface.GetValue(renderer);

            // Detaching pauses the core view, and a redraw while paused draws nothing, so the
            // status stays Completed.
            Host.Ui(() => view.DetachFromWindow());
            Assert.True(Host.Ui(() => view.CoreGeoView.IsPaused()));
            Assert.Equal(DrawStatus.Completed, Host.Ui(() => Redraw(view))); // nothing drawn

            Host.Settle(50);
            Host.Ui(() => view.AttachToWindow(400, 300));
            // Reattaching at the same size resumes the engine, which draws again.
            Host.WaitUntil(() => !view.CoreGeoView.IsPaused() && Redraw(view) == DrawStatus.InProgress);

            // The new texture got a new EGL surface and the old one was destroyed.
            var display = EGL14.EglGetDisplay(EGL14.EglDefaultDisplay);
            Assert.True(EGL14.EglSwapBuffers(display, (EGLSurface)eglSurface.GetValue(renderer)));
            Assert.False(EGL14.EglSwapBuffers(display, oldSurface));
        }

        [Fact]
        public void DisposeEndsTheRenderingThread()
        {
            var view = Create();
            // The same mRenderer field, here cast to the Java thread that renders.
            var thread = (Java.Lang.Thread)typeof(GeoView).GetField("mRenderer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);

            Host.Ui(() => view.Dispose());

            // Dispose lets the thread end, disposes the core device and leaves the core view
            // paused.
            Host.WaitUntil(() => !thread.IsAlive);
            Assert.True(view.CoreDevice.IsDisposed);
            Assert.True(view.CoreGeoView.IsPaused());
        }

        [Fact]
        public void ADrawRequestDrawsAFrameAndDrawStatusChangesReachTheUiThread()
        {
            // Manual rendering keeps pulses from running, so the events come only from the steps
            // below.
            var view = Create(manual: true);
            var events = new List<string>();
            Host.Ui(() =>
            {
                // Each entry notes whether its handler ran on the UI thread, so every expected
                // string ends in @True.
                view.DrawStatusChanged += (s, e) => events.Add(e.Status + "@" + OnUi());
                ((INotifyPropertyChanged)view).PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(GeoView.DrawStatus))
                    {
                        events.Add(e.PropertyName + "@" + OnUi());
                    }
                };
            });

            Host.Ui(() => view.Render());
            // One Render gives a PropertyChanged for DrawStatus, then a DrawStatusChanged with
            // Completed.
            Host.WaitUntil(() => events.Count == 2);
            Assert.Equal(DrawStatus.Completed, Host.Ui(() => view.DrawStatus));

            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => Redraw(view)));
            // A redraw gives the same pair with InProgress, and because rendering is manual no
            // pulse follows to complete it.
            Host.WaitUntil(() => events.Count == 4);
            Assert.Equal(DrawStatus.InProgress, Host.Ui(() => view.DrawStatus));
            Assert.Equal(new[] { "DrawStatus@True", "Completed@True", "DrawStatus@True", "InProgress@True" }, Host.Ui(() => events.ToArray()));
        }

        [Fact]
        public void NavigatingByTouchRaisesIsNavigatingAndThenNavigationCompleted()
        {
            var view = Create();
            var events = new List<string>();
            Host.Ui(() =>
            {
                view.NavigationCompleted += (s, e) => events.Add("Completed");
                ((INotifyPropertyChanged)view).PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(GeoView.IsNavigating))
                    {
                        events.Add(view.IsNavigating.ToString());
                    }
                };
            });

            // Two 40 px moves 20 ms apart start a pan, and IsNavigating turns true before the
            // finger lifts.
            Host.Touch(view, MotionEventActions.Down, 1000, 200, 150);
            Host.Touch(view, MotionEventActions.Move, 1020, 240, 150);
            Host.Touch(view, MotionEventActions.Move, 1040, 280, 150);
            Host.WaitUntil(() => events.Count == 1);

            // After the lift, NavigationCompleted is raised before IsNavigating turns false.
            Host.Touch(view, MotionEventActions.Up, 1400, 280, 150);
            Host.WaitUntil(() => events.Count == 3);
            Assert.Equal(new[] { "True", "Completed", "False" }, Host.Ui(() => events.ToArray()));
        }

        [Fact]
        public void ExportImageAsyncReturnsAnImageOfTheViewsSize()
        {
            var view = Create();

            // The export is awaited through Host, and the image matches the 400 x 300 view with
            // FlipByteOrder set.
            var image = Host.UiAsync(() => view.ExportImageAsync());

            Assert.Equal(400, image.Width);
            Assert.Equal(300, image.Height);
            Assert.True(image.FlipByteOrder);
        }
    }
}
