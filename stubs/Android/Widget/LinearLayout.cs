// Stand-in for the Android host API (Mono.Android): a layout that stacks its children in a row or a column.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Stacks its children left to right or top to bottom. Children without weight are measured first, weighted ones
    /// get the space left, and with an exact size the rest is shared by weight. Gravity places the stack and, across
    /// it, each child (the child's own gravity first).
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        private Orientation _orientation;
        private GravityFlags _gravity;
        private int _contentLength;

        /// <summary>Creates the layout (horizontal).</summary>
        public LinearLayout(Context context) : base(context)
        {
        }

        /// <summary>Gets or sets the stacking direction.</summary>
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                RequestLayout();
            }
        }

        /// <summary>Sets how the stack and the children are placed.</summary>
        public void SetGravity(GravityFlags gravity)
        {
            _gravity = gravity;
            RequestLayout();
        }

        /// <summary>Measures the children along the orientation and wraps them.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            bool vertical = _orientation == Orientation.Vertical;
            int mainSpec = vertical ? heightMeasureSpec : widthMeasureSpec;
            int crossSpec = vertical ? widthMeasureSpec : heightMeasureSpec;
            int mainPadding = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            int crossPadding = vertical ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            int used = 0, cross = 0;
            float weightSum = 0;
            for (int pass = 0; pass < 3; pass++)
            {
                int extra = MeasureSpec.GetSize(mainSpec) - mainPadding - used;
                if (pass == 2 && (weightSum <= 0 || extra <= 0 || MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Exactly))
                {
                    break;
                }
                for (int i = 0; i < ChildCount; i++)
                {
                    View child = GetChildAt(i);
                    float weight = (child.LayoutParameters as LayoutParams)?.Weight ?? 0;
                    if (child.Visibility == ViewStates.Gone || (pass == 0 && weight > 0) || (pass > 0 && weight <= 0))
                    {
                        continue;
                    }
                    ViewGroup.LayoutParams lp = child.LayoutParameters ?? GenerateDefaultParams();
                    int length = vertical ? child.MeasuredHeight : child.MeasuredWidth;
                    int share = pass == 2 ? (int)(extra * weight / weightSum) : 0;
                    int childMain = pass == 2 ? MeasureSpec.MakeMeasureSpec(length + share, MeasureSpecMode.Exactly)
                        : ChildMeasureSpec(mainSpec, mainPadding + used, vertical ? lp.Height : lp.Width);
                    int childCross = ChildMeasureSpec(crossSpec, crossPadding, vertical ? lp.Width : lp.Height);
                    child.Measure(vertical ? childCross : childMain, vertical ? childMain : childCross);
                    used += pass == 2 ? share : vertical ? child.MeasuredHeight : child.MeasuredWidth;
                    cross = Math.Max(cross, vertical ? child.MeasuredWidth : child.MeasuredHeight);
                    weightSum += pass == 1 ? weight : 0;
                }
            }
            _contentLength = used;
            int mainSize = ResolveSize(used + mainPadding, mainSpec);
            int crossSize = ResolveSize(cross + crossPadding, crossSpec);
            SetMeasuredDimension(vertical ? crossSize : mainSize, vertical ? mainSize : crossSize);
        }

        /// <summary>Places the children one after the other.</summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            bool vertical = _orientation == Orientation.Vertical;
            int width = right - left, height = bottom - top, gravity = (int)_gravity;
            int pos = vertical ? Place((gravity >> 4) & 7, PaddingTop, height - PaddingBottom, _contentLength)
                : Place(gravity & 7, PaddingLeft, width - PaddingRight, _contentLength);
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                int childGravity = (int)((child.LayoutParameters as LayoutParams)?.Gravity ?? 0) >> (vertical ? 0 : 4) & 7;
                int bits = childGravity != 0 ? childGravity : gravity >> (vertical ? 0 : 4) & 7;
                int w = child.MeasuredWidth, h = child.MeasuredHeight;
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                int across = vertical ? Place(bits, PaddingLeft, width - PaddingRight, w) : Place(bits, PaddingTop, height - PaddingBottom, h);
                child.Layout(vertical ? across : pos, vertical ? pos : across, (vertical ? across : pos) + w, (vertical ? pos : across) + h);
                pos += vertical ? h : w;
            }
        }

        internal override ViewGroup.LayoutParams GenerateDefaultParams() =>
            new LayoutParams(_orientation == Orientation.Vertical ? LayoutParams.MatchParent : LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>Layout parameters of a linear layout child.</summary>
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            /// <summary>Creates the parameters.</summary>
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>Gets or sets the child's placement across the stack.</summary>
            public GravityFlags Gravity { get; set; }

            /// <summary>Gets or sets the child's share of the free space.</summary>
            public float Weight { get; set; }
        }
    }
}
