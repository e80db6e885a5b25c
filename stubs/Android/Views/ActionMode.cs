// Stand-in for the Android host API (Mono.Android): a contextual action mode (only named as a type).
using Android.Runtime;

namespace Android.Views
{
    /// <summary>A contextual action mode.</summary>
    public abstract class ActionMode : Java.Lang.Object
    {
        /// <summary>Callbacks of an action mode.</summary>
        public interface ICallback : IJavaObject
        {
        }
    }
}
