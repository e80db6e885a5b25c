using System;
using System.Threading;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Turns engine tasks into .NET tasks.
    /// </summary>
    internal static class CoreTaskExtensions
    {
        /// <summary>
        /// Returns a task that completes with the engine task's result as a <see cref="bool"/>.
        /// </summary>
        internal static Task<bool> AsTask(this CoreTask task)
        {
            return task.AsTask<bool>();
        }

        /// <summary>
        /// Returns a task that completes with the engine task's result cast to <typeparamref name="T"/>.
        /// </summary>
        internal static Task<T> AsTask<T>(this CoreTask task)
        {
            return task.AsTask<T>(CancellationToken.None);
        }

        /// <summary>
        /// Returns a task that completes with the engine task's result cast to <typeparamref name="T"/>,
        /// or ends as canceled when <paramref name="cancellationToken"/> is canceled first (even if the engine task
        /// has already completed).
        /// </summary>
        internal static async Task<T> AsTask<T>(this CoreTask task, CancellationToken cancellationToken)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            cancellationToken.ThrowIfCancellationRequested();
            object result = await task.Task.WaitAsync(cancellationToken).ConfigureAwait(false);
            return result == null ? default(T) : (T)result;
        }
    }
}
