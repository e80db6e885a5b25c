// Stand-in for the Android host API (Mono.Android): JavaCast.
namespace Android.Runtime
{
    /// <summary>Java-peer helpers.</summary>
    public static class Extensions
    {
        /// <summary>Casts a peer to a Java interface or class (null stays null; a wrong type throws).</summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return (TResult)instance;
        }
    }
}
