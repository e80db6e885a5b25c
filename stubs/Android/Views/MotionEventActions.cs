// Stand-in for the Android host API (Mono.Android): motion event actions.
namespace Android.Views
{
    /// <summary>
    /// Motion event actions. For <see cref="PointerDown"/>/<see cref="PointerUp"/> the raw action also carries the
    /// index of the pointer in bits 8-15.
    /// </summary>
    public enum MotionEventActions
    {
        /// <summary>The first pointer went down.</summary>
        Down = 0,

        /// <summary>The last pointer went up.</summary>
        Up = 1,

        /// <summary>Pointers moved.</summary>
        Move = 2,

        /// <summary>The gesture was cancelled.</summary>
        Cancel = 3,

        /// <summary>A further pointer went down.</summary>
        PointerDown = 5,

        /// <summary>A pointer other than the last went up.</summary>
        PointerUp = 6,
    }
}
