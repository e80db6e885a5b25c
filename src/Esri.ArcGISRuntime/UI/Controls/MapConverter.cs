using System.ComponentModel;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>
    /// Type converter named on <see cref="MapView.Map"/> for designers; it converts no more than its base does.
    /// </summary>
    public class MapConverter : TypeConverter
    {
    }
}
