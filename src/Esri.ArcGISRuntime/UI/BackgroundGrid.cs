using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The grid drawn behind a map where no layer has content.
    /// </summary>
    public class BackgroundGrid : INotifyPropertyChanged
    {
        private Color _color;
        private Color _gridLineColor;
        private double _gridLineWidth;
        private double _gridSize;

        /// <summary>
        /// Initializes a new background grid.
        /// </summary>
        /// <param name="color">The fill color behind the grid lines.</param>
        /// <param name="gridLineColor">The color of the grid lines.</param>
        /// <param name="gridLineWidth">The width of the grid lines, in device-independent pixels.</param>
        /// <param name="gridSize">The distance between grid lines, in device-independent pixels.</param>
        public BackgroundGrid(Color color, Color gridLineColor, double gridLineWidth, double gridSize)
        {
            _color = color;
            _gridLineColor = gridLineColor;
            _gridLineWidth = gridLineWidth;
            _gridSize = gridSize;
            CoreBackgroundGrid = new CoreBackgroundGrid(color.FromColorToCore(), gridLineColor.FromColorToCore(), gridLineWidth, gridSize);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        internal CoreBackgroundGrid CoreBackgroundGrid { get; }

        /// <summary>
        /// Gets or sets the fill color behind the grid lines.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    CoreBackgroundGrid.Color = value.FromColorToCore();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the grid lines.
        /// </summary>
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set
            {
                if (_gridLineColor != value)
                {
                    _gridLineColor = value;
                    CoreBackgroundGrid.LineColor = value.FromColorToCore();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the grid lines, in device-independent pixels.
        /// </summary>
        public double GridLineWidth
        {
            get { return _gridLineWidth; }
            set
            {
                if (_gridLineWidth != value)
                {
                    _gridLineWidth = value;
                    CoreBackgroundGrid.LineWidth = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the distance between grid lines, in device-independent pixels.
        /// </summary>
        public double GridSize
        {
            get { return _gridSize; }
            set
            {
                if (_gridSize != value)
                {
                    _gridSize = value;
                    CoreBackgroundGrid.GridSize = value;
                    OnPropertyChanged();
                }
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
