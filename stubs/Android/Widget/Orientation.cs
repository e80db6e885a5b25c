// Stand-in for the Android host API (Mono.Android): linear layout orientation.
namespace Android.Widget
{
    /// <summary>The direction a linear layout stacks its children in.</summary>
    public enum Orientation
    {
        /// <summary>Left to right.</summary>
        Horizontal = 0,

        /// <summary>Top to bottom.</summary>
        Vertical = 1,
    }
}
