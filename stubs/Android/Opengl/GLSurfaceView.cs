// Stand-in for the Android host API (Mono.Android): a GL surface view (only tested for with "is").
using Android.Content;
using Android.Views;

namespace Android.Opengl
{
    /// <summary>A view that renders with OpenGL.</summary>
    public class GLSurfaceView : View
    {
        /// <summary>Creates the view.</summary>
        public GLSurfaceView(Context context) : base(context)
        {
        }
    }
}
