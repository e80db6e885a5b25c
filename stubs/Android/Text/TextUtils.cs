// Stand-in for the Android host API (Mono.Android): text helpers (only TruncateAt is used).
namespace Android.Text
{
    /// <summary>Text helpers.</summary>
    public static class TextUtils
    {
        /// <summary>Where a text that does not fit is ellipsized.</summary>
        public sealed class TruncateAt : Java.Lang.Object
        {
            private readonly string _name;

            private TruncateAt(string name) => _name = name;

            /// <summary>Ellipsize at the end.</summary>
            public static TruncateAt End { get; } = new TruncateAt("END");

            /// <summary>Returns the name.</summary>
            public override string ToString() => _name;
        }
    }
}
