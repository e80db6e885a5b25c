namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The curve that an animated viewpoint change follows.
    /// </summary>
    public enum AnimationCurve
    {
        /// <summary>A linear curve.</summary>
        Linear = 0,
        /// <summary>An ease-in-out curve.</summary>
        EaseInOutCubic = 1,
    }
}
