// Stand-in for the Android host API (Mono.Android): a view that holds and lays out child views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views.Accessibility;

namespace Android.Views
{
    /// <summary>A view that holds child views, measures them and hands touches on to them.</summary>
    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();
        private View _focusedChild;
        private View _touchTarget;
        private bool _touchSelf;
        private bool _addStatesFromChildren;

        /// <summary>Creates the group.</summary>
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>Creates the group (no XML attributes are read).</summary>
        public ViewGroup(Context context, IAttributeSet attrs) : base(context)
        {
        }

        /// <summary>JNI activation constructor.</summary>
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Gets the number of children.</summary>
        public virtual int ChildCount => _children.Count;

        /// <summary>Gets the focused child, or null.</summary>
        public virtual View FocusedChild => _focusedChild;

        /// <summary>Gets the child at an index, or null.</summary>
        public virtual View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        /// <summary>Gets the index of a child, or -1.</summary>
        public virtual int IndexOfChild(View child) => _children.IndexOf(child);

        /// <summary>Adds a child at the end with its own (or default) layout parameters.</summary>
        public virtual void AddView(View child) => AddViewCore(child, -1, child?.LayoutParameters ?? GenerateDefaultParams());

        /// <summary>Adds a child at an index (-1: the end).</summary>
        public virtual void AddView(View child, int index) => AddViewCore(child, index, child?.LayoutParameters ?? GenerateDefaultParams());

        /// <summary>Adds a child with a size.</summary>
        public virtual void AddView(View child, int width, int height) => AddViewCore(child, -1, new LayoutParams(width, height));

        /// <summary>Adds a child with layout parameters.</summary>
        public virtual void AddView(View child, LayoutParams @params) => AddViewCore(child, -1, @params);

        /// <summary>Adds a child at an index (-1: the end) with layout parameters.</summary>
        public virtual void AddView(View child, int index, LayoutParams @params) => AddViewCore(child, index, @params);

        /// <summary>Removes a child.</summary>
        public virtual void RemoveView(View view) => RemoveRange(_children.IndexOf(view), 1, true);

        /// <summary>Removes the child at an index.</summary>
        public virtual void RemoveViewAt(int index) => RemoveRange(index, 1, true);

        /// <summary>Removes a range of children.</summary>
        public virtual void RemoveViews(int start, int count) => RemoveRange(start, count, true);

        /// <summary>Removes all children.</summary>
        public virtual void RemoveAllViews() => RemoveRange(0, _children.Count, true);

        /// <summary>Removes all children without requesting a layout.</summary>
        public virtual void RemoveAllViewsInLayout() => RemoveRange(0, _children.Count, false);

        /// <summary>Removes a child without requesting a layout.</summary>
        public virtual void RemoveViewInLayout(View view) => RemoveRange(_children.IndexOf(view), 1, false);

        /// <summary>Removes a range of children without requesting a layout.</summary>
        public virtual void RemoveViewsInLayout(int start, int count) => RemoveRange(start, count, false);

        /// <summary>Moves a child to the top of the z-order.</summary>
        public virtual void BringChildToFront(View child)
        {
            if (_children.Remove(child))
            {
                _children.Add(child);
                RequestLayout();
            }
        }

        /// <summary>Sets new layout parameters on a child.</summary>
        public virtual void UpdateViewLayout(View view, LayoutParams @params)
        {
            if (!_children.Contains(view))
            {
                throw new Java.Lang.IllegalArgumentException("Given view not a child of " + this);
            }
            view.LayoutParameters = @params;
        }

        /// <summary>Adds the visible children to the list.</summary>
        public virtual void AddChildrenForAccessibility(IList<View> outChildren) =>
            _children.FindAll(c => c.Visibility == ViewStates.Visible).ForEach(outChildren.Add);

        /// <summary>Gets whether the group takes its drawable state from its children.</summary>
        public virtual bool AddStatesFromChildren() => _addStatesFromChildren;

        /// <summary>Sets whether the group takes its drawable state from its children.</summary>
        public virtual void SetAddStatesFromChildren(bool addsStates) => _addStatesFromChildren = addsStates;

        /// <summary>Sets whether children are clipped (nothing is drawn here).</summary>
        public virtual void SetClipChildren(bool clipChildren)
        {
        }

        /// <summary>Records the child holding focus.</summary>
        public virtual void RequestChildFocus(View child, View focused) => _focusedChild = child;

        /// <summary>Clears the focused child.</summary>
        public virtual void ClearChildFocus(View child) => _focusedChild = _focusedChild == child ? null : _focusedChild;

        /// <summary>Asks to scroll a child's rectangle on screen; nothing scrolls, so false.</summary>
        public virtual bool RequestChildRectangleOnScreen(View child, Rect rectangle, bool immediate) => false;

        /// <summary>Clears disappearing children (there are none).</summary>
        public virtual void ClearDisappearingChildren()
        {
        }

        /// <summary>Called when a child's drawable state changes.</summary>
        public virtual void ChildDrawableStateChanged(View child)
        {
        }

        /// <summary>Gets whether a child is visible with a non-empty size.</summary>
        public virtual bool GetChildVisibleRect(View child, Rect r, Point offset) =>
            child != null && child.Visibility == ViewStates.Visible && child.Width > 0 && child.Height > 0;

        /// <summary>Whether children's pressed state is delayed.</summary>
        public virtual bool ShouldDelayChildPressedState() => true;

        /// <summary>Shows a context menu for a child; there are none, so false.</summary>
        public virtual bool ShowContextMenuForChild(View originalView) => false;

