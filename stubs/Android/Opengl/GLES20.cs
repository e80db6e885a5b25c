// Stand-in for the Android host API (Mono.Android): OpenGL ES 2.0 (only the version query).
namespace Android.Opengl
{
    /// <summary>OpenGL ES 2.0.</summary>
    public static class GLES20
    {
        /// <summary>The name of the version string.</summary>
        public const int GlVersion = 7938;

        /// <summary>Host-side (not Android API): gets or sets the version string the stand-in answers.</summary>
        public static string Version { get; set; } = "OpenGL ES 3.0 (stand-in)";

        /// <summary>Gets a string: the version string answers <see cref="Version"/>; other names null.</summary>
        public static string GlGetString(int name) => name == GlVersion ? Version : null;
    }
}
