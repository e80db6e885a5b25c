// Stand-in for the Android host API (Mono.Android): EGL 1.4, a fake that succeeds (there is no GPU here).
namespace Android.Opengl
{
    /// <summary>EGL 1.4: every call on a real display succeeds and returns non-null handles, but a destroyed surface no longer swaps; nothing is drawn.</summary>
    public static class EGL14
    {
        private static readonly EGLDisplay s_defaultDisplay = new EGLDisplay();

        /// <summary>Attribute names and values.</summary>
        public const int EglAlphaSize = 12321, EglBlueSize = 12322, EglGreenSize = 12323, EglRedSize = 12324,
            EglDepthSize = 12325, EglStencilSize = 12326, EglNone = 12344, EglRenderableType = 12352,
            EglContextClientVersion = 12440, EglOpenglEs2Bit = 4, EglDefaultDisplay = 0;

        /// <summary>Gets the "no context" handle.</summary>
        public static EGLContext EglNoContext { get; } = new EGLContext();

        /// <summary>Gets the "no display" handle.</summary>
        public static EGLDisplay EglNoDisplay { get; } = new EGLDisplay();

        /// <summary>Gets the "no surface" handle.</summary>
        public static EGLSurface EglNoSurface { get; } = new EGLSurface();

        /// <summary>Gets the display (the default one for any id).</summary>
        public static EGLDisplay EglGetDisplay(int displayId) => s_defaultDisplay;

        /// <summary>Initializes the display; answers version 1.4.</summary>
        public static bool EglInitialize(EGLDisplay dpy, int[] major, int majorOffset, int[] minor, int minorOffset)
        {
            (major ?? new int[majorOffset + 1])[majorOffset] = 1;
            (minor ?? new int[minorOffset + 1])[minorOffset] = 4;
            // A null major or minor array gets a throwaway array here, whereas Android's EGL14
            // throws IllegalArgumentException for a null major or minor.
            return IsDisplay(dpy);
        }

        /// <summary>Chooses configs: fills the room given with configs and counts them.</summary>
        public static bool EglChooseConfig(EGLDisplay dpy, int[] attribList, int attribListOffset, EGLConfig[] configs, int configsOffset, int configSize, int[] numConfig, int numConfigOffset)
        {
            int count = 0;
            // The attribute list is ignored, so every slot gets a config, whereas real EGL returns
            // only configs that match it.
            for (; configs != null && count < configSize && configsOffset + count < configs.Length; count++)
            {
                configs[configsOffset + count] = new EGLConfig();
            }
            (numConfig ?? new int[numConfigOffset + 1])[numConfigOffset] = count;
            return IsDisplay(dpy);
        }

        /// <summary>Creates a context.</summary>
        public static EGLContext EglCreateContext(EGLDisplay dpy, EGLConfig config, EGLContext shareContext, int[] attribList, int offset) =>
            IsDisplay(dpy) ? new EGLContext() : EglNoContext;

        /// <summary>Creates a window surface for a surface texture (null: IllegalArgumentException).</summary>
        public static EGLSurface EglCreateWindowSurface(EGLDisplay dpy, EGLConfig config, Java.Lang.Object win, int[] attribList, int offset) =>
            win == null ? throw new Java.Lang.IllegalArgumentException("The window must be a valid surface") : IsDisplay(dpy) ? new EGLSurface() : EglNoSurface;

        /// <summary>Makes a context current.</summary>
        public static bool EglMakeCurrent(EGLDisplay dpy, EGLSurface draw, EGLSurface read, EGLContext ctx) => IsDisplay(dpy);

        /// <summary>Swaps the buffers of a surface.</summary>
        public static bool EglSwapBuffers(EGLDisplay dpy, EGLSurface surface) => IsDisplay(dpy) && surface != null && surface != EglNoSurface && !surface.IsDestroyed;

        /// <summary>Destroys a context.</summary>
        public static bool EglDestroyContext(EGLDisplay dpy, EGLContext ctx) => IsDisplay(dpy);

        /// <summary>Destroys a surface; it can no longer be swapped.</summary>
        public static bool EglDestroySurface(EGLDisplay dpy, EGLSurface surface)
        {
            if (!IsDisplay(dpy) || surface == null)
            {
                return false;
            }

            surface.IsDestroyed = true;
            return true;
        }

        /// <summary>Releases the thread's EGL state.</summary>
        public static bool EglReleaseThread() => true;

        /// <summary>Terminates the display.</summary>
        public static bool EglTerminate(EGLDisplay dpy) => IsDisplay(dpy);

        private static bool IsDisplay(EGLDisplay dpy) => dpy != null && dpy != EglNoDisplay;
    }
}
