using System.ComponentModel;

namespace Esri.ArcGISRuntime.UI.Controls
{
    /// <summary>
    /// Type converter named on <see cref="SceneView.Scene"/> for designers; it converts no more than its base does.
    /// </summary>
    public class SceneConverter : TypeConverter
    {
    }
}
