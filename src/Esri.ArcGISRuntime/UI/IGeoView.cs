using System;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>The input events of a view, for internal consumers that do not know the concrete view type.</summary>
    internal interface IGeoView
    {
        /// <summary>Occurs when the view is tapped and no public handler has handled the tap.</summary>
        event EventHandler<IGeoViewInputEventArgs> GeoViewTapped;

        /// <summary>Occurs when the view is double-tapped and no public handler has handled it.</summary>
        event EventHandler<IGeoViewInputEventArgs> GeoViewDoubleTapped;

        /// <summary>Occurs when a drag on the view completes.</summary>
        event EventHandler<IGeoViewInputEventArgs> DragCompleted;
    }
}
