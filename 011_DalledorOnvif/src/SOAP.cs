/*
 * Posts a serialized SOAP request over HTTP and returns the reply as an XDocument, through
 * matching synchronous and asynchronous paths. The request is serialized into memory once and
 * written again for each attempt. Each attempt gets only what is left of one overall time budget,
 * which is five seconds unless the options set another. A reply is checked for a SOAP fault. An
 * HTTP error whose body holds a fault, or whose status is 401, becomes a SoapException at once,
 * with no retry. Other web errors are retried until the attempts run out.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Dalledor.Onvif;

static class SOAP
{
    private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(5.0);

    private static HttpWebRequest PrepareRequest(Uri uri)
    {
        var http = WebRequest.CreateHttp(uri);
        // Turning off Expect 100-continue sends the body together with the headers instead of
        // waiting for an interim server reply.
        http.ServicePoint.Expect100Continue = false;
        http.Method = "POST";
        http.ContentType = "application/soap+xml; charset=\"utf-8\"";
        return http;
    }

    /// <summary>
    /// Returns null when the error carries no response, or when a response without a parsable fault
    /// is not a 401. Callers treat that case as retryable.
    /// </summary>
    private static SoapException? TryGetSoapException(WebException exc)
    {
        // The using disposes the error response on every path, including the ones that return
        // null.
        using var response = (HttpWebResponse?)exc.Response;
        if (response is not null)
        {
            using var stream = response.GetResponseStream();
            XDocument? resultXdoc = null;
            try
            {
                resultXdoc = XDocument.Load(stream);
            }
            catch
            {
                // A body that is not XML cannot hold a fault, so the error is treated as
                // transport-level unless it is a 401 (below).
            }

            if (resultXdoc is not null)
            {
                var fault = SoapFaultMessage.TryExtract(resultXdoc);
                if (fault is not null)
                {
                    // A 401 whose fault has no subcode is reported as the generic NotAuthorized
                    // fault. Any other fault is kept as the device sent it, for example a 500
                    // reply carrying a fault with a subcode.
                    return response.StatusCode == HttpStatusCode.Unauthorized
                        && fault.Code?.Subcode is null
                        ? new SoapException(GenericFaults.NotAuthorized, GenericFaults.NotAuthorized.Reason, exc)
                        : new SoapException(fault, fault.Reason ?? "", exc);
                }
            }

            // A 401 whose body held no parsable fault still maps to NotAuthorized.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return new SoapException(GenericFaults.NotAuthorized, GenericFaults.NotAuthorized.Reason, exc);
            }
        }
        return null;
    }

    /// <summary>
    /// Also runs on replies that came back without an HTTP error, so a fault body in such a reply
    /// is still thrown.
    /// </summary>
    static void CheckFault(XDocument xdoc)
    {
        var fault = SoapFaultMessage.TryExtract(xdoc);
        if (fault is not null)
        {
            throw new SoapException(fault);
        }
    }

    public static XDocument SendRequest(Uri uri, XDocument request, SoapSendRequestOptions? options = null)
    {
        Verify.Argument.IsNotNull(uri, nameof(uri));
        Verify.Argument.IsNotNull(request, nameof(request));

        // The stopwatch starts before serialization, so serialization time also counts against the
        // timeout.
        var sw = Stopwatch.StartNew();
        var timeout = options?.Timeout ?? DefaultTimeout;

        // Holding the bytes in memory gives an exact ContentLength and lets every retry resend the
        // same body.
        using var reqStream = new MemoryStream(4096);
        request.Serialize(reqStream);

        // RetryCount is the total number of attempts, not the number of extra ones. The default of
        // 1 means a single try, and a value of 0 or less skips the loop and throws
        // TimeoutException at once.
        var attempts = options?.RetryCount ?? 1;
        while (attempts-- > 0)
        {
            // Example: with a 5 s budget and a first attempt that fails after 3.2 s, the second
            // attempt gets about 1800 ms for both timeouts. The cast truncates any fraction.
            var remainringMs = (int)(timeout - sw.Elapsed).TotalMilliseconds;
            if (remainringMs <= 0)
            {
                break;
            }
            // A fresh HttpWebRequest is created per attempt because one instance cannot be sent
            // twice.
            var http = PrepareRequest(uri);
            http.ContentLength = reqStream.Length;
            http.ReadWriteTimeout = remainringMs;
            http.Timeout = remainringMs;

            try
            {
                using (var output = http.GetRequestStream())
                {
                    reqStream.WriteTo(output);
                }
                // GetResponse throws WebException for HTTP error statuses, and that is how fault
                // bodies on error replies reach TryGetSoapException.
                using var response = http.GetResponse();
                using var stream = response.GetResponseStream();
                var xdoc = XDocument.Load(stream);
                CheckFault(xdoc);
                return xdoc;
            }
            catch (WebException e)
            {
                var soapException = TryGetSoapException(e);
                if (soapException is not null)
                {
                    throw soapException;
                }
                else if (attempts == 0)
                {
                    // The loop test has already decremented attempts, so zero here means this was
                    // the last attempt. A bare throw keeps the original WebException and its stack
                    // trace.
                    throw;
                }
            }
        }

        // Reached only when the time budget ran out before an attempt could start, or when no
        // attempts were allowed.
        throw new TimeoutException();
    }

    /// <summary>
    /// Same flow as SendRequest. Only opening the request stream and getting the response are
    /// awaited; writing the body, loading the XML and reading an error body run synchronously.
    /// </summary>
    public static async Task<XDocument> SendRequestAsync(Uri uri, XDocument request, SoapSendRequestOptions? options = null)
    {
        Verify.Argument.IsNotNull(uri, nameof(uri));
        Verify.Argument.IsNotNull(request, nameof(request));

        var sw = Stopwatch.StartNew();
        var timeout = options?.Timeout ?? DefaultTimeout;

        using var reqStream = new MemoryStream(4096);
        request.Serialize(reqStream);

        var attempts = options?.RetryCount ?? 1;
        while (attempts-- > 0)
        {
            var remainringMs = (int)(timeout - sw.Elapsed).TotalMilliseconds;
            if (remainringMs <= 0)
            {
                break;
            }
            var http = PrepareRequest(uri);
            http.ContentLength = reqStream.Length;
            http.ReadWriteTimeout = remainringMs;
            http.Timeout = remainringMs;

            try
            {
                using (var output = await http.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    reqStream.WriteTo(output);
                }
                using var response = await http.GetResponseAsync().ConfigureAwait(false);
                using var stream = response.GetResponseStream();
                var xdoc = XDocument.Load(stream);
                CheckFault(xdoc);
                return xdoc;
            }
            catch (WebException e)
            {
                var soapException = TryGetSoapException(e);
                if (soapException is not null)
                {
                    throw soapException;
                }
                else if (attempts == 0)
                {
                    throw;
                }
            }
        }

        throw new TimeoutException();
    }
}
