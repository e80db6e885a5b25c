// Stand-in for the Android host API (Mono.Android): a point with int coordinates (only named as a parameter type).
namespace Android.Graphics
{
    /// <summary>A point with int coordinates.</summary>
    public class Point : Java.Lang.Object
    {
    }
}
