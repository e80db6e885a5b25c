// Stand-in for the Android host API (Mono.Android): an int rectangle (only named as a parameter type).
namespace Android.Graphics
{
    /// <summary>An int rectangle.</summary>
    public class Rect : Java.Lang.Object
    {
    }
}
