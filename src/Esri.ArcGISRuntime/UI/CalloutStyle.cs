using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The look of a callout's frame: colors, border, corners and leader.
    /// </summary>
    /// <remarks>
    /// <see cref="CornerRadius"/>, <see cref="BorderWidth"/>, <see cref="LeaderHeight"/> and <see cref="LeaderWidth"/>
    /// are in device-independent pixels (the callout multiplies them by the screen scale), while
    /// <see cref="MaxWidth"/> is in physical pixels (the callout compares it, unscaled, with the room on screen).
    /// </remarks>
    public class CalloutStyle : INotifyPropertyChanged
    {
        private Color _backgroundColor = Color.White;
        private Color _borderColor = Color.Gray;
        private double _borderWidth = 1;
        private double _cornerRadius = 5;
        private double _leaderHeight = 10;
        private double _leaderWidth = 20;
        private CalloutLeaderPosition _leaderPosition = CalloutLeaderPosition.Automatic;
        private double _maxWidth = double.NaN;

        /// <summary>
        /// Initializes a new style: white background, grey 1-unit border, corner radius 5, a leader 20 wide and
        /// 10 high placed automatically, and no maximum width.
        /// </summary>
        public CalloutStyle()
        {
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the fill color of the frame.
        /// </summary>
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { Set(ref _backgroundColor, value); }
        }

        /// <summary>
        /// Gets or sets the color of the frame's border.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { Set(ref _borderColor, value); }
        }

        /// <summary>
        /// Gets or sets the width of the frame's border, in device-independent pixels.
        /// </summary>
        public double BorderWidth
        {
            get { return _borderWidth; }
            set { Set(ref _borderWidth, value); }
        }

        /// <summary>
        /// Gets or sets the radius of the frame's corners, in device-independent pixels.
        /// </summary>
        public double CornerRadius
        {
            get { return _cornerRadius; }
            set { Set(ref _cornerRadius, value); }
        }

        /// <summary>
        /// Gets or sets how far the leader reaches out of the frame, in device-independent pixels.
        /// </summary>
        public double LeaderHeight
        {
            get { return _leaderHeight; }
            set { Set(ref _leaderHeight, value); }
        }

        /// <summary>
        /// Gets or sets the width of the leader where it meets the frame, in device-independent pixels.
        /// </summary>
        public double LeaderWidth
        {
            get { return _leaderWidth; }
            set { Set(ref _leaderWidth, value); }
        }

        /// <summary>
        /// Gets or sets where the leader is drawn (default <see cref="CalloutLeaderPosition.Automatic"/>).
        /// </summary>
        public CalloutLeaderPosition LeaderPosition
        {
            get { return _leaderPosition; }
            set { Set(ref _leaderPosition, value); }
        }

        /// <summary>
        /// Gets or sets the largest width of the callout, in physical pixels; NaN or a value of 0 or less means no limit.
        /// </summary>
        public double MaxWidth
        {
            get { return _maxWidth; }
            set { Set(ref _maxWidth, value); }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
