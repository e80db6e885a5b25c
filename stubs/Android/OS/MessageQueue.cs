// Stand-in for the Android host API (Mono.Android): a looper's queue of timed work (internal).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    /// <summary>The queue of a looper: work ordered by due time, then by posting order.</summary>
    internal sealed class MessageQueue
    {
        private readonly SortedSet<(long When, long Seq, Action Action)> _items =
            new SortedSet<(long, long, Action)>(Comparer<(long When, long Seq, Action Action)>.Create(
                (a, b) => a.When != b.When ? a.When.CompareTo(b.When) : a.Seq.CompareTo(b.Seq)));
        private long _seq;
        private bool _quit;

        internal static long UptimeMillis => Stopwatch.GetTimestamp() * 1000 / Stopwatch.Frequency;

        internal bool Enqueue(Action action, long delayMillis)
        {
            lock (_items)
            {
                if (_quit)
                {
                    return false;
                }
                _items.Add((UptimeMillis + Math.Max(0, delayMillis), _seq++, action));
                Monitor.PulseAll(_items);
                return true;
            }
        }

        /// <summary>
        /// Quitting drops every pending item, as Android's Looper.quit does; this queue has no
        /// counterpart of Looper.quitSafely, which on Android still runs work that is already due
        /// before the loop ends.
        /// </summary>
        internal void Quit()
        {
            lock (_items)
            {
                _quit = true;
                _items.Clear();
                Monitor.PulseAll(_items);
            }
        }

        /// <summary>Waits for the next due item; null once quit.</summary>
        internal Action Next()
        {
            lock (_items)
            {
                while (true)
                {
                    if (_quit)
                    {
                        return null;
                    }
                    if (_items.Count > 0)
                    {
                        var first = _items.Min;
                        long wait = first.When - UptimeMillis;
                        if (wait <= 0)
                        {
                            _items.Remove(first);
                            return first.Action;
                        }
                        Monitor.Wait(_items, (int)Math.Min(wait, int.MaxValue));
                    }
                    else
                    {
                        Monitor.Wait(_items);
                    }
                }
            }
        }
    }
}
