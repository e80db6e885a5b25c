namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// Describes the device that produced an input: its kind, the pointers down and the button in use.
    /// </summary>
    internal class DeviceIndependentPointingDevice : IDeviceIndependentPointingDevice
    {
        /// <summary>Initializes a new instance of the <see cref="DeviceIndependentPointingDevice"/> class.</summary>
        /// <param name="type">The kind of device. Touch and pen pointers act as the left button; a mouse reports no button.</param>
        public DeviceIndependentPointingDevice(PointerDeviceType type)
        {
            Type = type;
            PointingDeviceButton = type == PointerDeviceType.Mouse ? Button.None : Button.Left;
        }

        /// <summary>The button of a pointing device.</summary>
        public enum Button
        {
            /// <summary>No button.</summary>
            None,

            /// <summary>The left (primary) button; also a touch or pen contact.</summary>
            Left,

            /// <summary>The middle button.</summary>
            Middle,

            /// <summary>The right (secondary) button.</summary>
            Right,
        }

        /// <summary>Gets the kind of device.</summary>
        public PointerDeviceType Type { get; }

        /// <summary>Gets or sets the number of pointers currently down.</summary>
        public int PointerCount { get; set; }

        /// <summary>Gets the button in use.</summary>
        public Button PointingDeviceButton { get; }
    }
}
