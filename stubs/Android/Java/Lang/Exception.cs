// Stand-in for the Android host API (Mono.Android): java.lang.Exception.
namespace Java.Lang
{
    /// <summary>A Java exception (a .NET exception here).</summary>
    public class Exception : System.Exception
    {
        /// <summary>Creates the exception with a message.</summary>
        public Exception(string message) : base(message)
        {
        }
    }
}
