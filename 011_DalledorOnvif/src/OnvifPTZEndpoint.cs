/*
 * Sends pan-tilt-zoom commands to one device service address, and each command has a synchronous
 * and an asynchronous form that follow the same four steps. A static message class turns the
 * arguments into a request document. The inherited credentials are applied to that document, and
 * the shared SOAP helper posts it to the endpoint's address with the inherited send options. The
 * same message class then reads the reply. Authorization works on the built document, so it runs
 * after building and before sending. Network errors and fault replies surface as exceptions thrown
 * by the send call, not as return values.
 */
using System.Threading.Tasks;
using Dalledor.Onvif.PTZ;
using Dalledor.Onvif.PTZ.Messages;

namespace Dalledor.Onvif;

public class OnvifPTZEndpoint : OnvifEndpointBase
{
    /// <summary>
    /// The address and credentials go to the base class, and every call below uses them through the
    /// inherited Uri and AccessCredentials members.
    /// </summary>
    public OnvifPTZEndpoint(Uri uri, DeviceAccessCredentials accessCredentials) : base(uri, accessCredentials)
    { }

    /// <summary>
    /// Both flags default to true, so a call with only the token asks to halt pan-tilt and zoom
    /// together. Nothing is returned; the call ends once StopMessage.ParseResponse has read the
    /// reply.
    /// </summary>
    public void Stop(string profileToken, bool panTilt = true, bool zoom = true)
    {
        var request = StopMessage.BuildRequest(profileToken, panTilt, zoom);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        StopMessage.ParseResponse(response);
    }

    /// <summary>
    /// Asynchronous twin of Stop. ConfigureAwait(false) lets the reply parsing continue on any
    /// thread instead of the caller's synchronization context.
    /// </summary>
    public async Task StopAsync(string profileToken, bool panTilt = true, bool zoom = true)
    {
        var request = StopMessage.BuildRequest(profileToken, panTilt, zoom);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        StopMessage.ParseResponse(response);
    }

    /// <summary>
    /// Returns the status the device reports for the given profile token, read from the reply by
    /// GetStatusMessage.
    /// </summary>
    public PTZStatus GetStatus(string profileToken)
    {
        var request = GetStatusMessage.BuildRequest(profileToken);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        return GetStatusMessage.ParseResponse(response);
    }

    public async Task<PTZStatus> GetStatusAsync(string profileToken)
    {
        var request = GetStatusMessage.BuildRequest(profileToken);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        return GetStatusMessage.ParseResponse(response);
    }

    /// <summary>
    /// Takes a configuration token rather than the profile token that the other calls here take.
    /// </summary>
    public PTZConfigurationOptions GetConfigurationOptions(string configurationToken)
    {
        var request = GetConfigurationOptionsMessage.BuildRequest(configurationToken);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        return GetConfigurationOptionsMessage.ParseResponse(response);
    }

    public async Task<PTZConfigurationOptions> GetConfigurationOptionsAsync(string configurationToken)
    {
        var request = GetConfigurationOptionsMessage.BuildRequest(configurationToken);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        return GetConfigurationOptionsMessage.ParseResponse(response);
    }

    /// <summary>
    /// Every position and speed argument is optional. A null is handed to AbsoluteMoveMessage
    /// unchanged, so what the request holds for an omitted axis is decided there.
    /// </summary>
    public void AbsoluteMove(
        string profileToken, PanTilt? panTilt = null, Zoom? zoom = null,
        PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null)
    {
        var request = AbsoluteMoveMessage.BuildRequest(profileToken, panTilt, zoom, panTiltSpeed, zoomSpeed);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        AbsoluteMoveMessage.ParseResponse(response);
    }

    public async Task AbsoluteMoveAsync(
        string profileToken, PanTilt? panTilt = null, Zoom? zoom = null,
        PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null)
    {
        var request = AbsoluteMoveMessage.BuildRequest(profileToken, panTilt, zoom, panTiltSpeed, zoomSpeed);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        AbsoluteMoveMessage.ParseResponse(response);
    }

    /// <summary>
    /// Same argument shape and flow as AbsoluteMove; only the message class that builds and reads
    /// the messages differs.
    /// </summary>
    public void RelativeMove(
        string profileToken, PanTilt? panTilt = null, Zoom? zoom = null,
        PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null)
    {
        var request = RelativeMoveMessage.BuildRequest(profileToken, panTilt, zoom, panTiltSpeed, zoomSpeed);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        RelativeMoveMessage.ParseResponse(response);
    }

    public async Task RelativeMoveAsync(
        string profileToken, PanTilt? panTilt = null, Zoom? zoom = null,
        PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null)
    {
        var request = RelativeMoveMessage.BuildRequest(profileToken, panTilt, zoom, panTiltSpeed, zoomSpeed);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        RelativeMoveMessage.ParseResponse(response);
    }

    /// <summary>
    /// Takes only speeds and an optional timeout, which ContinuousMoveMessage puts into the
    /// request. This timeout is separate from SendRequestOptions, which bounds the HTTP exchange
    /// itself.
    /// </summary>
    public void ContinuousMove(
        string profileToken, PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null, TimeSpan? timeout = null)
    {
        var request = ContinuousMoveMessage.BuildRequest(profileToken, panTiltSpeed, zoomSpeed, timeout);
        AccessCredentials.Authorize(request);
        var response = SOAP.SendRequest(Uri, request, SendRequestOptions);
        ContinuousMoveMessage.ParseResponse(response);
    }

    /// <summary>
    /// Asynchronous twin of ContinuousMove with the same build, authorize, send and parse order.
    /// </summary>
    public async Task ContinuousMoveAsync(
        string profileToken, PanTilt? panTiltSpeed = null, Zoom? zoomSpeed = null, TimeSpan? timeout = null)
    {
        var request = ContinuousMoveMessage.BuildRequest(profileToken, panTiltSpeed, zoomSpeed, timeout);
        AccessCredentials.Authorize(request);
        var response = await SOAP.SendRequestAsync(Uri, request, SendRequestOptions).ConfigureAwait(false);
        ContinuousMoveMessage.ParseResponse(response);
    }
}
