// Stand-in for the Android host API (Mono.Android): an EGL handle (the stand-in's EGL is a fake that succeeds).
namespace Android.Opengl
{
    /// <summary>An EGL handle.</summary>
    public sealed class EGLSurface : Java.Lang.Object
    {
        internal EGLSurface()
        {
        }

        // Set by EGL14.EglDestroySurface.
        internal bool IsDestroyed { get; set; }
    }
}
