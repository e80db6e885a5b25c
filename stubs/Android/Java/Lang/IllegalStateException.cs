// Stand-in for the Android host API (Mono.Android): java.lang.IllegalStateException.
namespace Java.Lang
{
    /// <summary>Thrown when a call is made in the wrong state.</summary>
    public class IllegalStateException : Exception
    {
        /// <summary>Creates the exception with a message.</summary>
        public IllegalStateException(string message) : base(message)
        {
        }
    }
}
