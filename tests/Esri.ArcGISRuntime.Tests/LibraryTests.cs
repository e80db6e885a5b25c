/*
 * Checks that map and scene views made on the UI thread load their map and scene. Each view takes
 * the spatial reference of what it shows: WKID 3857 for Web Mercator and 4326 for WGS84.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.Controls;
using Xunit;

namespace Esri.ArcGISRuntime.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void ViewsLoadTheirMapAndSceneWithItsSpatialReference()
        {
            var map = new Map(SpatialReferences.WebMercator);
            var scene = new Scene(SpatialReferences.Wgs84);
            var (mapView, sceneView) = Host.Ui(() =>
                (new MapView(Android.App.Application.Context) { Map = map }, new SceneView(Android.App.Application.Context) { Scene = scene }));

            // Load status is checked right after the views are made, with no wait.
            Assert.Equal(LoadStatus.Loaded, map.LoadStatus);
            Assert.Equal(LoadStatus.Loaded, scene.LoadStatus);
            Assert.Equal(3857, Host.Ui(() => mapView.SpatialReference.Wkid));
            Assert.Equal(4326, Host.Ui(() => sceneView.SpatialReference.Wkid));
        }
    }
}
