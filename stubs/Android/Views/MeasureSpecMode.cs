// Stand-in for the Android host API (Mono.Android): measure spec modes (the top two bits of a measure spec).
namespace Android.Views
{
    /// <summary>The mode of a measure spec.</summary>
    public enum MeasureSpecMode
    {
        /// <summary>No constraint.</summary>
        Unspecified = 0,

        /// <summary>Exactly the given size.</summary>
        Exactly = 0x40000000,

        /// <summary>At most the given size.</summary>
        AtMost = unchecked((int)0x80000000),
    }
}
