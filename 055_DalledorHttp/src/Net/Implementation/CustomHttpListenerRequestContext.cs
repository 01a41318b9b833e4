/*
 * Bundles the raw header lines produced by the request parser, with the request line first,
 * together with the stream that will carry the request body.
 */
using System.Collections.Generic;
using System.IO;

namespace Dalledor.Http.Net.Implementation
{
    internal sealed class CustomHttpListenerRequestContext
    {
        public IReadOnlyList<string> Headers { get; }

        public Stream Stream { get; }

        public CustomHttpListenerRequestContext(IReadOnlyList<string> headers, Stream stream)
        {
            Verify.Argument.IsNotNull(headers, nameof(headers));

            Headers = headers;
            Stream = stream;
        }        
    }
}