        /// <summary>Starts an action mode for a child; there are none, so null.</summary>
        public virtual ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback) => null;

        /// <summary>Called when a child becomes focusable.</summary>
        public virtual void FocusableViewAvailable(View v)
        {
        }

        /// <summary>Called when a child needs a transparent region.</summary>
        public virtual void RequestTransparentRegion(View child)
        {
        }

        /// <summary>Sends an accessibility event up; there is no accessibility service, so false.</summary>
        public virtual bool RequestSendAccessibilityEvent(View child, AccessibilityEvent e) => false;

        /// <summary>Called before a child's accessibility event is sent; true lets it go on.</summary>
        public virtual bool OnRequestSendAccessibilityEvent(View child, AccessibilityEvent e) => true;

        /// <summary>Called when a child's view attributes change.</summary>
        public virtual void RecomputeViewAttributes(View child)
        {
        }

        /// <summary>Called when a view transition starts.</summary>
        public virtual void StartViewTransition(View view)
        {
        }

        /// <summary>Called when a view transition ends.</summary>
        public virtual void EndViewTransition(View view)
        {
        }

        /// <summary>Finds the next focusable view; there is no focus search, so null.</summary>
        public virtual View FocusSearch(View focused, [GeneratedEnum] FocusSearchDirection direction) => null;

        /// <summary>Invalidates a child's region; nothing is drawn, so null.</summary>
        public virtual IViewParent InvalidateChildInParent(int[] location, Rect dirty) => null;

        /// <summary>Measures a child against the group's specs less its padding, by the child's layout size.</summary>
        protected void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            LayoutParams lp = child.LayoutParameters ?? GenerateDefaultParams();
            child.Measure(ChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
                ChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
        }

        /// <summary>
        /// Delivers a touch: a Down goes to the topmost visible child under the first pointer that consumes it
        /// (in the child's coordinates), else to the group itself; the rest of the gesture follows it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            MotionEventActions action = e.ActionMasked;
            if (action == MotionEventActions.Down)
            {
                _touchTarget = null;
                for (int i = _children.Count - 1; i >= 0 && _touchTarget == null; i--)
                {
                    View c = _children[i];
                    if (c.Visibility == ViewStates.Visible && e.GetX() >= c.Left && e.GetX() < c.Right && e.GetY() >= c.Top &&
                        e.GetY() < c.Bottom && c.DispatchTouchEvent(e.Offset(-c.Left, -c.Top)))
                    {
                        _touchTarget = c;
                    }
                }
                _touchSelf = _touchTarget == null && base.DispatchTouchEvent(e);
            }
            View target = _touchTarget;
            bool handled = action == MotionEventActions.Down ? target != null || _touchSelf
                : target != null ? target.DispatchTouchEvent(e.Offset(-target.Left, -target.Top)) : _touchSelf && base.DispatchTouchEvent(e);
            if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
            {
                _touchTarget = null;
                _touchSelf = false;
            }
            return handled;
        }

        internal virtual LayoutParams GenerateDefaultParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal override void ForEachChild(Action<View> action) => Array.ForEach(_children.ToArray(), action);

        // A child's spec: its own size if given, else the parent's space less padding, exact (match parent) or at most.
        internal static int ChildMeasureSpec(int spec, int padding, int childDimension)
        {
            MeasureSpecMode mode = MeasureSpec.GetMode(spec);
            if (childDimension >= 0 || mode == MeasureSpecMode.Unspecified)
            {
                return MeasureSpec.MakeMeasureSpec(Math.Max(0, childDimension), childDimension >= 0 ? MeasureSpecMode.Exactly : mode);
            }
            bool exact = childDimension == LayoutParams.MatchParent && mode == MeasureSpecMode.Exactly;
            return MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(spec) - padding, exact ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
        }

        private void AddViewCore(View child, int index, LayoutParams layoutParams)
        {
            if (child == null || layoutParams == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view or null layout parameters");
            }
            if (child.ParentGroup != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            }
            child.SetLayoutParamsQuietly(layoutParams);
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
            child.ParentGroup = this;
            if (Root != null)
            {
                child.DispatchAttachedToWindow(Root);
            }
            RequestLayout();
        }

        private void RemoveRange(int start, int count, bool requestLayout)
        {
            if (start < 0 || count <= 0 || start >= _children.Count)
            {
                return;
            }
            List<View> removed = _children.GetRange(start, Math.Min(count, _children.Count - start));
            _children.RemoveRange(start, removed.Count);
            foreach (View child in removed)
            {
                _touchTarget = _touchTarget == child ? null : _touchTarget;
                _focusedChild = _focusedChild == child ? null : _focusedChild;
                child.DispatchDetachedFromWindow();
                child.ParentGroup = null;
            }
            if (requestLayout)
            {
                RequestLayout();
            }
        }

        /// <summary>The size a child asks its parent for.</summary>
        public class LayoutParams : Java.Lang.Object
        {
            /// <summary>As big as the parent (less padding).</summary>
            public const int MatchParent = -1;

            /// <summary>As big as the content.</summary>
            public const int WrapContent = -2;

            /// <summary>Creates the parameters.</summary>
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>Gets or sets the width: pixels, <see cref="MatchParent"/> or <see cref="WrapContent"/>.</summary>
            public int Width { get; set; }

            /// <summary>Gets or sets the height: pixels, <see cref="MatchParent"/> or <see cref="WrapContent"/>.</summary>
            public int Height { get; set; }
        }
    }
}
