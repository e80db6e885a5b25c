using System;
using Android.Widget;
using Android.Text;
using System.Threading;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Graphics;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Android.Views;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>
    /// A layout of a CalloutDefinition
    /// </summary>
    internal class CalloutDefinitionView : RelativeLayout
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="calloutDefinition">CalloutDefinition providing the content (text, image etc.) to display.</param>
        public CalloutDefinitionView(Android.Content.Context context, CalloutDefinition calloutDefinition) : base(context)
        {
            // CalloutDefinition has to be set before Initialize runs, because Initialize reads the
            // icon, the texts, the button image and MaxWidth from it.
            CalloutDefinition = calloutDefinition;
            Initialize();
        }

        /// <summary>
        /// Gets the callout-definition providing the content (text, image etc.) to display.
        /// </summary>
        /// <remarks>The view is not updated when the istance properties are changed.</remarks>
        /// <value>The callout definition.</value>
        public CalloutDefinition CalloutDefinition { get; private set; }

        // The title and detail text views, whose max width is set in OnMeasure.
        private TextView _title;
        private TextView _detail;
        // Storing the right margin size. The Icon and Button are measured when their bitmap content
        // is loaded asynchronously and have not been loaded when OnMeasured is called the first time,
        // so when the async loading has complete, the actual width of the icon/button is used for layout.
        private int _iconPrefWidth;
        private int _buttonPrefWidth;
        // Caching the widthMeasureSpec and heightMeasureSpec parameters passed to OnMeasure, as they are
        // passed back to Measure below.
        private int _lastWidthMeasureSpec;
        private int _lastHeightMeasureSpec;

        /// <summary>
        /// Builds icon, title/detail column and button as one row, linked by view ids. Images load
        /// asynchronously, and each load may re-measure the row once its real width is known.
        /// </summary>
        private void Initialize()
        {
            // 40 density-independent units converted to pixels, for example 80 px at density 2.0.
            // This is both the square box and the maximum size for the icon and the button.
            int maxImageSize = ToScaledIntValue(40);

            // Flags
            var hasIcon = CalloutDefinition.Icon != null;
            // Either text on its own counts. The flag only decides whether the icon and the button
            // get padding on the side facing the text.
            var hasTitleAndDesc = !String.IsNullOrWhiteSpace(CalloutDefinition.Text) || !String.IsNullOrWhiteSpace(CalloutDefinition.DetailText);
            var hasButton = CalloutDefinition.ButtonImage != null;

            // Root horizontal linear layout (-2 WRAP_CONTENT, -1 MATCH_PARENT, 0 UNSPECIFIED)
            int maxCalloutWidth = LayoutParams.WrapContent;
            // A NaN, zero or negative MaxWidth keeps the row at wrap content. Otherwise the value
            // is truncated to pixels, so 250.7 becomes 250.
            if (!double.IsNaN(CalloutDefinition.MaxWidth) && CalloutDefinition.MaxWidth > 0)
            {
                maxCalloutWidth = (int)CalloutDefinition.MaxWidth;
            }
            LayoutParameters = new RelativeLayout.LayoutParams(maxCalloutWidth, LayoutParams.WrapContent);

            // Icon image view
            var iconImageView = new ImageView(Context)
            {
                Id = 1,
                Visibility = ViewStates.Gone
            };
            var iconLayout = new RelativeLayout.LayoutParams(maxImageSize, maxImageSize);
            iconLayout.AddRule(LayoutRules.AlignParentLeft);
            iconLayout.AddRule(LayoutRules.CenterVertical);
            iconImageView.LayoutParameters = iconLayout;

            // Apply Icon if there is one
            if (hasIcon)
            {
                iconImageView.Visibility = ViewStates.Visible;
                iconImageView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                if (hasTitleAndDesc || hasButton)
                {
                    // Padding is added only when something sits to the right of the icon, so an
                    // icon shown alone has no trailing gap.
                    iconImageView.SetPadding(0, 0, ToScaledIntValue(6), 0); //right-padding
                }

                // Set the pref width of the Icon, which is the width of the Icon, potentially subjected to down scaling 
                this._iconPrefWidth = Math.Min(maxImageSize, CalloutDefinition.Icon.Width) + iconImageView.PaddingLeft + iconImageView.PaddingRight;

                // The continuation runs on the context captured here, so this must be called on
                // the UI thread. It runs only when the load succeeds; a faulted or cancelled load
                // leaves the view empty and keeps the guessed width.
                CalloutDefinition.Icon.ToImageSourceAsync().ContinueWith(t =>
                {
                    iconImageView.SetImageBitmap(t.Result);
                    // Only images larger than the box are capped and scaled with CenterInside.
                    // Smaller images keep their natural size within the box.
                    if (CalloutDefinition.Icon.Width > maxImageSize || CalloutDefinition.Icon.Height > maxImageSize)
                    {
                        iconImageView.SetMaxWidth(maxImageSize);
                        iconImageView.SetMaxHeight(maxImageSize);
                        iconImageView.SetScaleType(ImageView.ScaleType.CenterInside);
                    }

                    // When the icon image has been loaded, the width is available and if it differs from the guessed prefWidth,
                    // the callout is layed out again using the correct width.
                    var newIconPrefWidth = Math.Min(maxImageSize, CalloutDefinition.Icon.Width) + iconImageView.PaddingLeft + iconImageView.PaddingRight;
                    // The row is re-measured only when the loaded width differs from the guess,
                    // using the specs cached by the last OnMeasure.
                    if (newIconPrefWidth != this._iconPrefWidth)
                    {
                        this._iconPrefWidth = newIconPrefWidth;
                        this.Measure(this._lastWidthMeasureSpec, this._lastHeightMeasureSpec);
                    }
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            // The icon view is added even when there is no icon (it is Gone), so the RightOf rule
            // that points at id 1 always has an anchor.
            AddView(iconImageView);

            // Title/Detail Vertical Linear Layout
            var titleDescriptionLayout = new LinearLayout(Context)
            {
                Id = 2,
                Orientation = Orientation.Vertical
            };
            var titleDescriptionLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Id 1 is the icon view, which is always added above.
            titleDescriptionLayoutParams.AddRule(LayoutRules.RightOf, 1);
            titleDescriptionLayoutParams.AddRule(LayoutRules.CenterVertical);
            titleDescriptionLayout.LayoutParameters = titleDescriptionLayoutParams;

            // Add title if there is one
            if (!String.IsNullOrWhiteSpace(CalloutDefinition.Text))
            {
                // The title is kept to one ellipsized line. Its maximum width is set later in
                // OnMeasure.
                _title = new TextView(Context)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                    Text = CalloutDefinition.Text,
                    Ellipsize = TextUtils.TruncateAt.End
                };

                _title.SetTextColor(Color.Black);
                _title.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                _title.Ellipsize = TextUtils.TruncateAt.End;
                _title.SetHorizontallyScrolling(false);
                _title.SetSingleLine();
                
                titleDescriptionLayout.AddView(_title);
            }

            // Add detail if there is one
            if (!String.IsNullOrWhiteSpace(CalloutDefinition.DetailText))
            {
                // The detail wraps up to five lines and is ellipsized after that.
                _detail = new TextView(Context)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                    Text = CalloutDefinition.DetailText,
                };

                _detail.SetTextColor(Color.Black);
                _detail.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                _detail.Ellipsize = TextUtils.TruncateAt.End;
                _detail.SetHorizontallyScrolling(false);
                _detail.SetMaxLines(5);

                titleDescriptionLayout.AddView(_detail);
            }

            AddView(titleDescriptionLayout);

            // Button
            if (hasButton)
            {

                // Create the Button ImageView
                var buttonImageView = new ImageView(Context);

                // Set a layout for the button, so its height and min/max width are constrained
                RelativeLayout.LayoutParams buttonLayout = new RelativeLayout.LayoutParams(maxImageSize, maxImageSize);
                // Id 2 is the title/detail column. It is always added, even when both texts are
                // blank.
                buttonLayout.AddRule(LayoutRules.RightOf, 2);
                buttonLayout.AddRule(LayoutRules.CenterVertical);
                buttonImageView.LayoutParameters = buttonLayout;

                if (hasTitleAndDesc)
                {
                    // Left padding is added only when there is text, the counterpart of the icon's
                    // right padding.
                    buttonImageView.SetPadding(ToScaledIntValue(6), 0, 0, 0); // left-padding
                }

                // Set the pref width of the button, which is the width of the button, potentially subjected to down scaling 
                this._buttonPrefWidth = Math.Min(maxImageSize, CalloutDefinition.ButtonImage.Width) + buttonImageView.PaddingLeft + buttonImageView.PaddingRight;

                CalloutDefinition.ButtonImage.ToImageSourceAsync().ContinueWith(t =>
                {
                    buttonImageView.SetBackgroundColor(Color.Transparent);
                    buttonImageView.SetImageBitmap(t.Result);
                    if (CalloutDefinition.ButtonImage.Width > maxImageSize || CalloutDefinition.ButtonImage.Height > maxImageSize)
                    {
                        buttonImageView.SetMaxWidth(maxImageSize);
                        buttonImageView.SetMaxHeight(maxImageSize);
                        buttonImageView.SetScaleType(ImageView.ScaleType.CenterInside);
                    }
                    // Set the button click listener
                    Action<object> clickedAction = CalloutDefinition.OnButtonClick;

                    if(null != clickedAction)
                        buttonImageView.Click += (s, e) =>
                            clickedAction(CalloutDefinition.Tag);

                    // When the button image has been loaded, the width is available and if it differs from the guessed prefWidth,
                    // the callout is layed out again using the correct width.
                    var buttonPrefWidth = Math.Min(maxImageSize, CalloutDefinition.ButtonImage.Width) + buttonImageView.PaddingLeft + buttonImageView.PaddingRight;
                    if (buttonPrefWidth != this._buttonPrefWidth)
                    {
                        this._buttonPrefWidth = buttonPrefWidth;
                        this.Measure(this._lastWidthMeasureSpec, this._lastHeightMeasureSpec);
                    }
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
                AddView(buttonImageView);
            }
        }

        /// <summary>
        /// Converts density-independent units to whole pixels by rounding, for example 6 at density
        /// 2.625 gives 15.75, which rounds to 16.
        /// </summary>
        private int ToScaledIntValue(double value)
        {
            return (int)Math.Round(value * Esri.ArcGISRuntime.UI.Controls.GeoView.GetScaleFactor());
        }

        // Override OnMeasure, which is the first callback that is called when the view is about to be shown
        // so the MaxWidth of the title an detail views can be set to prevent to long text lines from breaking into two lines.
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            //Lets assume the best case scenario where all margins are zero and the view only needs to fit the content. This is
            //used to set the MaxWidth of the Title and the Detail, so they lines of text is broken into multiple lines on words.
            var maxContentWidth = ((MeasureSpec.GetSize(widthMeasureSpec) - this._iconPrefWidth - this._buttonPrefWidth) - this.PaddingLeft - this.PaddingRight);

            // _title and _detail stay null when their text is blank. Example: a 300 px spec minus
            // an 88 px icon and an 80 px button leaves 132 px per text line, before padding.
            if (null != this._title)
                this._title.SetMaxWidth(maxContentWidth);
            if(null != this._detail)
                this._detail.SetMaxWidth(maxContentWidth);

            // Perform the standard layout pass.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Cache the measureSpec parameters, as they are passed back to Measure when the icon/button has been loaded
            // and the actual width is known, to get a more correct layout in the subsequent pass.
            this._lastWidthMeasureSpec = widthMeasureSpec;
            // These start at 0 and are only set after the first pass, so an image that loads
            // before any measure re-measures with zero specs.
            this._lastHeightMeasureSpec = heightMeasureSpec;
        }
    }
}
