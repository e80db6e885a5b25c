using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The content of a callout: a title, a detail line, an icon and a button.
    /// </summary>
    /// <remarks>The view built from a definition does not follow later changes to the definition.</remarks>
    public class CalloutDefinition
    {
        /// <summary>
        /// Initializes a new definition with a title and a detail line.
        /// </summary>
        /// <param name="text">The title.</param>
        /// <param name="detailText">The detail text shown under the title, or null for none.</param>
        public CalloutDefinition(string text, string detailText)
        {
            Text = text;
            DetailText = detailText;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the detail text shown under the title.
        /// </summary>
        public string DetailText { get; set; }

        /// <summary>
        /// Gets or sets the image shown left of the text (shown at most 40 device-independent pixels square).
        /// </summary>
        public RuntimeImage Icon { get; set; }

        /// <summary>
        /// Gets or sets the image of the button shown right of the text.
        /// </summary>
        public RuntimeImage ButtonImage { get; set; }

        /// <summary>
        /// Gets or sets the action run, with <see cref="Tag"/>, when the button is clicked.
        /// </summary>
        public Action<object> OnButtonClick { get; set; }

        /// <summary>
        /// Gets or sets an object handed to <see cref="OnButtonClick"/>.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Gets or sets the horizontal offset of the leader from the anchor, in device-independent pixels.
        /// </summary>
        public double LeaderOffsetX { get; set; }

        /// <summary>
        /// Gets or sets the vertical offset of the leader from the anchor, in device-independent pixels.
        /// </summary>
        public double LeaderOffsetY { get; set; }

        /// <summary>
        /// Gets or sets the largest width of the content; NaN (the default) or 0 or less means no limit.
        /// </summary>
        /// <remarks>
        /// The callout frame scales this value by the screen scale (device-independent pixels), while the content
        /// layout uses it as physical pixels; on a screen with a scale of 1 the two agree.
        /// </remarks>
        public double MaxWidth { get; set; } = double.NaN;

        /// <summary>
        /// Sets <see cref="Icon"/> to a swatch of <paramref name="symbol"/>.
        /// </summary>
        /// <param name="symbol">The symbol to draw.</param>
        /// <param name="dpi">The screen density, in dots per inch, the swatch is made for.</param>
        /// <returns>A task that completes when the icon is set.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="symbol"/> is null.</exception>
        public async Task SetIconFromSymbolAsync(Symbol symbol, float dpi)
        {
            if (symbol == null)
            {
                throw new ArgumentNullException(nameof(symbol));
            }

            Icon = await symbol.CreateSwatchAsync(dpi).ConfigureAwait(false);
        }
    }
}
