// Stand-in for the Android host API (Mono.Android): a layout that stacks its children, placed by gravity.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>Stacks its children over each other, each placed inside the padding by its gravity (default top-left).</summary>
    public class FrameLayout : ViewGroup
    {
        /// <summary>Creates the layout.</summary>
        public FrameLayout(Context context) : base(context)
        {
        }

        /// <summary>Measures the children; the size wraps the largest (plus padding), resolved against the specs.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int maxWidth = 0;
            int maxHeight = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                maxWidth = System.Math.Max(maxWidth, child.MeasuredWidth);
                maxHeight = System.Math.Max(maxHeight, child.MeasuredHeight);
            }
            SetMeasuredDimension(ResolveSize(maxWidth + PaddingLeft + PaddingRight, widthMeasureSpec),
                ResolveSize(maxHeight + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        /// <summary>Places each child at its measured size by its gravity.</summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                int gravity = (int)((child.LayoutParameters as LayoutParams)?.Gravity ?? 0);
                int x = Place(gravity & 0x7, PaddingLeft, right - left - PaddingRight, child.MeasuredWidth);
                int y = Place((gravity >> 4) & 0x7, PaddingTop, bottom - top - PaddingBottom, child.MeasuredHeight);
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
            }
        }

        /// <summary>Layout parameters of a frame layout child.</summary>
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            /// <summary>Creates the parameters.</summary>
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>Gets or sets where the child is placed.</summary>
            public GravityFlags Gravity { get; set; }
        }
    }
}
