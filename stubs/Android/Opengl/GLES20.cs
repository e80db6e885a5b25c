// Stand-in for the Android host API (Mono.Android): OpenGL ES 2.0 (only the version query).
namespace Android.Opengl;

/// <summary>OpenGL ES 2.0.</summary>
public static class GLES20
{
    /// <summary>The name of the version string.</summary>
    public const int GlVersion = 7938;

    /// <summary>Gets a string: the version string answers "OpenGL ES 3.0 (stand-in)"; other names null.</summary>
    public static string GlGetString(int name) => name == GlVersion ? "OpenGL ES 3.0 (stand-in)" : null;
}
