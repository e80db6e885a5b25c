using System;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Data of the event raised when a view's draw status changes.
    /// </summary>
    public sealed class DrawStatusChangedEventArgs : EventArgs
    {
        internal DrawStatusChangedEventArgs(CoreDrawStatus status)
        {
            Status = (DrawStatus)status;
        }

        /// <summary>
        /// Gets the new draw status.
        /// </summary>
        public DrawStatus Status { get; }
    }
}
