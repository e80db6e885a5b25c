// Stand-in for the Android host API (Mono.Android): a touch event with one or more pointers.
using System;
using System.Linq;

namespace Android.Views
{
    /// <summary>A touch event: an action, times in milliseconds, and the positions of the pointers down.</summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly int _action;
        /// <summary>
        /// Pointer lookups index these arrays directly, so a bad pointer index throws
        /// IndexOutOfRangeException, whereas Android throws IllegalArgumentException.
        /// </summary>
        private readonly float[] _xs, _ys;
        private readonly int[] _ids;

        private MotionEvent(long downTime, long eventTime, int action, float[] xs, float[] ys, int[] ids, int metaState)
        {
            (DownTime, EventTime, _action, _xs, _ys, _ids, MetaState) = (downTime, eventTime, action, xs, ys, ids, metaState);
        }

        /// <summary>Gets the raw action: for pointer down/up it carries the pointer index in bits 8-15.</summary>
        public MotionEventActions Action => (MotionEventActions)_action;

        /// <summary>Gets the action without the pointer index.</summary>
        public MotionEventActions ActionMasked => (MotionEventActions)(_action & 0xff);

        /// <summary>Gets the index of the pointer going down or up.</summary>
        public int ActionIndex => (_action & 0xff00) >> 8;

        /// <summary>Gets the time (ms) the gesture's first pointer went down.</summary>
        public long DownTime { get; }

        /// <summary>Gets the time (ms) of the event.</summary>
        public long EventTime { get; }

        /// <summary>Gets the modifier key state.</summary>
        public int MetaState { get; }

        /// <summary>Gets the number of pointers.</summary>
        public int PointerCount => _xs.Length;

        /// <summary>Gets the x of the first pointer.</summary>
        public float GetX() => _xs[0];

        /// <summary>Gets the y of the first pointer.</summary>
        public float GetY() => _ys[0];

        /// <summary>Gets the x of a pointer.</summary>
        public float GetX(int pointerIndex) => _xs[pointerIndex];

        /// <summary>Gets the y of a pointer.</summary>
        public float GetY(int pointerIndex) => _ys[pointerIndex];

        /// <summary>Gets the id of a pointer.</summary>
        public int GetPointerId(int pointerIndex) => _ids[pointerIndex];

        /// <summary>Copies an event.</summary>
        public static MotionEvent Obtain(MotionEvent other) => other.Offset(0, 0);

        /// <summary>Makes a one-pointer event (pointer id 0).</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(downTime, eventTime, (int)action, new[] { x }, new[] { y }, new[] { 0 }, metaState);

        /// <summary>
        /// Host-side (not Android API): makes an event of several pointers with ids 0..n-1 in index order.
        /// <paramref name="action"/> is the masked action; for PointerDown/PointerUp <paramref name="actionIndex"/> is the
        /// pointer going down/up and is encoded into <see cref="Action"/> as Android does. The arrays hold every pointer
        /// down at the event, the one going up included.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, int actionIndex, float[] xs, float[] ys)
        {
            if (xs == null || ys == null || xs.Length == 0 || xs.Length != ys.Length || actionIndex < 0 || actionIndex >= xs.Length)
            {
                throw new ArgumentException("xs and ys must be non-empty, of one length, and hold the action index");
            }
            bool indexed = action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp;
            return new MotionEvent(downTime, eventTime, (int)action | (indexed ? actionIndex << 8 : 0), (float[])xs.Clone(), (float[])ys.Clone(),
                Enumerable.Range(0, xs.Length).ToArray(), 0);
        }

        // A copy moved by (dx, dy), as a parent hands an event to a child.
        internal MotionEvent Offset(float dx, float dy) => new MotionEvent(DownTime, EventTime, _action, _xs.Select(x => x + dx).ToArray(),
            _ys.Select(y => y + dy).ToArray(), _ids, MetaState);
    }
}
