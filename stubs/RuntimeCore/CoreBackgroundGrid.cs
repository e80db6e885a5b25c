// Stand-in for the native map engine's generated wrapper: a map view's background grid.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The grid drawn behind a map.</summary>
    public class CoreBackgroundGrid
    {
        /// <summary>Creates the grid.</summary>
        public CoreBackgroundGrid(CoreColor color, CoreColor lineColor, double lineWidth, double gridSize)
        {
            Color = color;
            LineColor = lineColor;
            LineWidth = lineWidth;
            GridSize = gridSize;
        }

        /// <summary>Gets or sets the background color.</summary>
        public CoreColor Color { get; set; }

        /// <summary>Gets or sets the line color.</summary>
        public CoreColor LineColor { get; set; }

        /// <summary>Gets or sets the line width in DIPs.</summary>
        public double LineWidth { get; set; }

        /// <summary>Gets or sets the cell size in DIPs.</summary>
        public double GridSize { get; set; }

        /// <summary>Gets or sets whether the grid is drawn.</summary>
        public bool IsVisible { get; set; } = true;
    }
}
