using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.UI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using Color = System.Drawing.Color;
using PointF = Android.Graphics.PointF;
using Size = System.Drawing.Size;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Android view that draws a callout frame whose leader points at an anchor. Property changes
    /// only mark the callout dirty; Update then measures it, draws the border and positions it.
    /// </summary>
    internal sealed class Callout : FrameLayout
    {
        private View _contentView;

        private CalloutStyle _calloutStyle;

        private MapPoint _anchorLocation;

        private CalloutLeaderPosition _currentLeaderPosition;

        private double _leaderOffsetX;

        private double _leaderOffsetY;

        private int _contentMaxWidth;

        // Private member holding the current location visibility
        private LocationVisibility _currentVisibility;

        // Private member signifying whether properties have changed
        // and the callout frame needs to be recalulated and refreshed
        private bool _hasChanged;

        // Private member storing the current position of the anchor in device relative coordinates
        private PointF _currentAnchorPosition = new PointF(0, 0);

        /// <summary>
        /// Guards the swap of the style and its change listener, which also happens on attach and
        /// detach.
        /// </summary>
        private object _thisLock = new object();

        private WeakEventListener<Callout, INotifyPropertyChanged, object, PropertyChangedEventArgs> _calloutStyleWeakEventListener;

        #region Create/Destroy Methods

        internal Callout(Context context) : base(context)
        {
            _calloutStyle = new CalloutStyle();

            // Hooking only creates a listener when none exists, so the second hook in
            // OnAttachedToWindow adds nothing.
            HookStyleChangeHandler();

            // Touches on the callout are consumed here so they do not fall through to the view
            // underneath.
            this.Touch += (s, e) => e.Handled = true;
        }

        #endregion //Create/Destroy Methods

        #region Properties

        internal CalloutStyle CalloutStyle
        {
            get
            {
                return _calloutStyle;
            }

            set
            {
                // Null is rejected. The old listener is detached before the swap and a new one is
                // created after it, so only the current style triggers rebuilds.
                if (value == null) throw new ArgumentNullException("CalloutStyle");

                lock (_thisLock)
                {
                    UnhookStyleChangeHandler();

                    _calloutStyle = value;

                    HookStyleChangeHandler();
                }

                CalloutChanged();
            }
        }

        internal View Content
        {
            get
            {
                return _contentView;
            }

            set
            {
                // The old content is removed first, so the layout never holds more than one
                // content view.
                if (_contentView != null)
                {
                    RemoveView(_contentView);
                    _contentView = null;
                }

                _contentView = value;

                if (_contentView != null)
                {
                    // The max width and leader offsets come only from a CalloutDefinitionView.
                    // Other content resets the max width to 0, meaning no limit, and keeps the
                    // current offsets. The width is scaled: 200 at a factor of 2.5 gives 500 px.
                    _contentMaxWidth = 0;

                    if (_contentView is CalloutDefinitionView calloutView)
                    {
                        int maxWidth = (int)calloutView.CalloutDefinition.MaxWidth;
                        if (maxWidth > 0)
                        {
                            _contentMaxWidth = (int)System.Math.Round(maxWidth * GeoView.GetScaleFactor());
                        }
                        _leaderOffsetX = calloutView.CalloutDefinition.LeaderOffsetX;
                        _leaderOffsetY = calloutView.CalloutDefinition.LeaderOffsetY;
                    }

                    FrameLayout.LayoutParams layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center };

                    AddView(_contentView, layoutParams);
                }

                CalloutChanged();
            }
        }

        internal int ContentMaxWidth
        {
            get
            {
                return _contentMaxWidth;
            }
            set
            {
                _contentMaxWidth = value;
                CalloutChanged();
            }
        }

        internal MapPoint AnchorLocation
        {
            get
            {
                return _anchorLocation;
            }

            set
            {
                _anchorLocation = value;
                CalloutChanged();
            }
        }

        internal double LeaderOffsetX
        {
            get
            {
                return _leaderOffsetX;
            }

            set
            {
                _leaderOffsetX = value;
                CalloutChanged();
            }
        }

        internal double LeaderOffsetY
        {
            get
            {
                return _leaderOffsetY;
            }

            set
            {
                _leaderOffsetY = value;
                CalloutChanged();
            }
        }

        #endregion //Properties

        #region Event Handlers

        private void HookStyleChangeHandler()
        {
            if (_calloutStyleWeakEventListener == null)
            {
                _calloutStyleWeakEventListener = new WeakEventListener<Callout, INotifyPropertyChanged, object, PropertyChangedEventArgs>(this, _calloutStyle)
                {
                    OnEventAction = (instance, source, eventArgs) => instance.CalloutStyle_PropertyChanged(source, eventArgs),
                    OnDetachAction = (instance, source, listener) => source.PropertyChanged -= listener.OnEvent
                };

                _calloutStyle.PropertyChanged += _calloutStyleWeakEventListener.OnEvent;
            }
        }

        private void UnhookStyleChangeHandler()
        {
            if (_calloutStyleWeakEventListener != null)
            {
                _calloutStyleWeakEventListener.Detach();
                _calloutStyleWeakEventListener = null;
            }
        }

        protected override void OnAttachedToWindow()
        {
            lock (_thisLock)
            {
                HookStyleChangeHandler();
            }

            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            lock (_thisLock)
            {
                UnhookStyleChangeHandler();
            }

            base.OnDetachedFromWindow();
        }

        private void CalloutStyle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalloutChanged();
        }

        /// <summary>
        /// Rebuilds the callout when certain properties have changed
        /// </summary>
        private void CalloutChanged()
        {
            // A hidden callout is only marked. It is rebuilt on the next Update.
            _hasChanged = true;

            if (Visibility == ViewStates.Visible)
            {
                this.RequestLayout();
            }
        }

        #endregion //Event Handlers

        #region Helpers

        /// <summary>
        /// Updates the size and position of the callout.
        /// </summary>
        internal void Update(Size surfaceSize, Size maxCalloutSize, PointF anchorPosition, bool isInUpdate = false)
        {
            // Measuring and the border are redone only after a change. Positioning runs on every
            // call because the anchor moves.
            if (_hasChanged)
            {
                MeasureFrame(maxCalloutSize.Width, maxCalloutSize.Height);

                BuildBorder();

                _hasChanged = false;
            }

            OffsetCallout(surfaceSize.Width, surfaceSize.Height, anchorPosition);

            if (_hasChanged && !isInUpdate)
            {
                // Special case where calling Measure changed the layout in such a way that leader position has been adjusted and HasChanged is true again.
                // Perform layout update again to re-adjust borders.
                // -> Normal uninterrupted cases will be like UWP.
                // -> Edge cases will have an extra Measure/Border/Measure/Border.
                // -> Special case that rarely happens will have an extra Measure/Border/Measure/Border/Measure/Border but can only happen once, due to re-test after reentrace.
                Update(surfaceSize, maxCalloutSize, anchorPosition, true);
            }
        }

        /// <summary>
        /// Calculates the frame of the callout definition content.
        /// </summary>
        private void MeasureFrame(int maxWidth, int maxHeight)
        {
            // Style sizes are multiplied by the view's scale factor and rounded. For example, a
            // corner radius of 5 at factor 3 gives 15 px.
            double scale = GeoView.GetScaleFactor();

            int scaledCornerRadius = (int)System.Math.Round(CalloutStyle.CornerRadius * scale);
            int scaledBorderWidth = (int)System.Math.Round(CalloutStyle.BorderWidth * scale);
            int scaledLeaderHeight = (int)System.Math.Round(CalloutStyle.LeaderHeight * scale);

            int inset = scaledCornerRadius + scaledBorderWidth;

            // Each side's padding is the corner radius plus the border width. The side the leader
            // comes out of also gets the leader height. For example, radius 15, border 3 and a top
            // leader of 24 give a top padding of 42 and 18 on the other sides.
            SetPadding(_currentLeaderPosition == CalloutLeaderPosition.Left ? scaledLeaderHeight + inset : inset,
                _currentLeaderPosition == CalloutLeaderPosition.Top ? scaledLeaderHeight + inset : inset,
                _currentLeaderPosition == CalloutLeaderPosition.Right ? scaledLeaderHeight + inset : inset,
                _currentLeaderPosition == CalloutLeaderPosition.Bottom ? scaledLeaderHeight + inset : inset);
            // Leave room for the leader around the frame.
            maxWidth -= 3 * scaledLeaderHeight;
            // Three leader heights are kept free. For example, a limit of 1000 with a leader of 24
            // leaves 928.
            maxHeight -= 3 * scaledLeaderHeight;
            // Adjust width by max width of callout, if specified.
            if (CalloutStyle.MaxWidth > 0 && CalloutStyle.MaxWidth < maxWidth)
            {
                // The smallest of the surface limit, the style max width and the content max width
                // is used. A value of zero or less means no limit.
                maxWidth = (int)CalloutStyle.MaxWidth;
            }

            if (ContentMaxWidth > 0 && ContentMaxWidth < maxWidth)
            {
                maxWidth = ContentMaxWidth;
            }

            Size contentSize = new Size(0, 0);

            if (_contentView != null)
            {
                // AtMost lets the content be smaller than the limit.
                _contentView.Measure(MeasureSpec.MakeMeasureSpec(maxWidth, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(maxHeight, MeasureSpecMode.AtMost));

                contentSize.Width = _contentView.MeasuredWidth;
                contentSize.Height = _contentView.MeasuredHeight;
            }

            // Adjust for padding.
            int width = contentSize.Width + this.PaddingLeft + this.PaddingRight;
            int height = contentSize.Height + this.PaddingTop + this.PaddingBottom;

            // The frame is measured Exactly at content plus padding. BuildBorder and positioning
            // read this measured size.
            Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
        }

        /// <summary>
        /// Draws the border of the callout in a rectangle of the measured size.
        /// </summary>
        private void BuildBorder()
        {
            Size size = new Size(MeasuredWidth, MeasuredHeight);

            // Nothing is drawn until measuring gives a positive size, so the previous background
            // stays.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }

            double scale = GeoView.GetScaleFactor();

            int scaledCornerRadius = (int)System.Math.Round(CalloutStyle.CornerRadius * scale);
            int scaledCornerSize = scaledCornerRadius * 2;
            int scaledBorderWidth = (int)System.Math.Round(CalloutStyle.BorderWidth * scale);
            float scaledHalfBorderWidth = scaledBorderWidth * .5f;
            int scaledLeaderHeight = (int)System.Math.Round(CalloutStyle.LeaderHeight * scale);
            int scaledLeaderWidth = (int)System.Math.Round(CalloutStyle.LeaderWidth * scale);

            // This is the centre of the leader along its edge: half the width for top and bottom
            // leaders, half the height for left and right.
            int midwayHorizontal = size.Width / 2;
            float lowerXBound = scaledHalfBorderWidth;
            float lowerYBound = scaledHalfBorderWidth;
            float upperXBound = size.Width - scaledHalfBorderWidth;
            float upperYBound = size.Height - scaledHalfBorderWidth;

            // A single-side leader shrinks the body on that side by the leader height, then falls
            // through to None to draw. Corner positions and unknown values return without drawing,
            // so the previous background and anchor point stay.
            switch (_currentLeaderPosition)
            {
                default:
                    return;
                case CalloutLeaderPosition.Bottom:
                    upperYBound -= scaledLeaderHeight;
                    goto case CalloutLeaderPosition.None;
                case CalloutLeaderPosition.Right:
                    midwayHorizontal = size.Height / 2;
                    upperXBound -= scaledLeaderHeight;
                    goto case CalloutLeaderPosition.None;
                case CalloutLeaderPosition.Top:
                    lowerYBound += scaledLeaderHeight;
                    goto case CalloutLeaderPosition.None;
                case CalloutLeaderPosition.Left:
                    midwayHorizontal = size.Height / 2;
                    lowerXBound += scaledLeaderHeight;
                    goto case CalloutLeaderPosition.None;
                case CalloutLeaderPosition.BottomLeft:
                case CalloutLeaderPosition.TopLeft:
                case CalloutLeaderPosition.BottomRight:
                case CalloutLeaderPosition.TopRight:
                    return;
                case CalloutLeaderPosition.None:

                    var path = new Path();

                    path.MoveTo(lowerXBound, lowerYBound + scaledCornerRadius);

                    /*
                     * Path.ArcTo must happen on a roundrect or oval.
                     * It does not take a direction, however as long as the Rect is at least 1x1 in size it can
                     * deduce the correct arc from where the Path.MoveTo was last called, the arc sweep angle and
                     * then will arc towards the start angle. Therefore, the arc's should be handled in the following order:
                     *  * Top Left
                     *  * Top Right
                     *  * Bottom Right
                     *  * Bottom Left
                     */

                    // Top left
                    path.ArcTo(new RectF(lowerXBound, lowerYBound, lowerXBound + scaledCornerSize, lowerYBound + scaledCornerSize), 180f, 90);

                    // Leader At Top
                    if (_currentLeaderPosition == CalloutLeaderPosition.Top)
                    {
                        // The leader tip is stored as the anchor offset that OffsetCallout
                        // subtracts. It sits half a border width inside the edge, so the stroke's
                        // outer edge reaches the anchor. With no leader, the previous tip is kept.
                        _currentAnchorPosition = new PointF(midwayHorizontal, lowerYBound - scaledLeaderHeight + scaledHalfBorderWidth);
                        path.LineTo(midwayHorizontal - (scaledLeaderWidth * .5f), lowerYBound);
                        path.LineTo(midwayHorizontal, lowerYBound - scaledLeaderHeight + scaledHalfBorderWidth);
                        path.LineTo(midwayHorizontal + (scaledLeaderWidth * .5f), lowerYBound);
                    }

                    // Top right
                    path.LineTo(upperXBound - scaledCornerRadius, lowerYBound);
                    path.ArcTo(new RectF(upperXBound - scaledCornerSize, lowerYBound, upperXBound, lowerYBound + scaledCornerSize), 270, 90);

                    // Leader At Right
                    if (_currentLeaderPosition == CalloutLeaderPosition.Right)
                    {
                        _currentAnchorPosition = new PointF(upperXBound + scaledLeaderHeight - scaledHalfBorderWidth, midwayHorizontal);
                        path.LineTo(upperXBound, midwayHorizontal - (scaledLeaderWidth * .5f));
                        path.LineTo(upperXBound + scaledLeaderHeight - scaledHalfBorderWidth, midwayHorizontal);
                        path.LineTo(upperXBound, midwayHorizontal + (scaledLeaderWidth * .5f));
                    }

                    // Bottom right
                    path.LineTo(upperXBound, upperYBound - scaledCornerRadius);
                    path.ArcTo(new RectF(upperXBound - scaledCornerSize, upperYBound - scaledCornerSize, upperXBound, upperYBound), 0, 90);

                    // Leader At Bottom
                    if (_currentLeaderPosition == CalloutLeaderPosition.Bottom)
                    {
                        _currentAnchorPosition = new PointF(midwayHorizontal, upperYBound + scaledLeaderHeight - scaledHalfBorderWidth);
                        path.LineTo(midwayHorizontal + (scaledLeaderWidth * .5f), upperYBound);
                        path.LineTo(midwayHorizontal, upperYBound + scaledLeaderHeight - scaledHalfBorderWidth);
                        path.LineTo(midwayHorizontal - (scaledLeaderWidth * .5f), upperYBound);
                    }

                    // Bottom left
                    path.LineTo(lowerXBound + scaledCornerRadius, upperYBound);
                    path.ArcTo(new RectF(lowerXBound, upperYBound - scaledCornerSize, lowerXBound + scaledCornerSize, upperYBound), 90, 90);

                    // Leader At left
                    if (_currentLeaderPosition == CalloutLeaderPosition.Left)
                    {
                        _currentAnchorPosition = new PointF(lowerXBound - scaledLeaderHeight + scaledHalfBorderWidth, midwayHorizontal);
                        path.LineTo(lowerXBound, midwayHorizontal + (scaledLeaderWidth * .5f));
                        path.LineTo(lowerXBound - scaledLeaderHeight + scaledHalfBorderWidth, midwayHorizontal);
                        path.LineTo(lowerXBound, midwayHorizontal - (scaledLeaderWidth * .5f));
                    }

                    // Anchor arcs and callout shape
                    path.Close();

                    // The shape has the measured size, so path coordinates map one to one to frame
                    // pixels.
                    var pathShape = new PathShape(path, size.Width, size.Height);

                    // Set the border and styles on the frame layout

                    Color frameFillColor = CalloutStyle.BackgroundColor;
                    Color lineColor = CalloutStyle.BorderColor;
                    Background = new CalloutFrameDrawable(pathShape, Android.Graphics.Color.Argb(frameFillColor.A, frameFillColor.R, frameFillColor.G, frameFillColor.B), Android.Graphics.Color.Argb(lineColor.A, lineColor.R, lineColor.G, lineColor.B), scaledBorderWidth);
                    break;
            }
        }

        /// <summary>
        /// Positions the callout at the target coordinate.
        /// <param name="anchorPosition">The <see cref="PointF"/> that the callout is to be positioned at</param>
        /// </summary>
        private void OffsetCallout(int surfaceWidth, int surfaceHeight, PointF anchorPosition)
        {
            double scale = GeoView.GetScaleFactor();
            int x = 0;
            int y = 0;

            if (anchorPosition != null)
            {
                // The frame is moved so the leader tip lands on the anchor. For example, an anchor
                // at (300, 400) with the tip at (50, 110) puts the frame corner at (250, 290). A
                // null anchor keeps both offsets at 0.
                x = (int)(anchorPosition.X - _currentAnchorPosition.X);
                y = (int)(anchorPosition.Y - _currentAnchorPosition.Y);
            }

            OffsetLeftAndRight(x);
            OffsetTopAndBottom(y);

            // Alignment is checked after offsetting. If the leader side changes, layout is skipped
            // because the frame must be measured again first.
            UpdateAlignment(surfaceWidth, surfaceHeight, anchorPosition);

            if (!_hasChanged)
            {
                // Offsets are scaled and then mirrored for Right and Top leaders. At factor 2, a
                // LeaderOffsetX of 10 moves the frame 20 px right, or 20 px left with a right
                // leader. A positive LeaderOffsetY moves it up, or down with a top leader.
                int offsetX = (int)System.Math.Round(LeaderOffsetX * scale);
                if (_currentLeaderPosition == CalloutLeaderPosition.Right)
                    offsetX = -offsetX;
                int offsetY = (int)System.Math.Round(LeaderOffsetY * scale);
                if (_currentLeaderPosition == CalloutLeaderPosition.Top)
                    offsetY = -offsetY;
                this.Layout(x + offsetX, y - offsetY, x + MeasuredWidth + offsetX, y + MeasuredHeight - offsetY);
            }
        }

        /// <summary>
        /// Updates the visibility of the callout.
        /// Specifically, changes the transparency according to the <paramref name="visibility"/>.
        /// </summary>
        internal void UpdateVisibility(LocationVisibility visibility)
        {
            // Gone also makes UpdateAlignment return early until the callout is visible again.
            if (visibility == LocationVisibility.NotVisible || visibility == LocationVisibility.Disabled)
            {
                Visibility = ViewStates.Gone;
                return;
            }

            Visibility = ViewStates.Visible;

            // Alpha is touched only when the visibility changes. Partial visibility uses 76 of
            // 255, about 30 percent opacity; full visibility restores the style's background
            // alpha.
            if (_currentVisibility != visibility)
            {
                if (visibility == LocationVisibility.PartiallyVisible)
                {
                    Background?.SetAlpha(76);
                }
                else if (visibility == LocationVisibility.Full || visibility == LocationVisibility.Undefined)
                {
                    Background?.SetAlpha(CalloutStyle.BackgroundColor.A);
                }

                _currentVisibility = visibility;
            }
        }

        /// <summary>
        /// Updates the callout alignment based on the points and size of the view that shows the callout.
        /// </summary>
        internal void UpdateAlignment(double viewWidth, double viewHeight, PointF anchor)
        {
            Size frameSize = new Size(MeasuredWidth, MeasuredHeight);
            // Alignment needs an anchor, a measured frame and a view size, and is skipped while
            // the callout is hidden.
            if (anchor == null || frameSize.Width == 0 || frameSize.Height == 0 || viewWidth == 0 || viewHeight == 0 || Visibility == ViewStates.Gone)
            {
                return;
            }

            // Start by honoring the original request.  If we can't satisfy we'll iterate through our options and just get what we can.
            CalloutLeaderPosition position = CalloutStyle.LeaderPosition;
            // If the leader position is None or only one directions (left, right, top, or bottom) don't do anything else.
            if (position != CalloutLeaderPosition.None &&
                position != CalloutLeaderPosition.Top &&
                position != CalloutLeaderPosition.Left &&
                position != CalloutLeaderPosition.Right &&
                position != CalloutLeaderPosition.Bottom)
            {
                // Flags indicating whether we can support various positions.  Left and right are dependent on our
                // size being small enough that we can fit the callout on the left or right of the pushpin.  Top
                // and Bottom just require that we are not past the border of the map view.  In all cases we need
                // to take into account the size of the pin we're using (anchorSize).

                // Supports right is true if there's room
                bool supportsRight = (viewWidth - anchor.X > frameSize.Width * .5) && position.HasFlag(CalloutLeaderPosition.Left);

                // Supports left is true if there's room
                bool supportsLeft = (anchor.X > frameSize.Width * .5) && position.HasFlag(CalloutLeaderPosition.Right);

                // Supports top is true if there's room
                bool supportsTop = (anchor.Y > frameSize.Height + CalloutStyle.LeaderHeight) && position.HasFlag(CalloutLeaderPosition.Bottom);

                // Support bottom is true if there's room
                bool supportsBottom = (anchor.Y < viewHeight - frameSize.Height - CalloutStyle.LeaderHeight) && position.HasFlag(CalloutLeaderPosition.Top);

                // Pick an orientation.  We honor top and bottom first when possible and set the leader position
                // accordingly.  Then we fallback to positioning left or right as needed.
                if (supportsTop)
                {
                    // Putting the frame above the anchor also requires horizontal room on every
                    // side whose flag is set.
                    if (supportsLeft || !position.HasFlag(CalloutLeaderPosition.Right))
                    {
                        if (supportsRight || !position.HasFlag(CalloutLeaderPosition.Left))
                        {
                            position = CalloutLeaderPosition.Bottom;

                            goto CALC_ORIENTATION;
                        }
                    }
                }

                if (supportsBottom)
                {
                    if (supportsLeft || !position.HasFlag(CalloutLeaderPosition.Right))
                    {
                        if (supportsRight || !position.HasFlag(CalloutLeaderPosition.Left))
                        {
                            position = CalloutLeaderPosition.Top;

                            goto CALC_ORIENTATION;
                        }
                    }
                }

                if (supportsLeft)
                {
                    position = CalloutLeaderPosition.Right;
                }
                else if (supportsRight)
                {
                    position = CalloutLeaderPosition.Left;
                }
                else
                {
                    // When nothing fits, the frame goes above the anchor with the leader at the
                    // bottom.
                    position = CalloutLeaderPosition.Bottom;
                }
            }

            CALC_ORIENTATION:
            // Ensure we actually need to update the alignment.
            if (position != _currentLeaderPosition)
            {
                // A new side sets _hasChanged, so Update measures the padding again and redraws
                // the border.
                _currentLeaderPosition = position;
                _hasChanged = true;
            }
        }

        #endregion //Helpers
    }
}
