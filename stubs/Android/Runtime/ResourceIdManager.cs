// Stand-in for the Android host API (Mono.Android): resource id updating (nothing to update here).
namespace Android.Runtime
{
    /// <summary>Updates the resource ids of library resource classes.</summary>
    public static class ResourceIdManager
    {
        /// <summary>Updates the resource id values; the stand-in has no generated ids, so there is nothing to do.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
