/*
 * Detects ONVIF devices at one address, but only after a successful ping and an HTTP probe that
 * ended without an exception. It reads the device information (manufacturer, model, serial number,
 * firmware) from the device service at a fixed path. If that succeeds, it asks the media service
 * for each profile's RTSP stream URI and turns each URI into a connection string. Any failure
 * part-way is swallowed. Whatever was gathered before the failure is still stored as an
 * OnvifDeviceInfo, provided device information was obtained.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Dalledor.Localization;
using Dalledor.Onvif;
namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Service scanner implementation which probes device via ONVIF.
    /// </summary>
    public class OnvifServiceScanner : IServiceScanner
    {
        /// <summary>
        /// Gets the scaner name.
        /// </summary>
        public string Name => "ONVIF";

        /// <summary>
        /// Localized labels for the device information values are keyed by this scope combined with
        /// the property name.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.OnvifServiceScanner");

        private static IStringSource SerialNumber { get; } = new LocalizedString(LocalizationScope + nameof(SerialNumber));

        private static IStringSource FirmwareVersion { get; } = new LocalizedString(LocalizationScope + nameof(FirmwareVersion));

        /// <summary>
        /// Asynchronously scans the service probing specified address.
        /// </summary>
        /// <param name="context">The scan context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task ScanAsync(IAddressScanContext context, CancellationToken cancellationToken)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            bool Success(System.Net.NetworkInformation.PingReply ping) => ping.Status == System.Net.NetworkInformation.IPStatus.Success;
            // A missing ping result, or a ping whose status is not Success, skips ONVIF entirely.
            if(!context.HasResult<System.Net.NetworkInformation.PingReply>(Success))
                return;

            bool NoException(HttpScanResult http) => http.Exception == null;
            // An HttpScanResult carrying an exception, or none at all, also skips ONVIF; only an
            // HTTP request that returned a response qualifies.
            if(!context.HasResult<HttpScanResult>(NoException))
                return;
            
            bool hasONVIF = false;
            var cameraModel = (CameraModel)null;
            var connectionStrings = (List<CameraConnectionString>)null;
            var deviceInformation = (List<DeviceInformationValue>)null;

            // The catch below swallows every exception, cancellation included. The method then
            // falls through to store whatever was collected so far.
            try
            {
                var host = context.Address.ToString();
                // With no Auth, the credentials are sent as newly constructed, with no user name
                // or password assigned.
                var credentials = new DeviceAccessCredentials();
                if(context.Auth != null)
                {
                    credentials.Username = context.Auth.UserName;
                    credentials.Password = context.Auth.Password;
                }

                var device = CreateDeviceClient(host, credentials);
                // The date-and-time call runs first; if it throws, device information is never
                // requested.
                var systemDateTime = await device.GetSystemDateAndTimeAsync().ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
                var info = await device.GetDeviceInformationAsync().ConfigureAwait(false);
                // hasONVIF becomes true only here, so a device that answers with null information
                // gets no result.
                if(info != null)
                {
                    var manufacturer = new CameraManufacturer(info.Manufacturer);
                    cameraModel = new CameraModel(manufacturer, info.Model);
                    AddDeviceInformation(ref deviceInformation, SerialNumber, info.SerialNumber);
                    AddDeviceInformation(ref deviceInformation, FirmwareVersion, info.FirmwareVersion);
                    hasONVIF = true;
                }
                if (hasONVIF)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var media = CreateMediaClient(host, credentials);
                    var profiles = await media.GetProfilesAsync().ConfigureAwait(false);
                    if(profiles != null && profiles.Count > 0)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        foreach(var profile in profiles)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            if(profile != null)
                            {
                                // Each non-null profile is asked for an RTP unicast stream over
                                // RTSP. One failing call ends the loop, keeping only the strings
                                // gathered so far.
                                var uri = await media.GetMediaUriAsync(profile.Token,
                                    Dalledor.Onvif.StreamType.RTPUnicast,
                                    TransportProtocol.RTSP).ConfigureAwait(false);
                                if(uri != null)
                                {
                                    var connectionString = TryGetConnectionString(cameraModel, uri);
                                    if(connectionString != null)
                                    {
                                        if(connectionStrings == null) connectionStrings = new List<CameraConnectionString>();
                                        connectionStrings.Add(connectionString);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {}
            
            // connectionStrings and deviceInformation stay null when nothing was added to them, so
            // consumers get null rather than empty lists.
            if(hasONVIF)
            {
                var deviceInfo = new OnvifDeviceInfo(cameraModel,
                    connectionStrings,
                    deviceInformation);
                context.SetResult(deviceInfo);
            }
        }

        private static CameraConnectionString TryGetConnectionString(CameraModel cameraModel, MediaUri mediaUri)
        {
            Verify.Argument.IsNotNull(mediaUri, nameof(mediaUri));
            var uri = mediaUri.Uri;
            if (uri == null) return null;
            var path = uri.PathAndQuery;
            if(path.StartsWith("/")) path = path.Substring(1);
            return new CameraConnectionString(protocol: uri.Scheme,
                port: uri.Port >= 0 ? uri.Port : (int?) null,
                relativeUrl: path,
                preferredSource: null)
            {
                CameraModel = cameraModel
            };
        }

        /// <summary>
        /// The list is created on the first non-blank value, so it stays null when every value is
        /// blank.
        /// </summary>
        private static void AddDeviceInformation(ref List<DeviceInformationValue> list, IStringSource name, string value)
        {
            if(string.IsNullOrWhiteSpace(value)) return;
            if(list == null) list = new List<DeviceInformationValue>();
            list.Add(new DeviceInformationValue(name, value));
        }

        /// <summary>
        /// Both endpoints use plain HTTP on the default port at a fixed path under /onvif.
        /// </summary>
        private static OnvifDeviceEndpoint CreateDeviceClient(string host, DeviceAccessCredentials credentials)
        {
            return new OnvifDeviceEndpoint(
                new Uri("http://" + host + "/onvif/device_service"),
                credentials);
        }

        private static OnvifMediaEndpoint CreateMediaClient(string host, DeviceAccessCredentials credentials)
        {
            return new OnvifMediaEndpoint(
                new Uri("http://" + host + "/onvif/media_service"),
                credentials);
        }
    }
}
