// Stand-in for the native map engine's generated wrapper: an asynchronous engine operation.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>An engine operation whose result is an object (a faulted task on failure).</summary>
    public class CoreTask
    {
        /// <summary>Wraps <paramref name="task"/>.</summary>
        public CoreTask(System.Threading.Tasks.Task<object> task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
        }

        /// <summary>Gets the operation.</summary>
        public System.Threading.Tasks.Task<object> Task { get; }

        /// <summary>Returns a completed operation with <paramref name="result"/>.</summary>
        public static CoreTask FromResult(object result) => new CoreTask(System.Threading.Tasks.Task.FromResult(result));

        // Runs <paramref name="operation now: a completed task with its result, or a faulted one with its exception.
        internal static CoreTask Run(Func<object> operation)
        {
            try
            {
                return FromResult(operation());
            }
            catch (Exception e)
            {
                return new CoreTask(System.Threading.Tasks.Task.FromException<object>(e));
            }
        }
    }
}
