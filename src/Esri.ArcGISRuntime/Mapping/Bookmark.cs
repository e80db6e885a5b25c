using System;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// A named viewpoint.
    /// </summary>
    public class Bookmark
    {
        /// <summary>
        /// Creates a bookmark named <paramref name="name"/> for <paramref name="viewpoint"/>.
        /// </summary>
        public Bookmark(string name, Viewpoint viewpoint)
        {
            if (viewpoint == null)
            {
                throw new ArgumentNullException(nameof(viewpoint));
            }

            CoreBookmark = new CoreBookmark(name, viewpoint.CoreViewpoint);
            WrapperCache.Register(CoreBookmark, this);
        }

        internal CoreBookmark CoreBookmark { get; }
    }
}
