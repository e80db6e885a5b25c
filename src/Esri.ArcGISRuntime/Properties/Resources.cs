using System.Globalization;
using System.Resources;

namespace Esri.ArcGISRuntime.Properties
{
    /// <summary>
    /// The library's localizable strings.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager s_resourceManager =
            new ResourceManager("Esri.ArcGISRuntime.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Returns the string named <paramref name="name"/> for the current UI culture, or null if there is none.
        /// </summary>
        internal static string GetString(string name)
        {
            return s_resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
