namespace Esri.ArcGISRuntime.UI
{
    /// <summary>Data of one manipulation step on a view.</summary>
    internal interface IGeoViewManipulationInputEventArgs : IGeoViewInputEventArgs
    {
        /// <summary>Gets the scale factor of the step (1 = no change).</summary>
        double Scale { get; }

        /// <summary>Gets the rotation of the step, in degrees.</summary>
        double Rotation { get; }

        /// <summary>Gets a value indicating whether the step is a flick.</summary>
        bool IsFlick { get; }
    }
}
