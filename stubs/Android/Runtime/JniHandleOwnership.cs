// Stand-in for the Android host API (Mono.Android): ownership of a JNI handle given to a constructor.
namespace Android.Runtime
{
    /// <summary>How a JNI handle passed to an activation constructor is owned.</summary>
    public enum JniHandleOwnership
    {
    }
}
