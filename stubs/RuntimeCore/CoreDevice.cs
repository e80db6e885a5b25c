// Stand-in for the native map engine's generated wrapper: a graphics device.
using System;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>The graphics device a view draws into.</summary>
    public class CoreDevice : IDisposable
    {
        private CoreDevice()
        {
        }

        /// <summary>Gets whether the device was disposed.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>Creates an OpenGL device for the current context.</summary>
        public static CoreDevice CreateOGL() => new CoreDevice();

        /// <summary>Releases the device.</summary>
        public void Dispose() => IsDisposed = true;
    }
}
