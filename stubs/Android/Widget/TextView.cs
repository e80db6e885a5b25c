// Stand-in for the Android host API (Mono.Android): a text label measured with a fixed width per character.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A text label. Text is measured with an advance of half the text size per character and a line height of 1.2
    /// times the text size; words wrap at the available width unless the view is single-line or scrolls horizontally.
    /// </summary>
    public class TextView : View
    {
        private string _text = string.Empty;
        private float _textSize = 14 * DisplayMetrics.HostDensity;
        private bool _singleLine, _horizontallyScrolling;
        private int _maxLines = int.MaxValue, _maxWidth = int.MaxValue;

        /// <summary>Creates the label (text size 14 sp).</summary>
        public TextView(Context context) : base(context)
        {
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                RequestLayout();
            }
        }

        /// <summary>Gets or sets where text that does not fit is ellipsized.</summary>
        public TextUtils.TruncateAt Ellipsize { get; set; }

        /// <summary>Gets the number of lines shown by the last measure.</summary>
        public int LineCount { get; private set; }

        /// <summary>Sets whether text scrolls horizontally instead of wrapping.</summary>
        public void SetHorizontallyScrolling(bool whether) => Change(() => _horizontallyScrolling = whether);

        /// <summary>Limits the number of lines shown.</summary>
        public void SetMaxLines(int maxLines) => Change(() => _maxLines = Math.Max(1, maxLines));

        /// <summary>Limits the view's width in pixels (padding included).</summary>
        public void SetMaxWidth(int maxPixels) => Change(() => _maxWidth = Math.Max(0, maxPixels));

        /// <summary>Shows the text on one line.</summary>
        public void SetSingleLine() => SetSingleLine(true);

        /// <summary>Shows the text on one line (true), or wrapped on any number of lines (false).</summary>
        public void SetSingleLine(bool singleLine) =>
            Change(() => (_singleLine, _horizontallyScrolling, _maxLines) = (singleLine, singleLine, singleLine ? 1 : int.MaxValue));

        /// <summary>Sets the text colour (not kept by the stand-in).</summary>
        public void SetTextColor(Color color)
        {
        }

        /// <summary>Sets whether the text can be selected (not kept by the stand-in).</summary>
        public void SetTextIsSelectable(bool selectable)
        {
        }

        /// <summary>Sets the text size in DIP or SP (pixels = size * density).</summary>
        public void SetTextSize(ComplexUnitType unit, float size) => Change(() => _textSize = size * DisplayMetrics.HostDensity);

        /// <summary>Wraps the text at the available width and resolves its size against the specs.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            float charWidth = _textSize * 0.5f;
            int padding = PaddingLeft + PaddingRight;
            int limit = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? _maxWidth
                : Math.Min(_maxWidth, MeasureSpec.GetSize(widthMeasureSpec));
            bool wrap = !_singleLine && !_horizontallyScrolling && limit != int.MaxValue;
            int maxChars = wrap ? Math.Max(1, (int)(Math.Max(0, limit - padding) / charWidth)) : int.MaxValue;
            var lines = new List<int>();
            foreach (string paragraph in _text.Split('\n'))
            {
                int current = -1;
                foreach (string word in paragraph.Split(' '))
                {
                    int length = word.Length;
                    if (current >= 0 && current + 1 + length <= maxChars)
                    {
                        current += 1 + length;
                        continue;
                    }
                    if (current >= 0)
                    {
                        lines.Add(current);
                    }
                    for (; length > maxChars; length -= maxChars)
                    {
                        lines.Add(maxChars);
                    }
                    current = length;
                }
                lines.Add(current);
            }
            LineCount = Math.Min(lines.Count, _maxLines);
            int widest = 0;
            lines.GetRange(0, LineCount).ForEach(l => widest = Math.Max(widest, l));
            int width = Math.Min((int)Math.Ceiling(widest * charWidth) + padding, limit);
            int height = LineCount * (int)Math.Ceiling(_textSize * 1.2f) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
        }

        private void Change(Action change)
        {
            change();
            RequestLayout();
        }
    }
}
