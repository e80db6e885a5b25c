namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// What a scene view draws in space.
    /// </summary>
    public enum SpaceEffect
    {
        /// <summary>Stars.</summary>
        Stars = 0,
        /// <summary>Nothing: space is transparent.</summary>
        Transparent = 1,
    }
}
