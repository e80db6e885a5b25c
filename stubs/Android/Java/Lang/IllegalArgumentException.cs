// Stand-in for the Android host API (Mono.Android): java.lang.IllegalArgumentException.
namespace Java.Lang
{
    /// <summary>Thrown when an argument is not acceptable.</summary>
    public class IllegalArgumentException : Exception
    {
        /// <summary>Creates the exception with a message.</summary>
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
