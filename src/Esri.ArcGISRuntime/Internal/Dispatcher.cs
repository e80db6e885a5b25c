using Android.OS;
using System;
using System.Threading.Tasks;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// A utility class that provides the methods of <see cref="Handler"/>
    /// </summary>
    internal class Dispatcher
    {
        /// <summary>
        /// A handler that is attached to the Main Thread
        /// </summary>
        private static Handler _handler = new Handler(Looper.MainLooper);

        /// <summary>
        /// Invoke a Runnable on Android's Main Thread
        /// </summary>
        /// <param name="action">The action to execute on Android's Main Thread</param>
        internal static void RunAsyncAction(Action action, bool highPriority = true)
        {
            _handler.Post(action);
        }

        /// <summary>
        /// Runs the action on the main thread. The task completes after the action runs, or faults
        /// with the exception it threw, so the error goes to the awaiting caller and not to the
        /// looper.
        /// </summary>
        internal static Task InvokeAsync(Action action)
        {
            var tcs = new TaskCompletionSource<bool>();

            RunAsyncAction(() =>
            {
                try
                {
                    action();
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });

            return tcs.Task;
        }
    }
}
