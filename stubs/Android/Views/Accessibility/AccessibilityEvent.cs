// Stand-in for the Android host API (Mono.Android): an accessibility event (only named as a type).
namespace Android.Views.Accessibility
{
    /// <summary>An accessibility event.</summary>
    public class AccessibilityEvent : Java.Lang.Object
    {
    }
}
