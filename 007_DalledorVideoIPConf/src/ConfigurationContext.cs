using System;
using System.Collections.Generic;
using System.Globalization;
using Dalledor.Widgets;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// What the wizard's steps hand on to each other: each step writes its values here when it is
    /// left, and the next steps read them. GetConfiguration puts the camera's connection together
    /// from them. Sources the wizard opened and still holds are disposed with the context.
    /// </summary>
    internal sealed partial class ConfigurationContext : IDisposable
    {
        public ConfigurationContext(ConfigurationTarget configurationTarget, IReadOnlyList<StreamCaptureMethod> captureMethods, IIPAddressTester ipAddressTester)
        {
            Verify.Argument.IsNotNull(captureMethods, nameof(captureMethods));

            ConfigurationTarget = configurationTarget;
            CaptureMethods = captureMethods;
            IPAddressTester = ipAddressTester;
        }

        public ConfigurationTarget ConfigurationTarget { get; }

        public IReadOnlyList<StreamCaptureMethod> CaptureMethods { get; }

        public IIPAddressTester IPAddressTester { get; }

        public WidgetRenderContextType PreviewRenderContextType { get; set; } = WidgetRenderContextType.GdiPlus;

        /// <summary>
        /// The camera's host as entered or found (a host name or an IP address).
        /// </summary>
        public string Address { get; set; }

        public IAddressScanResult AddressScanResult { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public CameraModel CameraModel { get; set; }

        public string Protocol { get; set; }

        /// <summary>
        /// A port other than the protocol's own; null keeps the protocol's.
        /// </summary>
        public int? Port { get; set; }

        public string RelativeUrl { get; set; }

        public IVideoSourceProvider VideoSourceProvider { get; set; }

        public IVideoSource VideoSource { get; set; }

        /// <summary>
        /// The connection as the steps have set it up: the port, when one is set, goes with the
        /// host, as the connection string tester and the capture methods read it.
        /// </summary>
        public IPCameraConnectionConfiguration GetConfiguration()
        {
            var hostName = Port.HasValue
                ? Address + ":" + Port.Value.ToString(CultureInfo.InvariantCulture)
                : Address;
            return new IPCameraConnectionConfiguration(Protocol, hostName, RelativeUrl, Username, Password, null);
        }

        public void Dispose()
        {
            (VideoSource as IDisposable)?.Dispose();
            VideoSource = null;
            DisposeImageSource();
        }

        partial void DisposeImageSource();
    }
}
