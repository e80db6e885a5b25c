namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// The atmosphere effect a scene view draws.
    /// </summary>
    public enum AtmosphereEffect
    {
        /// <summary>No atmosphere.</summary>
        None = 0,
        /// <summary>An atmosphere at the horizon only.</summary>
        HorizonOnly = 1,
        /// <summary>A realistic atmosphere.</summary>
        Realistic = 2,
    }
}
