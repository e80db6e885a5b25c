// Stand-in for the Android host API (Mono.Android): the parent of a view.
using Android.Runtime;

namespace Android.Views
{
    /// <summary>The parent of a view (a view group).</summary>
    public interface IViewParent : IJavaObject
    {
    }
}
