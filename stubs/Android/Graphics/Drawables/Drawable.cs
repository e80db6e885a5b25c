// Stand-in for the Android host API (Mono.Android): something that can be drawn (a view background).
namespace Android.Graphics.Drawables
{
    /// <summary>Something that can be drawn, such as a view background.</summary>
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// Unlike Android, where SetAlpha is abstract and the base Alpha reads 255, this stub keeps
        /// the alpha, clamped to 0-255.
        /// </summary>
        private int _alpha = 255;

        /// <summary>Creates the drawable.</summary>
        protected Drawable()
        {
        }

        /// <summary>Gets the alpha (0-255) last set.</summary>
        public virtual int Alpha => _alpha;

        /// <summary>Sets the alpha (0-255) the drawable is drawn with.</summary>
        public virtual void SetAlpha(int alpha) => _alpha = System.Math.Clamp(alpha, 0, 255);
    }
}
