// Stand-in for the native map engine's generated wrapper: a bookmark.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A named viewpoint.</summary>
    public class CoreBookmark
    {
        /// <summary>Creates the bookmark.</summary>
        public CoreBookmark(string name, CoreViewpoint viewpoint)
        {
            Viewpoint = viewpoint;
        }

        /// <summary>Gets the viewpoint.</summary>
        public CoreViewpoint Viewpoint { get; }
    }
}
