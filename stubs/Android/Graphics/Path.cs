// Stand-in for the Android host API (Mono.Android): a path that keeps its operations.
using System.Collections.Generic;

namespace Android.Graphics
{
    /// <summary>A geometric path; the stand-in records its operations.</summary>
    public class Path : Java.Lang.Object
    {
        internal readonly List<(string Op, float[] Args)> Ops = new List<(string, float[])>();

        /// <summary>Creates an empty path.</summary>
        public Path()
        {
        }

        /// <summary>Starts a contour at (x, y).</summary>
        public void MoveTo(float x, float y) => Ops.Add(("M", new[] { x, y }));

        /// <summary>Adds a line to (x, y).</summary>
        public void LineTo(float x, float y) => Ops.Add(("L", new[] { x, y }));

        /// <summary>Adds an arc of the oval, from startAngle sweeping sweepAngle degrees.</summary>
        public void ArcTo(RectF oval, float startAngle, float sweepAngle)
        {
            // Records the oval and angles only; Android's ArcTo also draws a line from the current
            // point to the arc's start, which this stub does not.
            Ops.Add(("A", new[] { oval.Left, oval.Top, oval.Right, oval.Bottom, startAngle, sweepAngle }));
        }

        /// <summary>Closes the contour.</summary>
        public void Close() => Ops.Add(("Z", new float[0]));
    }
}
