// Stand-in for the Android host API (Mono.Android): a layout that places children relative to the parent and each other.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Places children by their rules: at the left padding (AlignParentLeft, the default) or RightOf an earlier child
    /// (a Gone one counts with zero width); CenterVertical, else at the top padding.
    /// </summary>
    public class RelativeLayout : ViewGroup
    {
        private readonly Dictionary<View, (int Left, int Top)> _positions = new Dictionary<View, (int, int)>();

        /// <summary>Creates the layout.</summary>
        public RelativeLayout(Context context) : base(context)
        {
        }

        /// <summary>Measures the children left to right by their rules and wraps them.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            _positions.Clear();
            int right = PaddingLeft, contentHeight = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                var lp = child.LayoutParameters as LayoutParams;
                int left = PaddingLeft;
                for (int j = 0; j < i && lp != null && lp.GetRule(LayoutRules.AlignParentLeft) == 0; j++)
                {
                    View anchor = GetChildAt(j);
                    if (anchor.Id != 0 && anchor.Id == lp.GetRule(LayoutRules.RightOf))
                    {
                        left = _positions[anchor].Left + (anchor.Visibility == ViewStates.Gone ? 0 : anchor.MeasuredWidth);
                    }
                }
                _positions[child] = (left, 0);
                if (child.Visibility != ViewStates.Gone)
                {
                    ViewGroup.LayoutParams size = child.LayoutParameters ?? GenerateDefaultParams();
                    child.Measure(Spec(size.Width, widthMeasureSpec, PaddingRight + left), Spec(size.Height, heightMeasureSpec, PaddingTop + PaddingBottom));
                    right = Math.Max(right, left + child.MeasuredWidth);
                    contentHeight = Math.Max(contentHeight, child.MeasuredHeight);
                }
            }
            int height = ResolveSize(contentHeight + PaddingTop + PaddingBottom, heightMeasureSpec);
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                bool center = ((child.LayoutParameters as LayoutParams)?.GetRule(LayoutRules.CenterVertical) ?? 0) != 0;
                int top = center ? PaddingTop + (height - PaddingTop - PaddingBottom - child.MeasuredHeight) / 2 : PaddingTop;
                _positions[child] = (_positions[child].Left, top);
            }
            SetMeasuredDimension(ResolveSize(right + PaddingRight, widthMeasureSpec), height);
        }

        /// <summary>Places the children where the measure pass put them.</summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var (child, p) in _positions)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    child.Layout(p.Left, p.Top, p.Left + child.MeasuredWidth, p.Top + child.MeasuredHeight);
                }
            }
        }

        // A child's spec: exact for a pixel size, else the parent's space less the used part (exact for match parent).
        private static int Spec(int dimension, int parentSpec, int used)
        {
            MeasureSpecMode mode = MeasureSpec.GetMode(parentSpec);
            if (dimension >= 0 || mode == MeasureSpecMode.Unspecified)
            {
                return MeasureSpec.MakeMeasureSpec(dimension, dimension >= 0 ? MeasureSpecMode.Exactly : MeasureSpecMode.Unspecified);
            }
            return MeasureSpec.MakeMeasureSpec(MeasureSpec.GetSize(parentSpec) - used,
                dimension == ViewGroup.LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
        }

        /// <summary>Layout parameters of a relative layout child: a size and rules.</summary>
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            /// <summary>Creates the parameters.</summary>
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>Adds a rule relating to the parent.</summary>
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;

            /// <summary>Adds a rule relating to the child with id <paramref name="subject"/>.</summary>
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;

            internal int GetRule(LayoutRules verb) => _rules.TryGetValue(verb, out int subject) ? subject : 0;
        }
    }
}
