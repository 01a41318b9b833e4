/*
 * Exposes imaging calls on one device service as synchronous and asynchronous pairs that share a
 * single pattern. Each call builds a request XDocument with a message class from Imaging.Messages
 * and lets AccessCredentials authorize it. It then sends the request through SOAP to Uri with
 * SendRequestOptions and hands the reply to the same message class's ParseResponse. The two
 * members of a pair differ only in awaiting SendRequestAsync, so a change to one side should be
 * mirrored on the other.
 */
using System.Threading.Tasks;
using System.Xml.Linq;
using Dalledor.Onvif.Imaging;
using Dalledor.Onvif.Imaging.Messages;

namespace Dalledor.Onvif {
	public class OnvifImagingEndpoint : OnvifEndpointBase {
		/// <summary>
		/// Passes the service address and credentials to OnvifEndpointBase.
		/// </summary>
		public OnvifImagingEndpoint(System.Uri mediaServiceUri, DeviceAccessCredentials accessCredentials)
		: base(mediaServiceUri, accessCredentials) {
		}

		public Imaging.Capabilities GetServiceCapabilities() {
			XDocument request = GetServiceCapabilitiesMessage.BuildRequest();
			// Authorize runs on the finished request and before sending, so anything it writes
			// into the document is part of what goes out.
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			// Parsing belongs to the same message class that built the request, which keeps the
			// request and reply formats paired for each operation.
			return GetServiceCapabilitiesMessage.ParseResponse(response);
		}

		public async Task<Imaging.Capabilities> GetServiceCapabilitiesAsync() {
			XDocument request = GetServiceCapabilitiesMessage.BuildRequest();
			AccessCredentials.Authorize(request);
			// ConfigureAwait(false) resumes off the caller's synchronization context, so parsing
			// needs no UI thread and a caller blocking on the task does not deadlock.
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetServiceCapabilitiesMessage.ParseResponse(response);
		}

		/// <summary>
		/// The same videoSourceToken identifies the video source for GetStatus, GetMoveOptions,
		/// Stop and every move call as well.
		/// </summary>
		public ImagingSettings20 GetImagingSettings(string videoSourceToken) {
			XDocument request = GetImagingSettingsMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetImagingSettingsMessage.ParseResponse(response);
		}

		public async Task<ImagingSettings20> GetImagingSettingsAsync(string videoSourceToken) {
			XDocument request = GetImagingSettingsMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetImagingSettingsMessage.ParseResponse(response);
		}

		public ImagingStatus20 GetStatus(string videoSourceToken) {
			XDocument request = GetStatusMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetStatusMessage.ParseResponse(response);
		}

		public async Task<ImagingStatus20> GetStatusAsync(string videoSourceToken) {
			XDocument request = GetStatusMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetStatusMessage.ParseResponse(response);
		}

		public MoveOptions GetMoveOptions(string videoSourceToken) {
			XDocument request = GetMoveOptionsMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			return GetMoveOptionsMessage.ParseResponse(response);
		}

		public async Task<MoveOptions> GetMoveOptionsAsync(string videoSourceToken) {
			XDocument request = GetMoveOptionsMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			return GetMoveOptionsMessage.ParseResponse(response);
		}

		/// <summary>
		/// Stop has no return value, yet the reply is still given to StopMessage.ParseResponse so
		/// it is read the same way as replies that carry data.
		/// </summary>
		public void Stop(string videoSourceToken) {
			XDocument request = StopMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			StopMessage.ParseResponse(response);
		}

		public async Task StopAsync(string videoSourceToken) {
			XDocument request = StopMessage.BuildRequest(videoSourceToken);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			StopMessage.ParseResponse(response);
		}

		/// <summary>
		/// speed defaults to null and is forwarded as is, leaving BuildRequestAbsolute to decide
		/// whether a speed is written into the request.
		/// </summary>
		public void MoveAbsolute(string videoSourceToken, float position, float? speed = null) {
			XDocument request = MoveMessage.BuildRequestAbsolute(videoSourceToken, position, speed);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			MoveMessage.ParseResponse(response);
		}

		public async Task MoveAbsoluteAsync(string videoSourceToken, float position, float? speed = null) {
			XDocument request = MoveMessage.BuildRequestAbsolute(videoSourceToken, position, speed);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			MoveMessage.ParseResponse(response);
		}

		/// <summary>
		/// Same flow as MoveAbsolute, but the request comes from BuildRequestRelative, with
		/// distance in place of position and the same optional speed.
		/// </summary>
		public void MoveRelative(string videoSourceToken, float distance, float? speed = null) {
			XDocument request = MoveMessage.BuildRequestRelative(videoSourceToken, distance, speed);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			MoveMessage.ParseResponse(response);
		}

		public async Task MoveRelativeAsync(string videoSourceToken, float distance, float? speed = null) {
			XDocument request = MoveMessage.BuildRequestRelative(videoSourceToken, distance, speed);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			MoveMessage.ParseResponse(response);
		}

		/// <summary>
		/// Unlike the absolute and relative moves, a continuous move takes a required speed and no
		/// target value.
		/// </summary>
		public void MoveContinuous(string videoSourceToken, float speed) {
			XDocument request = MoveMessage.BuildRequestContinuous(videoSourceToken, speed);
			AccessCredentials.Authorize(request);
			XDocument response = SOAP.SendRequest(Uri, request, SendRequestOptions);
			MoveMessage.ParseResponse(response);
		}

		/// <summary>
		/// Every move variant parses its reply with the shared MoveMessage.ParseResponse, whichever
		/// builder made the request.
		/// </summary>
		public async Task MoveContinuousAsync(string videoSourceToken, float speed) {
			XDocument request = MoveMessage.BuildRequestContinuous(videoSourceToken, speed);
			AccessCredentials.Authorize(request);
			XDocument response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
			MoveMessage.ParseResponse(response);
		}
	}
}
