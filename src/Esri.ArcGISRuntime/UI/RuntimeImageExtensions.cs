using System.Threading.Tasks;
using Android.Graphics;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Converts <see cref="RuntimeImage"/> objects to Android images.
    /// </summary>
    public static class RuntimeImageExtensions
    {
        /// <summary>
        /// Decodes the image into an Android bitmap.
        /// </summary>
        /// <param name="image">The image to decode.</param>
        /// <returns>A task whose result is the bitmap, or null when <paramref name="image"/> is null.</returns>
        public static Task<Bitmap> ToImageSourceAsync(this RuntimeImage image)
        {
            if (image == null)
            {
                return Task.FromResult<Bitmap>(null);
            }

            byte[] data = image.CoreImage.Data;
            return Task.Run(() => BitmapFactory.DecodeByteArray(data, 0, data.Length));
        }
    }
}
