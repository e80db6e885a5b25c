namespace Esri.ArcGISRuntime
{
    /// <summary>
    /// The load status of a loadable resource such as a map or a scene.
    /// </summary>
    public enum LoadStatus
    {
        /// <summary>The resource is loaded.</summary>
        Loaded = 0,
        /// <summary>The resource is not loaded.</summary>
        NotLoaded = 3,
    }
}
