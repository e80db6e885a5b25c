using System;
using System.Collections.Generic;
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
            set { Set(ref _color, value, v => CoreBackgroundGrid.Color = v.FromColorToCore()); }
        }

        /// <summary>
        /// Gets or sets the color of the grid lines.
        /// </summary>
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set { Set(ref _gridLineColor, value, v => CoreBackgroundGrid.LineColor = v.FromColorToCore()); }
        }

        /// <summary>
        /// Gets or sets the width of the grid lines, in device-independent pixels.
        /// </summary>
        public double GridLineWidth
        {
            get { return _gridLineWidth; }
            set { Set(ref _gridLineWidth, value, v => CoreBackgroundGrid.LineWidth = v); }
        }

        /// <summary>
        /// Gets or sets the distance between grid lines, in device-independent pixels.
        /// </summary>
        public double GridSize
        {
            get { return _gridSize; }
            set { Set(ref _gridSize, value, v => CoreBackgroundGrid.GridSize = v); }
        }

        // Keeps a changed value, hands it on to the engine's grid, then raises PropertyChanged.
        private void Set<T>(ref T field, T value, Action<T> toCore, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            toCore(value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
