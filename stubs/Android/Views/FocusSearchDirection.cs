// Stand-in for the Android host API (Mono.Android): focus search directions.
namespace Android.Views
{
    /// <summary>A direction to search for focus in.</summary>
    public enum FocusSearchDirection
    {
    }
}
