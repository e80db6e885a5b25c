/*
 * Runs a dedicated Java looper thread that holds the EGL display, context and window surface for a
 * GeoView drawn into a TextureView. As the TextureView's surface listener, it posts EGL setup to
 * the looper's handler the first time a surface becomes available, and for later surfaces only
 * recreates the window surface; size changes and surface destruction start or stop rendering on
 * the GeoView. Frames are driven either by Choreographer callbacks that pulse the core view and
 * re-post themselves while the view is not manually rendered, or by RenderFrame posting a single
 * pulse. _disposeLock serializes drawing, EGL setup, frame re-posting and teardown, and teardown
 * is posted to the looper so EGL resources are released on the thread that made them current.
 */
using System;
using Android.Graphics;
using Android.Opengl;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Lang;
using Java.Util.Concurrent.Atomic;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;
using String = System.String;
using Thread = Java.Lang.Thread;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>
    /// Thread owning the EGL context and surface used to render a GeoView into a TextureView.
    /// </summary>
    internal sealed class RenderingThread : Thread, TextureView.ISurfaceTextureListener, Choreographer.IFrameCallback
    {
        /// <summary>
        /// Set under _disposeLock at the start of Dispose; RenderFrame, DoFrame and the posted
        /// surface setup check it so no new frame work is scheduled once disposal has begun.
        /// </summary>
        private bool _isDisposing;
        private readonly object _disposeLock = new object();
        /// <summary>
        /// Held weakly so this thread does not keep the GeoView alive; every use goes through the
        /// GeoView property, which yields null once the view is collected or when the restore
        /// constructor left this unset.
        /// </summary>
        private System.WeakReference<GeoView> _geoView;

        private GeoView GeoView
        {
            get
            {
                GeoView geoView = null;
                if (_geoView?.TryGetTarget(out geoView) == true)
                {
                    return geoView;
                }

                return null;
            }
        }

        /// <summary>
        /// Assigned in OnSurfaceTextureAvailable and cleared by the release posted from
        /// OnSurfaceTextureDestroyed; Draw does nothing while it is null.
        /// </summary>
        private SurfaceTexture mSurfaceTexture;
        private EGLSurface mEglSurface;
        private EGLDisplay mEglDisplay;
        private EGLContext mEglContext;
        private RuntimeCoreNet.GeneratedWrappers.CoreDevice mCoreDevice;
        /// <summary>
        /// mDisposed makes the posted teardown run at most once even if Dispose is called again;
        /// mInitialised separates the one-time full EGL setup from later surface-only recreation.
        /// </summary>
        private readonly AtomicBoolean mDisposed = new AtomicBoolean(false);
        private readonly AtomicBoolean mInitialised = new AtomicBoolean(false);
        private Handler mHandler;
        /// <summary>
        /// One-element array filled by EglChooseConfig; the same config is reused whenever the
        /// window surface is recreated, so the surface stays compatible with the existing context.
        /// </summary>
        private EGLConfig[] mConfigs = new EGLConfig[1];
        private const string TAG = nameof(TextureView);
        /// <summary>
        /// Set by PauseCore and cleared by ResumeCore; while set, a new surface or a size change
        /// does not restart rendering.
        /// </summary>
        private bool mIsPausedByUser;

        /// <summary>
        /// Constructor used when the runtime wraps an existing Java object; _fromRestore makes
        /// Dispose call the base disposal directly instead of posting EGL teardown to the looper.
        /// </summary>
        public RenderingThread(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _fromRestore = true;
        }

        public RenderingThread(GeoView geoView)
        {
            Name = "Rendering thread";
            _geoView = new WeakReference<GeoView>(geoView);
        }

        /// <summary>
        /// Null until the first available surface has completed the full EGL initialisation.
        /// </summary>
        internal RuntimeCoreNet.GeneratedWrappers.CoreDevice CoreDevice => mCoreDevice;

        public void Draw()
        {
            if (mSurfaceTexture == null)
                return;

            // Holding the lock keeps the posted teardown from destroying the context or surface
            // between making it current, drawing and swapping buffers.
            lock (_disposeLock)
            {
                EGL14.EglMakeCurrent(mEglDisplay, mEglSurface, mEglSurface, mEglContext);
                this.GeoView.CoreGeoView.Draw(mCoreDevice);
                EGL14.EglSwapBuffers(mEglDisplay, mEglSurface);
            }
        }

        private bool _fromRestore;

        /// <summary>
        /// Posts one pulse to the looper thread; mHandler exists only after Run has started, so
        /// this must not be called before then.
        /// </summary>
        public void RenderFrame()
        {
            if (_isDisposing)
            {
                return;
            }

            var coreView = this.GeoView?.CoreGeoView;
            if (null != coreView && !coreView.IsDisposed)
            {
                mHandler.Post(coreView.Pulse);
            }
        }

        /// <summary>
        /// Marks disposal under the lock first, so frame callbacks that take the lock afterwards
        /// see the flag and stop re-posting.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_disposeLock)
            {
                _isDisposing = true;
            }

            // For a normally constructed thread, teardown is queued on the looper because EGL
            // contexts and surfaces must be released on the thread they were made current on.
            if (!_fromRestore)
            {
                //Handle disposing on inner thread
                //Otherwise we cannot correctly dispose egl resources
                mHandler?.Post(() =>
                {
                    lock (_disposeLock)
                    {
                        // CompareAndSet turns a second queued teardown into a no-op.
                        if (!mDisposed.CompareAndSet(false, true))
                            return;

                        Log.Info(TAG, "RenderingThread - Disposing started");

                        try
                        {
                            Android.Views.Choreographer.Instance.RemoveFrameCallback(this);
                        }
                        catch (Java.Lang.IllegalArgumentException)
                        {
                            //We attempt to remove the callback to make sure no more callbacks are performed after this point.
                            //However because we dont track this flag we cannot, for sure, know if there was a callback registered
                            //Simply swallow this exception.
                        }

                        //Now that no more callbacks are requested we can end the thread
                        OnRecycle();

                        // The core device is disposed before the EGL objects it renders through
                        // are destroyed.
                        mCoreDevice?.Dispose();

                        // Only touches EGL when a display was obtained; the context is unbound
                        // before it is destroyed, and the display is then terminated and the
                        // surface handle reset.
                        if (null != mEglDisplay && mEglDisplay != EGL14.EglNoDisplay)
                        {
                            EGL14.EglMakeCurrent(mEglDisplay, EGL14.EglNoSurface, EGL14.EglNoSurface,
                                EGL14.EglNoContext);
                            EGL14.EglDestroyContext(mEglDisplay, mEglContext);
                            EGL14.EglReleaseThread();
                            EGL14.EglTerminate(mEglDisplay);
                            EGL14.EglDestroySurface(mEglDisplay, mEglSurface);
                            mEglSurface = EGL14.EglNoSurface;
                        }

                        mEglDisplay = EGL14.EglNoDisplay;
                        mEglContext = EGL14.EglNoContext;

                        Log.Info(TAG, "RenderingThread - Disposing ended");

                        // Quitting this thread's looper lets Looper.Loop in Run return, so the
                        // thread finishes after this callback.
                        Looper.MyLooper().Quit();
                        base.Dispose(disposing);
                    }
                });
            }

            // With no handler (Run never started) nothing would execute the posted teardown, so
            // the base disposal happens here instead.
            if (_fromRestore || mHandler == null)
                base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Prepares a looper for this thread and binds mHandler to it; every Post in this class
        /// then runs here in order, and Loop blocks until the teardown calls Quit.
        /// </summary>
        public override void Run()
        {
            Looper.Prepare();
            mHandler = new Handler();
            Looper.Loop();
            Log.Info(TAG, "RenderingThread ended");
        }

        /// <summary>
        /// Has an effect only after the core device exists; the flag keeps later surface callbacks
        /// from resuming on their own.
        /// </summary>
        public void PauseCore()
        {
            if (null != mCoreDevice)
            {
                Log.Info(TAG, "Paused by user");
                mIsPausedByUser = true;
                OnPaused();
            }
        }

        /// <summary>
        /// Clears the user pause even when the texture is not yet available, so the next
        /// OnSurfaceTextureAvailable resumes rendering instead.
        /// </summary>
        public void ResumeCore(TextureView textureView)
        {
            if (null != mCoreDevice)
            {
                Log.Info(TAG, "Resumed by user " + textureView.IsAvailable.ToString());
                mIsPausedByUser = false;
                if (textureView.IsAvailable)
                {
                    OnResume();
                }
            }
        }

        /// <summary>
        /// The texture is stored at once on the calling thread so Draw can see it, while all EGL
        /// work is deferred to the looper thread.
        /// </summary>
        void TextureView.ISurfaceTextureListener.OnSurfaceTextureAvailable(SurfaceTexture surfaceTexture, int width, int height)
        {
            Log.Info(TAG, "onSurfaceTextureAvailable");

            mSurfaceTexture = surfaceTexture;

            mHandler?.Post(() =>
            {
                lock (_disposeLock)
                {
                    int[] surfaceAttribs = {EGL14.EglNone};

                    // GetAndSet returns false only for the first surface, which gets the full
                    // display, config, context and device setup.
                    if (!mInitialised.GetAndSet(true))
                    {
                        Log.Info(TAG, "full init");
                        //Get display (using default one and not one from the specific screen) and initialise EGL
                        mEglDisplay = EGL14.EglGetDisplay(EGL14.EglDefaultDisplay);
                        if (mEglDisplay == EGL14.EglNoDisplay)
                        {
                            throw new IllegalStateException("unable to get EGL14 display");
                        }

                        int[] version = new int[2];
                        // The version array receives the EGL major version at index 0 and the
                        // minor at index 1.
                        if (!EGL14.EglInitialize(mEglDisplay, version, 0, version, 1))
                        {
                            mEglDisplay = null;
                            throw new IllegalStateException("unable to initialize EGL14");
                        }

                        //Based on: https://stackoverflow.com/questions/19200156/android-eglcreatecontext-fails-for-api-18
                        // and https://github.com/google/grafika/blob/master/src/com/android/grafika/EglCore.java
                        int[] attribList =
                        {
                            EGL14.EglRedSize, 8,
                            EGL14.EglGreenSize, 8,
                            EGL14.EglBlueSize, 8,
                            EGL14.EglAlphaSize, 8,
                            EGL14.EglDepthSize, 24,
                            EGL14.EglStencilSize, 8,
                            EGL14.EglRenderableType, EGL14.EglOpenglEs2Bit,
                            EGL14.EglNone
                        };

                        // Starts at 2 and becomes 3 only if the probe below reports an OpenGL ES 3
                        // implementation.
                        int oglesVersion = 2;
                        var numConfigs = new int[1];
                        int[] contextAttribList =
                        {
                            EGL14.EglContextClientVersion, 2,
                            EGL14.EglNone
                        };
                        // Asks for at most one config (mConfigs.Length is 1) with 8-bit RGBA,
                        // 24-bit depth, 8-bit stencil and ES 2 renderability.
                        if (EGL14.EglChooseConfig(mEglDisplay, attribList, 0,
                            mConfigs, 0, mConfigs.Length, numConfigs, 0))
                        {
                            //GLES 2.0
                            mEglContext = EGL14.EglCreateContext(mEglDisplay, mConfigs[0],
                                EGL14.EglNoContext, contextAttribList, 0);
                            if (mEglContext == EGL14.EglNoContext)
                            {
                                Log.Info(TAG, "eglCreateContext failed for OpenGLES version 2");
                                throw new IllegalStateException("Unable to create context");
                            }

                            mEglSurface = EGL14.EglCreateWindowSurface(mEglDisplay, mConfigs[0],
                                surfaceTexture, surfaceAttribs, 0);

                            // If EglCreateContext requests OpenGLES version 3 (default), but the device
                            // only supports OpenGLES 2 then that fact may go undetected.
                            // So as a check that we can determine if we are using OpenGLES 2 or 3 below.
                            EGL14.EglMakeCurrent(mEglDisplay, mEglSurface, mEglSurface, mEglContext);
                            // The version string can only be read while a context is current, so
                            // the context is bound just for this query and unbound right after.
                            var glString = GLES20.GlGetString(GLES20.GlVersion);
                            Log.Info(TAG, "Detected version: " + glString);
                            EGL14.EglMakeCurrent(mEglDisplay, EGL14.EglNoSurface, EGL14.EglNoSurface, EGL14.EglNoContext);

                            // For example a string like "OpenGL ES 3.2 ..." makes the ES 2 context
                            // be replaced by one requesting client version 3, and oglesVersion
                            // becomes 3.
                            if (glString.StartsWith("OpenGL ES 3"))
                            {
                                // If GLES 3.0 is supporter we need to re-create the EGL context.
                                EGL14.EglDestroyContext(mEglDisplay, mEglContext);

                                //GLES 3.0
                                contextAttribList = new int[]
                                {
                                    EGL14.EglContextClientVersion, 3,
                                    EGL14.EglNone
                                };

                                mEglContext = EGL14.EglCreateContext(mEglDisplay,
                                    mConfigs[0], EGL14.EglNoContext, contextAttribList, 0);
                                if (mEglContext == EGL14.EglNoContext)
                                {
                                    Log.Info(TAG, "eglCreateContext failed for OpenGLES version 3");
                                    throw new IllegalStateException("Unable to create context");
                                }
                                oglesVersion = 3;
                            }
                            Log.Info(TAG, "eglCreateContext succeeded for OpenGLES version " + oglesVersion.ToString());
                        }
                        else
                        {
                            Log.Info(TAG, "eglChooseConfig failed to return a config");
                            throw new IllegalStateException("eglChooseConfig failed to return a config");
                        }

                        // The core library names follow the detected version, e.g. "libGLESv2.so"
                        // or "libGLESv3.so", and must be set before the OpenGL device is created.
                        RuntimeCoreNet.GeneratedWrappers.CoreArcGISRuntimeEnvironment.SetCustomOpenglLibFilename("libGLESv" + oglesVersion.ToString() + ".so");
                        RuntimeCoreNet.GeneratedWrappers.CoreArcGISRuntimeEnvironment.SetCustomEglLibFilename("libEGL.so");
                        mCoreDevice = RuntimeCoreNet.GeneratedWrappers.CoreDevice.CreateOGL();
                    }
                    else
                    {
                        // On later surfaces the display, config, context and core device are kept;
                        // only the window surface is replaced to target the new texture.
                        EGL14.EglDestroySurface(mEglDisplay, mEglSurface);
                        mEglSurface = EGL14.EglCreateWindowSurface(mEglDisplay, mConfigs[0],
                            surfaceTexture, surfaceAttribs, 0);
                    }

                    // An empty old size is passed because the new surface has no previous size.
                    OnSurfaceSizeChanged(new System.Drawing.Size(), new System.Drawing.Size(width, height));
                    if (!mIsPausedByUser)
                    {
                        OnResume();
                        Log.Info(TAG, "Resumed by rendering thread");
                    }

                    Log.Info(TAG, "onSurfaceTextureAvailable done");

                    // We need to do it here again, in case the screen was paused
                    if (IsChoreographerPulsing && !_isDisposing)
                    {
                        // Re-registers the frame callback on this thread's Choreographer, since
                        // pausing may have let the self-reposting chain stop.
                        Android.Views.Choreographer.Instance.PostFrameCallback(this);
                    }
                }
            });
        }

        /// <summary>
        /// True only when the GeoView exists and is not in manual rendering; a collected GeoView
        /// yields false.
        /// </summary>
        private bool IsChoreographerPulsing => GeoView?.IsManualRendering == false;

        /// <summary>
        /// A zero or negative dimension pauses rendering instead of reporting a size; otherwise the
        /// GeoView gets its current core size and the new size.
        /// </summary>
        void TextureView.ISurfaceTextureListener.OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
            if (width > 0 && height > 0)
            {
                OnSurfaceSizeChanged(GeoView?.GetCoreViewSize() ?? new System.Drawing.Size(), new System.Drawing.Size(width, height));
                if (!mIsPausedByUser)
                {
                    OnResume();
                    Log.Info(TAG, "Resumed by rendering thread");
                }
            }
            else
            {
                OnPaused();
                Log.Info(TAG, "Paused by rendering thread");
            }

            Log.Info(TAG, "onSurfaceTextureSizeChanged " + width.ToString() + " " + height.ToString());
        }

        /// <summary>
        /// Returning false tells the TextureView the texture is released here (the posted Release);
        /// true is returned once teardown has already run.
        /// </summary>
        bool TextureView.ISurfaceTextureListener.OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            Log.Info(TAG, "onSurfaceTextureDestroyed");

            // If we are just in the middle of disposing, don't block the call since
            // we're about to release the EGL context anyway.
            if (!mDisposed.Get())
            {
                OnPaused();
                Log.Info(TAG, "Paused by rendering thread");

                Log.Info(TAG, "onSurfaceTextureDestroyed without dispose");
                // If its not disposed, we need to do it manually!
                mHandler?.Post(() =>
                {
                    Log.Info(TAG, "Releasing surface texture");

                    surface.Release();
                    // Clears the field only if it still holds this surface, so a newer texture
                    // stored by a later OnSurfaceTextureAvailable is not lost.
                    System.Threading.Interlocked.CompareExchange(ref mSurfaceTexture, null, surface);

                    //Note that at this point we have initialised already, so next available will do just a partial init.
                });

                return false;
            }

            return true;
        }

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
        }
        /// <summary>
        /// Pulses the core view, then re-posts itself under the lock only while pulsing is wanted
        /// and disposal has not started, so the chain ends cleanly.
        /// </summary>
        void Choreographer.IFrameCallback.DoFrame(long frameTimeNanos)
        {
            if (_isDisposing)
            {
                return;
            }

            var coreView = this.GeoView?.CoreGeoView;
            if (null != coreView && !coreView.IsDisposed)
            {
                // Call the PULSE
                coreView.Pulse();

                lock (_disposeLock)
                {
                    if (IsChoreographerPulsing && !mDisposed.Get() && !_isDisposing)
                    {
                        Choreographer.Instance.PostFrameCallback(this);
                    }
                }
            }
        }

        /// <summary>
        /// Posted to the handler so the callback registers with the looper thread's Choreographer,
        /// making DoFrame run on this thread.
        /// </summary>
        internal void StartChoreographer()
        {
            mHandler.Post(() =>
            {
                Android.Views.Choreographer.Instance.PostFrameCallback(this);
            });
        }

        private void OnSurfaceSizeChanged(System.Drawing.Size oldSize, System.Drawing.Size newSize)
        {
            GeoView?.OnSurfaceSizeChanged(oldSize.Width, oldSize.Height, newSize.Width, newSize.Height, null);
        }

        private void OnResume()
        {
            GeoView?.StartRendering();
        }

        private void OnPaused()
        {
            GeoView?.StopRendering();
        }

        /// <summary>
        /// Called from teardown after the frame callback is removed and before the core device is
        /// disposed.
        /// </summary>
        private void OnRecycle()
        {
            GeoView?.StopRendering();
        }
    }
}
