// Stand-in for the Android host API (Mono.Android): dimension units.
namespace Android.Util
{
    /// <summary>Units of a dimension.</summary>
    public enum ComplexUnitType
    {
        /// <summary>Density-independent pixels.</summary>
        Dip = 1,

        /// <summary>Scaled pixels (the stand-in's font scale is 1).</summary>
        Sp = 2,
    }
}
