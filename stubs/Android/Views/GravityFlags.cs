// Stand-in for the Android host API (Mono.Android): gravity (placement of a child in its space).
using System;

namespace Android.Views
{
    /// <summary>
    /// Placement of a child in its space. Bits 0-2 are the horizontal axis, bits 4-6 the vertical axis
    /// (1 = specified/centre, 2 = pull to start, 4 = pull to end).
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        /// <summary>Centred horizontally and vertically.</summary>
        Center = 0x11,

        /// <summary>At the left.</summary>
        Left = 0x03,

        /// <summary>At the right.</summary>
        Right = 0x05,

        /// <summary>At the bottom.</summary>
        Bottom = 0x50,
    }
}
