// Stand-in for the Android host API (Mono.Android): an image view measured from its bitmap's size.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    /// <summary>Shows a bitmap; measures to its size, scaled down (keeping the aspect) to the max width and height.</summary>
    public class ImageView : View
    {
        private Bitmap _bitmap;
        private int _maxWidth = int.MaxValue, _maxHeight = int.MaxValue;

        /// <summary>Creates the view.</summary>
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>Sets whether the view keeps the bitmap's aspect ratio (not kept by the stand-in).</summary>
        public void SetAdjustViewBounds(bool adjustViewBounds)
        {
        }

        /// <summary>Sets the bitmap shown.</summary>
        public void SetImageBitmap(Bitmap bm)
        {
            _bitmap = bm;
            RequestLayout();
        }

        /// <summary>Limits the image height (pixels).</summary>
        public void SetMaxHeight(int maxHeight)
        {
            _maxHeight = Math.Max(0, maxHeight);
            RequestLayout();
        }

        /// <summary>Limits the image width (pixels).</summary>
        public void SetMaxWidth(int maxWidth)
        {
            _maxWidth = Math.Max(0, maxWidth);
            RequestLayout();
        }

        /// <summary>Sets how the bitmap is fitted into the view (not kept by the stand-in).</summary>
        public void SetScaleType(ScaleType scaleType)
        {
        }

        /// <summary>Measures the (scaled) bitmap size plus padding, resolved against the specs.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            double scale = _bitmap == null ? 0 : Math.Min(1.0, Math.Min((double)_maxWidth / _bitmap.Width, (double)_maxHeight / _bitmap.Height));
            int width = (int)Math.Round((_bitmap?.Width ?? 0) * scale) + PaddingLeft + PaddingRight;
            int height = (int)Math.Round((_bitmap?.Height ?? 0) * scale) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
        }

        /// <summary>How a bitmap is fitted into an image view.</summary>
        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string _name;

            private ScaleType(string name) => _name = name;

            /// <summary>Scale to fill the view, cropping.</summary>
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");

            /// <summary>Scale down to fit inside the view.</summary>
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");

            /// <summary>Returns the name.</summary>
            public override string ToString() => _name;
        }
    }
}
