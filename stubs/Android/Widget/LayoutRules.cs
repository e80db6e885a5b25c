// Stand-in for the Android host API (Mono.Android): relative layout rules.
namespace Android.Widget
{
    /// <summary>Rules placing a child of a relative layout.</summary>
    public enum LayoutRules
    {
        /// <summary>Left edge at the right edge of the view with the given id.</summary>
        RightOf = 1,

        /// <summary>Left edge at the parent's left edge (inside padding).</summary>
        AlignParentLeft = 9,

        /// <summary>Centred vertically in the parent.</summary>
        CenterVertical = 15,
    }
}
