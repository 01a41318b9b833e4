/*
 * Immutable view of a parsed response: protocol, version, status code and text, headers, and the
 * body stream. Entity is null when there was no body.
 */
using System;
using System.IO;

namespace Dalledor.Video.IPConf
{
    class RtspResponse
    {
        public RtspResponse(string protocol,
            Version protocolVersion,
            int statusCode,
            string statusDescription,
            RtspResponseHeaders headers,
            Stream entity)
        {
            Protocol = protocol;
            ProtocolVersion = protocolVersion;
            StatusCode = statusCode;
            StatusDescription = statusDescription;
            Headers = headers;
            Entity = entity;
        }

        public string Protocol { get; }
        public Version ProtocolVersion { get; }
        public int StatusCode { get; }
        public string StatusDescription { get; }
        public RtspResponseHeaders Headers { get; }
        public Stream Entity { get; }
    }
}
