using System;

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>
    /// Data of the view's LayerViewStateChanged event.
    /// </summary>
    public class LayerViewStateChangedEventArgs : EventArgs
    {
        internal LayerViewStateChangedEventArgs(Layer layer, LayerViewState layerViewState)
        {
            Layer = layer;
            LayerViewState = layerViewState;
        }

        /// <summary>
        /// Gets the layer whose state changed.
        /// </summary>
        public Layer Layer { get; }

        /// <summary>
        /// Gets the new state of the layer.
        /// </summary>
        public LayerViewState LayerViewState { get; }
    }
}
