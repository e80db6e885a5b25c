// Stand-in for the Android host API (Mono.Android): marks a parameter whose enum was generated from int constants.
using System;

namespace Android.Runtime
{
    /// <summary>Marks an enum parameter or return value generated from Java int constants.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
