// Stand-in for the Android host API (Mono.Android): a view that shows a surface texture drawn by another thread.
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A view showing a surface texture. As on Android the texture is made when the attached view is drawn: the
    /// window draws after each layout pass, and a size change of an attached view posts a draw. The first draw with
    /// a non-zero size creates the texture and calls the listener's OnSurfaceTextureAvailable; a draw at another
    /// size calls OnSurfaceTextureSizeChanged; detaching calls OnSurfaceTextureDestroyed (the texture is released
    /// if it returns true).
    /// </summary>
    public class TextureView : View
    {
        private SurfaceTexture _surfaceTexture;
        private int _surfaceWidth;
        private int _surfaceHeight;

        /// <summary>Creates the view.</summary>
        public TextureView(Context context) : base(context)
        {
        }

        /// <summary>Gets or sets the listener of the texture's life cycle.</summary>
        public ISurfaceTextureListener SurfaceTextureListener { get; set; }

        /// <summary>Gets whether the surface texture exists.</summary>
        public bool IsAvailable => _surfaceTexture != null;

        /// <summary>Destroys the texture.</summary>
        protected override void OnDetachedFromWindow()
        {
            SurfaceTexture surface = _surfaceTexture;
            if (surface != null)
            {
                _surfaceTexture = null;
                bool release = SurfaceTextureListener?.OnSurfaceTextureDestroyed(surface) ?? true;
                if (release)
                {
                    surface.Release();
                }
            }
            base.OnDetachedFromWindow();
        }

        internal override void OnSizeChangedInternal() => Root?.ScheduleDraw();

        internal override void OnDraw()
        {
            if (Root == null || Width <= 0 || Height <= 0)
            {
                return;
            }
            if (_surfaceTexture == null)
            {
                _surfaceTexture = new SurfaceTexture();
                _surfaceWidth = Width;
                _surfaceHeight = Height;
                SurfaceTextureListener?.OnSurfaceTextureAvailable(_surfaceTexture, Width, Height);
            }
            else if (Width != _surfaceWidth || Height != _surfaceHeight)
            {
                _surfaceWidth = Width;
                _surfaceHeight = Height;
                SurfaceTextureListener?.OnSurfaceTextureSizeChanged(_surfaceTexture, Width, Height);
            }
        }

        /// <summary>Listener of a texture view's surface texture.</summary>
        public interface ISurfaceTextureListener : IJavaObject
        {
            /// <summary>The texture is ready, at the given size.</summary>
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);

            /// <summary>The texture is going away; return true to have it released.</summary>
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);

            /// <summary>The texture's size changed.</summary>
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);

            /// <summary>The texture was updated.</summary>
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
    }
}
