// Stand-in for the Android host API (Mono.Android): a shape made of a path in a standard size.
namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>A shape made of a path, drawn scaled from its standard size.</summary>
    public class PathShape : Shape
    {
        /// <summary>Creates the shape.</summary>
        public PathShape(Path path, float stdWidth, float stdHeight)
        {
        }
    }
}
