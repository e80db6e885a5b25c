using System;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// A PNG image used by the map controls (callout icons, swatches, exported views).
    /// </summary>
    public sealed class RuntimeImage
    {
        /// <summary>
        /// Initializes a new image from PNG bytes.
        /// </summary>
        /// <param name="pngBytes">The bytes of a PNG file.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pngBytes"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="pngBytes"/> is not a PNG image.</exception>
        public RuntimeImage(byte[] pngBytes)
            : this(new CoreImage(pngBytes ?? throw new ArgumentNullException(nameof(pngBytes))))
        {
            WrapperCache.Register(CoreImage, this);
        }

        private RuntimeImage(CoreImage coreImage)
        {
            CoreImage = coreImage;
        }

        internal CoreImage CoreImage { get; }

        /// <summary>
        /// Gets the width of the image, in pixels.
        /// </summary>
        public int Width => CoreImage.Width;

        /// <summary>
        /// Gets the height of the image, in pixels.
        /// </summary>
        public int Height => CoreImage.Height;

        /// <summary>
        /// Gets or sets whether raw pixel data taken from this image must swap its red and blue bytes (images exported
        /// from a view on Android). PNG bytes carry their own byte order, so decoding them is not affected.
        /// </summary>
        internal bool FlipByteOrder { get; set; }

        /// <summary>
        /// Returns the image wrapping <paramref name="core"/>, or null for null.
        /// </summary>
        /// <param name="core">The engine image.</param>
        /// <param name="dpi">The screen density the image was made for; the image keeps its size in pixels.</param>
        internal static RuntimeImage CreateFromCore(CoreImage core, float dpi)
        {
            return WrapperCache.GetOrCreate(core, () => new RuntimeImage(core));
        }
    }
}
