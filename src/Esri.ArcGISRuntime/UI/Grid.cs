using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// A grid of lines drawn over a map.
    /// </summary>
    public class Grid
    {
        /// <summary>
        /// Initializes a new grid.
        /// </summary>
        public Grid()
        {
            CoreGrid = new CoreGrid();
        }

        internal CoreGrid CoreGrid { get; }
    }
}
