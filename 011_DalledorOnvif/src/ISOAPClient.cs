using System;
using System.Threading.Tasks;

namespace Dalledor.Onvif;

/// <summary>
/// SOAP message exchange through HTTP, where the body of the HTTP request and response is a SOAP message.
/// </summary>
/// <typeparam name="T">The SOAP message type.</typeparam>
/// <remarks>
/// Implementations should not throw exceptions unless a protocol error occurs.
/// </remarks>
interface ISOAPClient<T>
{
    /// <summary>
    /// Sends a request message and returns the response message.
    /// </summary>
    /// <param name="uri">The service endpoint.</param>
    /// <param name="request">The request message.</param>
    /// <param name="options">The options.</param>
    /// <returns>The response message.</returns>
    T SendRequest(Uri uri, T request, SoapSendRequestOptions options = default);

    /// <summary>
    /// The asynchronous version of the <see cref="SendRequest(Uri, T, SoapSendRequestOptions)"/> method.
    /// </summary>
    /// <param name="uri">The service endpoint.</param>
    /// <param name="request">The request message.</param>
    /// <param name="options">The options.</param>
    /// <returns>The task instance.</returns>
    Task<T> SendRequestAsync(Uri uri, T request, SoapSendRequestOptions options = default);
}
