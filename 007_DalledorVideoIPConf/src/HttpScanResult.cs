using System;
using System.Net;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Holds a result of HTTP request.
    /// </summary>
    public class HttpScanResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpScanResult" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="exception" />
        /// is <see langword="null" />.
        /// </exception>
        public static HttpScanResult FromException(Exception exception)
        {
            // Marks the request as failed. Scanners that come later treat a non-null Exception as
            // "no HTTP service".
            Verify.Argument.IsNotNull(exception, nameof(exception));
            return new HttpScanResult(exception);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpScanResult" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="response" />
        /// is <see langword="null" />.
        /// </exception>
        public static HttpScanResult FromResponse(WebResponse response)
        {
            // Only records success. No part of the response is kept, so the caller may dispose it
            // afterwards.
            Verify.Argument.IsNotNull(response, nameof(response));
            return new HttpScanResult(response);
        }

        private HttpScanResult(Exception exception)
        {
            Exception = exception;
        }

        private HttpScanResult(WebResponse response)
        {}

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public Exception Exception { get; }
    }
}
