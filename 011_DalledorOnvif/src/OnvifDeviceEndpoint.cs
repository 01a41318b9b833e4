using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalledor.Onvif.Device.Future;
using Dalledor.Onvif.Device.Messages;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Device management endpoint. Each call builds a request, signs it with the shared
    /// credentials, sends it and parses the reply.
    /// </summary>
    public class OnvifDeviceEndpoint : OnvifEndpointBase
    {
        public OnvifDeviceEndpoint(Uri deviceServiceUri, DeviceAccessCredentials accessCredentials)
            : base(deviceServiceUri, accessCredentials)
        {
        }

        #region GetSystemDateAndTime

        /// <summary>
        /// Gets the UTC date and time from the device.
        /// </summary>
        public SystemDateAndTime GetSystemDateAndTime()
        {
            // This request is signed with whatever TimeShift is currently set; the very first call
            // uses zero.
            var request = GetSystemDateAndTimeMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetSystemDateAndTimeMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            // Offset = device time minus local time. For example, if the device reads 12:00:05 and
            // local time is 12:00:00, TimeShift is +5 s. It includes the network delay of this
            // round trip.
            AccessCredentials.TimeShift = response.UTCDateTime - DateTime.UtcNow;

            return response;
        }

        /// <summary>
        /// Asynchronously gets the UTC date and time from the device.
        /// </summary>
        public async Task<SystemDateAndTime> GetSystemDateAndTimeAsync()
        {
            // Must stay in step with the synchronous version, including the TimeShift update that
            // follows.
            var request = GetSystemDateAndTimeMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetSystemDateAndTimeMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            // Written without locking, so concurrent calls that share these credentials can
            // overwrite each other's offset.
            AccessCredentials.TimeShift = response.UTCDateTime - DateTime.UtcNow;

            return response;
        }

        #endregion

        #region GetCapabilities

        /// <summary>
        /// Returns basic information about the functional capabilities of the device.
        /// </summary>
        public Capabilities GetCapabilities()
        {
            // Always requests every category; the caller then checks each service entry for null.
            var request = GetCapabilitiesMessage.BuildRequest(CapabilityCategory.All);
            AccessCredentials.Authorize(request);

            var response = GetCapabilitiesMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Asynchronously returns basic information about the functional capabilities of the device.
        /// </summary>
        public async Task<Capabilities> GetCapabilitiesAsync()
        {
            // Same request as the synchronous version, awaited without capturing the context.
            var request = GetCapabilitiesMessage.BuildRequest(CapabilityCategory.All);
            AccessCredentials.Authorize(request);

            var response = GetCapabilitiesMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion

        #region GetDeviceInformation

        /// <summary>
        /// Gets general vendor specific device information.
        /// </summary>
        public DeviceInformation GetDeviceInformation()
        {
            // Needs no parameters; the credentials are applied in the same way as in every other
            // call.
            var request = GetDeviceInformationMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetDeviceInformationMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Gets general vendor specific device information.
        /// </summary>
        public async Task<DeviceInformation> GetDeviceInformationAsync()
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context, which avoids
            // deadlocks when callers block on the task.
            var request = GetDeviceInformationMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetDeviceInformationMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion

        #region GetServices

        /// <summary>
        /// Returns information about services on the device.
        /// </summary>
        /// <param name="includeCapabilities">
        /// Indicates whether the service capabilities be included in the response.
        /// </param>
        public IReadOnlyList<Service> GetServices(bool includeCapabilities)
        {
            // With includeCapabilities false the device omits the per-service capability blocks,
            // so the reply is smaller.
            var request = GetServicesMessage.BuildRequest(includeCapabilities);
            AccessCredentials.Authorize(request);

            var response = GetServicesMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Asynchronously returns information about services on the device.
        /// </summary>
        /// <param name="includeCapabilities">
        /// Indicates whether the service capabilities be included in the response.
        /// </param>
        public async Task<IReadOnlyList<Service>> GetServicesAsync(bool includeCapabilities)
        {
            // Mirrors the synchronous version.
            var request = GetServicesMessage.BuildRequest(includeCapabilities);
            AccessCredentials.Authorize(request);

            var response = GetServicesMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion

        #region GetServiceCapabilities

        /// <summary>
        /// Returns the capabilities of the device service itself, unlike GetCapabilities, which
        /// covers all services.
        /// </summary>
        public DeviceServiceCapabilities GetServiceCapabilities()
        {
            // Like every call here, it is signed before sending, so a clock offset that is stale
            // when signing can cause an authorization fault.
            var request = GetServiceCapabilitiesMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetServiceCapabilitiesMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Async variant of the call above.
        /// </summary>
        public async Task<DeviceServiceCapabilities> GetServiceCapabilitiesAsync()
        {
            var request = GetServiceCapabilitiesMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetServiceCapabilitiesMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion

        #region GetDiscoveryMode

        /// <summary>
        /// Gets current discoverable mode.
        /// </summary>
        public DiscoveryMode GetDiscoveryMode()
        {
            // Returns the current discoverable mode of the device.
            var request = GetDiscoveryModeMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetDiscoveryModeMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Asynchronously gets current discoverable mode.
        /// </summary>
        public async Task<DiscoveryMode> GetDiscoveryModeAsync()
        {
            // Async variant of the call above.
            var request = GetDiscoveryModeMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = GetDiscoveryModeMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion

        #region SetDiscoveryMode

        /// <summary>
        /// Sets the discoverable mode and causes an ONVIF conformant device to send a hello message over the network to announce it's presence.
        /// </summary>
        public void SetDiscoveryMode(DiscoveryMode discoveryMode)
        {
            // Changes device state; the reply is parsed only so that a fault or malformed response
            // raises an error.
            var request = SetDiscoveryModeMessage.BuildRequest(discoveryMode);
            AccessCredentials.Authorize(request);

            SetDiscoveryModeMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
        }

        /// <summary>
        /// Asynchronously sets the discoverable mode and causes an ONVIF conformant device to send a hello message over the network to announce it's presence.
        /// </summary>
        public async Task SetDiscoveryModeAsync(DiscoveryMode discoveryMode)
        {
            // Async variant; the parsed reply is discarded.
            var request = SetDiscoveryModeMessage.BuildRequest(discoveryMode);
            AccessCredentials.Authorize(request);

            SetDiscoveryModeMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
        }

        #endregion

        #region SystemReboot

        /// <summary>
        /// This operation causes the ONVIF conformant device to reboot immediately.
        /// </summary>
        /// <returns>Message, returned by the device.</returns>
        public string SystemReboot()
        {
            // The device reboots after replying, so any later call fails until it is back up; a
            // clock offset read earlier may no longer hold.
            var request = SystemRebootMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = SystemRebootMessage.ParseResponse(SOAP.SendRequest(Uri, request, SendRequestOptions));
            return response;
        }

        /// <summary>
        /// Asynchronously causes the ONVIF conformant device to reboot immediately.
        /// </summary>
        /// <returns>Message, returned by the device.</returns>
        public async Task<string> SystemRebootAsync()
        {
            // Async variant of the reboot; it returns the device's message.
            var request = SystemRebootMessage.BuildRequest();
            AccessCredentials.Authorize(request);

            var response = SystemRebootMessage.ParseResponse(await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false));
            return response;
        }

        #endregion
    }
}
