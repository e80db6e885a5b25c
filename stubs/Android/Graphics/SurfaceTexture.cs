// Stand-in for the Android host API (Mono.Android): the texture a TextureView is drawn into.
namespace Android.Graphics
{
    /// <summary>The surface texture of a TextureView (nothing is drawn into it here).</summary>
    public class SurfaceTexture : Java.Lang.Object
    {
        /// <summary>
        /// Release below does nothing here; on Android it frees the texture's buffers.
        /// </summary>
        internal SurfaceTexture()
        {
        }

        /// <summary>Releases the texture.</summary>
        public void Release()
        {
        }
    }
}
