/*
 * Sends a prepared WebRequest, reads the whole response as text and deserializes that text as JSON
 * into T with a default Json.NET serializer. The request and the response are logged at debug
 * level. Post blocks and PostAsync awaits. Both abort the request when the token is cancelled, and
 * both check the token again after the response arrives. The response, its stream and the readers
 * are disposed in reverse order of creation, even when deserialization throws.
 */
#region

using Dalledor;
using Dalledor.Diagnostics.Logs;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace CarControl.Plugins.Api
{
    public static class WebRequestHelper
    {
        /// <summary>
        /// One logger is shared by both methods and created once for the type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(WebRequestHelper));

        public static T Post<T>(WebRequest request, CancellationToken cancellationToken)
        {
            Verify.Argument.IsNotNull(request, "request");

            // The request is logged before it is sent, so it is recorded even if GetResponse then
            // fails.
            LogRequest(request);
            // Registering Abort makes a pending GetResponse end early on cancellation, and the
            // blocked call then throws. Disposing the registration after the body is read stops a
            // late cancel from aborting a finished request.
            using (cancellationToken.Register(() => { request.Abort(); }))
            {
                using (var response = request.GetResponse())
                {
                    using (var streamResponse = response.GetResponseStream())
                    {
                        using (var stream = new StreamReader(streamResponse))
                        {
                            // If the token fired after the response came back, this throws
                            // OperationCanceledException before any of the body is read.
                            cancellationToken.ThrowIfCancellationRequested();

                            var body = stream.ReadToEnd();
                            LogResponse(response, body);

                            // The body was read into a string first so that the same text can be
                            // logged and then parsed.
                            using (var sr = new StringReader(body))
                            using (var jsonTextReader = new JsonTextReader(sr))
                                return JsonSerializer.Create().Deserialize<T>(jsonTextReader);
                        }
                    }
                }
            }
        }

        public static async Task<T> PostAsync<T>(WebRequest request, CancellationToken cancellationToken)
        {
            Verify.Argument.IsNotNull(request, "request");

            LogRequest(request);
            // The response task starts before the registration exists. A token that is already
            // cancelled still aborts it, because Register runs the callback at once in that case.
            var responseTask = request.GetResponseAsync();

            using (cancellationToken.Register(() => { request.Abort(); }))
            {
                using (var response = await responseTask.ConfigureAwait(false))
                {
                    using (var streamResponse = response.GetResponseStream())
                    {
                        using (var stream = new StreamReader(streamResponse))
                        {
                            // As in Post, a cancel that lands after the response arrives stops the
                            // work here, before the body is read.
                            cancellationToken.ThrowIfCancellationRequested();

                            var body = await stream.ReadToEndAsync().ConfigureAwait(false);
                            LogResponse(response, body);

                            using (var sr = new StringReader(body))
                            using (var jsonTextReader = new JsonTextReader(sr))
                                return JsonSerializer.Create().Deserialize<T>(jsonTextReader);
                        }
                    }
                }
            }
        }

        private static void LogRequest(WebRequest request)
        {
            Log.Debug(
                $"{nameof(WebRequestHelper)}.{nameof(Post)}(): Request info: Method: {request.Method}, URI: {request.RequestUri}, " +
                $"Headers: {request.Headers}");
        }

        private static void LogResponse(WebResponse response, string body)
        {
            // Only HTTP responses are logged, with method, URI and status. Other WebResponse types
            // produce no log line, and the body argument is not written.
            if (response is HttpWebResponse httpWebResponse)
                Log.Debug(
                    $"{nameof(WebRequestHelper)}.{nameof(Post)}(): Response info: Method: {httpWebResponse.Method}, URI: {httpWebResponse.ResponseUri}, " +
                    $"Status: {httpWebResponse.StatusCode}");
        }
    }
}
