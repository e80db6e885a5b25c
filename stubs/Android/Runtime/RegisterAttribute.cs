// Stand-in for the Android host API (Mono.Android): registers a type under a Java name.
using System;

namespace Android.Runtime
{
    /// <summary>Gives a type the Java name it is registered under.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        /// <summary>Creates the attribute.</summary>
        public RegisterAttribute(string name)
        {
        }
    }
}
