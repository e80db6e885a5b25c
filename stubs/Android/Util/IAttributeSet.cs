// Stand-in for the Android host API (Mono.Android): XML attributes of an inflated view.
using Android.Runtime;

namespace Android.Util
{
    /// <summary>The attributes of a view inflated from XML (none here).</summary>
    public interface IAttributeSet : IJavaObject
    {
    }
}
