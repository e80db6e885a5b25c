using System;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The side (or sides) of a callout's frame where its leader may be drawn.
    /// </summary>
    /// <remarks>
    /// A single side places the leader on that side. A combination of sides lets the callout choose, by the room around
    /// its anchor, one of the sides whose opposite side is in the combination (a leader at the bottom puts the callout
    /// above the anchor, and so on). <see cref="None"/> draws the frame without a leader.
    /// </remarks>
    [Flags]
    public enum CalloutLeaderPosition
    {
        /// <summary>No leader.</summary>
        None = 0,
        /// <summary>Leader on the left side of the frame.</summary>
        Left = 1,
        /// <summary>Leader on the top side of the frame.</summary>
        Top = 2,
        /// <summary>Leader on the right side of the frame.</summary>
        Right = 4,
        /// <summary>Leader on the bottom side of the frame.</summary>
        Bottom = 8,
        /// <summary>Top and left.</summary>
        TopLeft = Top | Left,
        /// <summary>Top and right.</summary>
        TopRight = Top | Right,
        /// <summary>Bottom and left.</summary>
        BottomLeft = Bottom | Left,
        /// <summary>Bottom and right.</summary>
        BottomRight = Bottom | Right,
        /// <summary>All four sides: the side is chosen by the room around the anchor.</summary>
        Automatic = Left | Top | Right | Bottom,
    }
}
