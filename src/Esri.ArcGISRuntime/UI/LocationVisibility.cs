namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Whether a location is visible on screen.
    /// </summary>
    public enum LocationVisibility
    {
        /// <summary>The visibility is not known.</summary>
        Unknown = 0,
        /// <summary>The location is on screen and visible.</summary>
        OnscreenVisible = 1,
        /// <summary>The location is off screen.</summary>
        Offscreen = 2,
        /// <summary>The location is on screen but hidden.</summary>
        Invisible = 3,
        /// <summary>The location is too close to the camera to be shown.</summary>
        NearClip = 4,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Undefined = Unknown,
        /// <summary>Same as <see cref="OnscreenVisible"/>.</summary>
        Full = OnscreenVisible,
        /// <summary>Same as <see cref="Offscreen"/>.</summary>
        NotVisible = Offscreen,
        /// <summary>Same as <see cref="Invisible"/>.</summary>
        PartiallyVisible = Invisible,
        /// <summary>Same as <see cref="NearClip"/>.</summary>
        Disabled = NearClip,
    }
}
