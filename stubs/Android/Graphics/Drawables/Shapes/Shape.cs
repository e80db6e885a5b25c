// Stand-in for the Android host API (Mono.Android): the base of drawable shapes.
namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>A shape drawn by a shape drawable.</summary>
    public abstract class Shape : Java.Lang.Object
    {
        /// <summary>Creates the shape.</summary>
        protected Shape()
        {
        }
    }
}
