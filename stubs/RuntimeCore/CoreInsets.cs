// Stand-in for the native map engine's generated wrapper: view insets.

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>Insets of a view in DIPs.</summary>
    public class CoreInsets
    {
        /// <summary>Creates the insets.</summary>
        public CoreInsets(double left, double right, double top, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>Gets the left inset.</summary>
        public double Left { get; }

        /// <summary>Gets the right inset.</summary>
        public double Right { get; }

        /// <summary>Gets the top inset.</summary>
        public double Top { get; }

        /// <summary>Gets the bottom inset.</summary>
        public double Bottom { get; }
    }
}
