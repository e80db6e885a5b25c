// Stand-in for the Android host API (Mono.Android): view visibility.
namespace Android.Views
{
    /// <summary>The visibility of a view.</summary>
    public enum ViewStates
    {
        /// <summary>Visible.</summary>
        Visible = 0,

        /// <summary>Hidden and taking no space.</summary>
        Gone = 8,
    }
}
