// Stand-in for the Android host API (Mono.Android): the window a root view is attached to (internal).
using Android.OS;

namespace Android.Views
{
    /// <summary>The window of an attached root view: its size, its UI-thread handler and layout passes.</summary>
    internal sealed class ViewRoot
    {
        private readonly View _view;
        private bool _scheduled;

        internal ViewRoot(View view, Handler handler)
        {
            _view = view;
            Handler = handler;
        }

        internal Handler Handler { get; }

        internal int Width { get; set; }

        internal int Height { get; set; }

        /// <summary>Posts one layout pass (several requests before it runs make one pass).</summary>
        internal void ScheduleTraversal()
        {
            lock (this)
            {
                if (_scheduled)
                {
                    return;
                }
                _scheduled = true;
            }
            Handler.Post(PerformTraversal);
        }

        /// <summary>Posts a draw pass.</summary>
        internal void ScheduleDraw()
        {
            Handler.Post(() =>
            {
                if (_view.Root == this)
                {
                    _view.OnDraw();
                }
            });
        }

        /// <summary>Measures the root exactly at the window size, lays it out at (0, 0) and draws it.</summary>
        internal void PerformTraversal()
        {
            lock (this)
            {
                _scheduled = false;
            }
            if (_view.Root != this)
            {
                return;
            }
            _view.Measure(View.MeasureSpec.MakeMeasureSpec(Width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(Height, MeasureSpecMode.Exactly));
            _view.Layout(0, 0, Width, Height);
            _view.OnDraw();
        }
    }
}
