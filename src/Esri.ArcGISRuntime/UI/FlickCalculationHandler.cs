using System.Collections.Generic;
using Android.Graphics;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Keeps the recent pan moves of a gesture and computes from them the speed at which a flick leaves the finger.
    /// </summary>
    internal class FlickCalculationHandler
    {
        private const int MaxKeptAge = 1000; // milliseconds; older moves are dropped

        private readonly Queue<(int Timestamp, float X, float Y)> _moves = new Queue<(int Timestamp, float X, float Y)>();

        /// <summary>Records one pan move.</summary>
        /// <param name="timestamp">The event time of the move, in milliseconds.</param>
        /// <param name="translateX">The horizontal translation since the previous move, in pixels.</param>
        /// <param name="translateY">The vertical translation since the previous move, in pixels.</param>
        public void Enqueue(int timestamp, float translateX, float translateY)
        {
            _moves.Enqueue((timestamp, translateX, translateY));
            while (_moves.Peek().Timestamp < timestamp - MaxKeptAge)
            {
                _moves.Dequeue();
            }
        }

        /// <summary>
        /// Computes the speed of the moves not older than <paramref name="maxAge"/>, in pixels per millisecond: the
        /// translation of the moves after the first recent one (that one's translation happened before its time)
        /// divided by the time from the first recent move to <paramref name="currentTimestamp"/>, so a pause before
        /// the release lowers the speed. A single recent move counts its own translation.
        /// </summary>
        /// <param name="currentTimestamp">The event time of the release, in milliseconds.</param>
        /// <param name="maxAge">The age limit of the moves to use, in milliseconds.</param>
        /// <returns>The speed, or (NaN, NaN) when no move is recent enough or no time has passed since it.</returns>
        public PointF GetFlickSpeed(int currentTimestamp, int maxAge)
        {
            var recent = new List<(int Timestamp, float X, float Y)>();
            foreach (var move in _moves)
            {
                if (move.Timestamp <= currentTimestamp && currentTimestamp - move.Timestamp <= maxAge)
                {
                    recent.Add(move);
                }
            }

            int elapsed = recent.Count > 0 ? currentTimestamp - recent[0].Timestamp : 0;
            if (elapsed <= 0)
            {
                return new PointF(float.NaN, float.NaN);
            }

            float x = 0;
            float y = 0;
            for (int i = recent.Count > 1 ? 1 : 0; i < recent.Count; i++)
            {
                x += recent[i].X;
                y += recent[i].Y;
            }

            return new PointF(x / elapsed, y / elapsed);
        }

        /// <summary>Forgets all recorded moves.</summary>
        public void Reset()
        {
            _moves.Clear();
        }
    }
}
