// Stand-in for the Android host API (Mono.Android): a view with measure/layout, touch, click and window attachment.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A rectangle on the screen that measures and lays itself out and takes touches and clicks.
    /// Host-side members (not Android API): <see cref="AttachToWindow"/>, <see cref="DetachFromWindow"/>.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private ViewGroup.LayoutParams _layoutParams;
        private ViewStates _visibility;
        private EventHandler _click;

        internal ViewGroup ParentGroup;
        internal ViewRoot Root;
        internal Color BackgroundColor;

        /// <summary>Creates the view.</summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>JNI activation constructor.</summary>
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Raised by <see cref="PerformClick"/>; a view with a handler is clickable.</summary>
        public event EventHandler Click
        {
            add { _click += value; }
            remove { _click -= value; }
        }

        /// <summary>Raised by <see cref="DispatchTouchEvent"/>; leaving Handled true consumes the event.</summary>
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>Raised when the view is attached to a window.</summary>
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        /// <summary>Raised when the view is detached from its window.</summary>
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        /// <summary>Gets the context.</summary>
        public Context Context { get; }

        /// <summary>Gets or sets the id (used by relative layout rules).</summary>
        public int Id { get; set; }

        /// <summary>Gets whether a designer shows the view (host-side Application.DesignMode).</summary>
        public bool IsInEditMode => Application.DesignMode;

        /// <summary>Gets or sets the parameters the parent lays the view out with.</summary>
        public ViewGroup.LayoutParams LayoutParameters
        {
            get { return _layoutParams; }
            set
            {
                _layoutParams = value;
                RequestLayout();
            }
        }

        /// <summary>Gets or sets the visibility; a Gone view takes no space and no touches.</summary>
        public ViewStates Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    RequestLayout();
                }
            }
        }

        /// <summary>Gets or sets the background.</summary>
        public Drawable Background { get; set; }

        /// <summary>Gets the padding.</summary>
        public int PaddingLeft { get; private set; }

        /// <summary>Gets the padding.</summary>
        public int PaddingTop { get; private set; }

        /// <summary>Gets the padding.</summary>
        public int PaddingRight { get; private set; }

        /// <summary>Gets the padding.</summary>
        public int PaddingBottom { get; private set; }

        /// <summary>Gets the left edge in the parent.</summary>
        public int Left { get; private set; }

        /// <summary>Gets the top edge in the parent.</summary>
        public int Top { get; private set; }

        /// <summary>Gets the right edge in the parent.</summary>
        public int Right { get; private set; }

        /// <summary>Gets the bottom edge in the parent.</summary>
        public int Bottom { get; private set; }

        /// <summary>Gets the laid-out width.</summary>
        public int Width => Right - Left;

        /// <summary>Gets the laid-out height.</summary>
        public int Height => Bottom - Top;

        /// <summary>Gets the width of the last measure.</summary>
        public int MeasuredWidth { get; private set; }

        /// <summary>Gets the height of the last measure.</summary>
        public int MeasuredHeight { get; private set; }

        /// <summary>Sets the background colour.</summary>
        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        /// <summary>Sets the padding; a change requests a layout.</summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            if (left != PaddingLeft || top != PaddingTop || right != PaddingRight || bottom != PaddingBottom)
            {
                (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);
                RequestLayout();
            }
        }

        /// <summary>Measures the view (calls <see cref="OnMeasure"/>).</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>Measures the view: by default the spec sizes (0 if unspecified).</summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(DefaultSize(widthMeasureSpec), DefaultSize(heightMeasureSpec));

        /// <summary>Stores the measured size.</summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) =>
            (MeasuredWidth, MeasuredHeight) = (measuredWidth, measuredHeight);

        /// <summary>Resolves a size against a spec: exact gives the spec size, at-most the smaller, unspecified the size.</summary>
        public static int ResolveSize(int size, int measureSpec)
        {
            int specSize = MeasureSpec.GetSize(measureSpec);
            MeasureSpecMode mode = MeasureSpec.GetMode(measureSpec);
            return mode == MeasureSpecMode.Exactly ? specSize : mode == MeasureSpecMode.AtMost ? Math.Min(size, specSize) : size;
        }

        /// <summary>Places the view (edges in the parent) and calls <see cref="OnLayout"/>.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width;
            int oldHeight = Height;
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            (Left, Top, Right, Bottom) = (l, t, r, b);
            if (Width != oldWidth || Height != oldHeight)
            {
                OnSizeChangedInternal();
            }
            OnLayout(changed, l, t, r, b);
        }

        /// <summary>Lays out the children (none for a plain view).</summary>
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>Moves the view horizontally.</summary>
        public void OffsetLeftAndRight(int offset) => (Left, Right) = (Left + offset, Right + offset);

        /// <summary>Moves the view vertically.</summary>
        public void OffsetTopAndBottom(int offset) => (Top, Bottom) = (Top + offset, Bottom + offset);

        /// <summary>Asks for a layout pass; an attached tree is laid out again on its window's looper.</summary>
        public void RequestLayout()
        {
            if (ParentGroup != null)
            {
                ParentGroup.RequestLayout();
            }
            else
            {
                Root?.ScheduleTraversal();
            }
        }

        /// <summary>
        /// Delivers a touch (coordinates relative to the view): raises <see cref="Touch"/>, then, if no handler consumed
        /// it, calls <see cref="OnTouchEvent"/>. A host dispatches to the root view on the UI thread.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return (Touch != null && args.Handled) || OnTouchEvent(e);
        }

        /// <summary>Handles a touch: a clickable view consumes it and clicks on an Up inside its bounds.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (_click != null && e.ActionMasked == MotionEventActions.Up && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height)
            {
                PerformClick();
            }
            return _click != null;
        }

        /// <summary>Raises <see cref="Click"/>; true if there was a handler.</summary>
        public virtual bool PerformClick()
        {
            EventHandler click = _click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        /// <summary>Called when the view is attached to a window.</summary>
        protected virtual void OnAttachedToWindow()
        {
        }

        /// <summary>Called when the view is detached from its window.</summary>
        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>
        /// Host-side (not Android API): makes this root view the content of a window of the given size in pixels, as
        /// an activity does: attaches the tree (parents first), measures it exactly at that size, lays it out at (0, 0)
        /// and draws it (texture views make their surface). Later RequestLayout calls lay the tree out again, posted to
        /// the looper of the attaching thread (the main looper if it has none). Calling again resizes the window.
        /// Call it on the UI thread.
        /// </summary>
        public void AttachToWindow(int width, int height)
        {
            if (ParentGroup != null)
            {
                throw new InvalidOperationException("Only a view without a parent can be attached to a window.");
            }
            if (Root == null)
            {
                DispatchAttachedToWindow(new ViewRoot(this, new Handler(Looper.MyLooper() ?? Looper.MainLooper)));
            }
            Root.Width = width;
            Root.Height = height;
            Root.PerformTraversal();
        }

        /// <summary>
        /// Host-side (not Android API): detaches this root view from its window, as when an activity is destroyed
        /// (children first). Call it on the UI thread.
        /// </summary>
        public void DetachFromWindow()
        {
            if (ParentGroup != null)
            {
                throw new InvalidOperationException("Only a root view can be detached from its window.");
            }
            DispatchDetachedFromWindow();
        }

        internal void DispatchAttachedToWindow(ViewRoot root)
        {
            if (Root == null)
            {
                Root = root;
                OnAttachedToWindow();
                ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs());
                ForEachChild(child => child.DispatchAttachedToWindow(root));
            }
        }

        internal void DispatchDetachedFromWindow()
        {
            if (Root != null)
            {
                ForEachChild(child => child.DispatchDetachedFromWindow());
                OnDetachedFromWindow();
                ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs());
                Root = null;
            }
        }

        // The window's draw pass after each layout pass; a view group draws its visible children.
        internal virtual void OnDraw() => ForEachChild(child =>
        {
            if (child.Visibility == ViewStates.Visible)
            {
                child.OnDraw();
            }
        });

        internal virtual void ForEachChild(Action<View> action)
        {
        }

        internal virtual void OnSizeChangedInternal()
        {
        }

        internal void SetLayoutParamsQuietly(ViewGroup.LayoutParams layoutParams) => _layoutParams = layoutParams;

        private static int DefaultSize(int spec) => MeasureSpec.GetMode(spec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(spec);

        // Places a length along one gravity axis (bits: 1 centre, 2 start, 4 end) between start and end.
        internal static int Place(int axisBits, int start, int end, int size) =>
            (axisBits & 0x6) == 0x4 ? end - size : axisBits == 0x1 ? start + (end - start - size) / 2 : start;

        /// <summary>Measure specs: a size in the low 30 bits, a <see cref="MeasureSpecMode"/> in the top two.</summary>
        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            /// <summary>Makes a spec (a negative size counts as 0).</summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (Math.Max(0, size) & ~ModeMask) | ((int)mode & ModeMask);

            /// <summary>Gets the size of a spec.</summary>
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            /// <summary>Gets the mode of a spec.</summary>
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }

        /// <summary>Arguments of <see cref="Touch"/>.</summary>
        public class TouchEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            /// <summary>Gets or sets whether the handler consumed the event (default true).</summary>
            public bool Handled { get; set; }

            /// <summary>Gets the event.</summary>
            public MotionEvent Event { get; }
        }

        /// <summary>Arguments of <see cref="ViewAttachedToWindow"/>.</summary>
        public class ViewAttachedToWindowEventArgs : EventArgs
        {
        }

        /// <summary>Arguments of <see cref="ViewDetachedFromWindow"/>.</summary>
        public class ViewDetachedFromWindowEventArgs : EventArgs
        {
        }
    }
}
