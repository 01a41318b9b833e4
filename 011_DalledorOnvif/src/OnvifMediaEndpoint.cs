/*
 * Exposes media-profile and stream-address calls on a device service, each as a synchronous and
 * asynchronous pair. Every call builds a request with a class from Media.Messages, authorizes it
 * through AccessCredentials, sends it with SOAP to Uri and parses the reply with that same class.
 * Only the GetMediaUri pair checks its argument before building the request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Dalledor.Onvif.Media.Messages;

namespace Dalledor.Onvif {
	public class OnvifMediaEndpoint : OnvifEndpointBase {
		public OnvifMediaEndpoint(System.Uri mediaServiceUri, DeviceAccessCredentials accessCredentials)
				: base(mediaServiceUri, accessCredentials) {
		}

		/// <summary>
		/// CreateProfile returns the profile as parsed from the device's reply, not one assembled
		/// locally from its arguments.
		/// </summary>
		public IReadOnlyList<Profile> GetProfiles() {
			XDocument request = GetProfilesMessage.BuildRequest();
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetProfilesMessage.ParseResponse(response);
		}

		public async Task<IReadOnlyList<Profile>> GetProfilesAsync() {
			XDocument request = GetProfilesMessage.BuildRequest();
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetProfilesMessage.ParseResponse(response);
		}

		/// <summary>
		/// token is optional, and null is passed straight to BuildRequest, which is left to handle
		/// a missing token.
		/// </summary>
		public Profile CreateProfile(string name, string token = null) {
			XDocument request = CreateProfileMessage.BuildRequest(name, token);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return CreateProfileMessage.ParseResponse(response);
		}

		public async Task<Profile> CreateProfileAsync(string name, string token = null) {
			XDocument request = CreateProfileMessage.BuildRequest(name, token);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return CreateProfileMessage.ParseResponse(response);
		}

		/// <summary>
		/// Returns nothing, but the reply is still run through DeleteProfileMessage.ParseResponse.
		/// </summary>
		public void DeleteProfile(string profileToken) {
			XDocument request = DeleteProfileMessage.BuildRequest(profileToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			DeleteProfileMessage.ParseResponse(response);
		}

		public async Task DeleteProfileAsync(string profileToken) {
			XDocument request = DeleteProfileMessage.BuildRequest(profileToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			DeleteProfileMessage.ParseResponse(response);
		}

		/// <summary>
		/// Rejects a null or empty profileToken before any request is built, so such input fails
		/// locally without a network call.
		/// </summary>
		public MediaUri GetMediaUri(string profileToken, StreamType streamType, TransportProtocol transportProtocol) {
			Verify.Argument.IsNeitherNullNorEmpty(profileToken, nameof(profileToken));

			XDocument request = GetMediaUriMessage.BuildRequest(profileToken, streamType, transportProtocol);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetMediaUriMessage.ParseResponse(response);
		}

		/// <summary>
		/// Because the method is async, any exception from the argument check lands in the returned
		/// task, not at the call.
		/// </summary>
		public async Task<MediaUri> GetMediaUriAsync(string profileToken, StreamType streamType, TransportProtocol transportProtocol) {
			Verify.Argument.IsNeitherNullNorEmpty(profileToken, nameof(profileToken));

			XDocument request = GetMediaUriMessage.BuildRequest(profileToken, streamType, transportProtocol);
			AccessCredentials.Authorize(request);
			// ConfigureAwait(false) lets parsing continue on a pool thread rather than on the
			// caller's context.
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetMediaUriMessage.ParseResponse(response);
		}

		/// <summary>
		/// Returns a MediaUri like GetMediaUri but takes only the profile token: no stream type, no
		/// transport and no argument check.
		/// </summary>
		public MediaUri GetSnapshotUri(string profileToken) {
			XDocument request = GetSnapshotUriMessage.BuildRequest(profileToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetSnapshotUriMessage.ParseResponse(response);
		}

		public async Task<MediaUri> GetSnapshotUriAsync(string profileToken) {
			XDocument request = GetSnapshotUriMessage.BuildRequest(profileToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetSnapshotUriMessage.ParseResponse(response);
		}
	}
}
