using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>The map view members that internal consumers (such as the sketch editor) use.</summary>
    internal interface IMapView
    {
        /// <summary>Occurs on each manipulation step.</summary>
        event EventHandler<IGeoViewManipulationInputEventArgs> MapViewPointerMoving;

        /// <summary>Occurs when a manipulation completes.</summary>
        event EventHandler<IDeviceIndependentPointingDevice> MapViewPointerReleased;

        /// <summary>Gets the overlay that holds the sketch graphics.</summary>
        GraphicsOverlay SketchOverlay { get; }

        /// <summary>Gets the spatial reference of the map view.</summary>
        SpatialReference SpatialReference { get; }

        /// <summary>Gets the rotation of the map, in degrees.</summary>
        double MapRotation { get; }

        /// <summary>Gets a value indicating whether wrap-around is on.</summary>
        bool IsWrapAroundEnabled { get; }

        /// <summary>Redraws the sketch overlay.</summary>
        void RefreshSketchOverlay();

        /// <summary>Gets the number of screen pixels per device-independent unit.</summary>
        double GetScaleFactor();

        /// <summary>Converts a screen position, in pixels, to a map location.</summary>
        MapPoint ScreenToLocation(float x, float y);

        /// <summary>Identifies at most <paramref name="count"/> graphics of an overlay within <paramref name="tolerance"/> of a screen position.</summary>
        Task<IdentifyGraphicsOverlayResult> IdentifyGraphicsOverlayAsync(GraphicsOverlay overlay, float x, float y, double tolerance, bool popups, int count);
    }
}
