/*
 * Assembles a request head in the text form shared by HTTP and RTSP: a request line followed by
 * header lines. Headers are kept in insertion order and may repeat. Name lookups are exact and
 * case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dalledor.Video.IPConf
{
    class RequestBuilder
    {
        private const string CRLF = "\r\n";
        private readonly List<RequestHeader> _headers;

        public string Protocol { get; set; }
        public string ProtocolVersion { get; set; }
        public string Method { get; set; }
        public string Uri { get; set; }

        /// <summary>
        /// Returns the first header with this name, or null.
        /// </summary>
        public RequestHeader GetHeader(string name)
            => _headers.FirstOrDefault(h => h.Name == name);

        public IEnumerable<RequestHeader> GetHeaders(string name)
            => _headers.Where(h => h.Name == name);

        /// <summary>
        /// Reuses the first header with this name, or appends a new one at the end. A null value
        /// leaves an existing header's value unchanged.
        /// </summary>
        public RequestHeader GetOrAddHeader(string name, string value = null)
        {
            var header = _headers.FirstOrDefault(h => h.Name == name);
            if (header == null)
            {
                header = new RequestHeader(name);
                _headers.Add(header);
            }
            if (value != null) header.Value = value;
            return header;
        }

        /// <summary>
        /// Always appends, so calling it twice with the same name sends two headers.
        /// </summary>
        public RequestHeader AddHeader(string name, string value = null)
        {
            var header = new RequestHeader(name);
            if (value != null) header.Value = value;
            _headers.Add(header);
            return header;
        }

        /// <summary>
        /// Removes every header with this name, not just the first.
        /// </summary>
        public void RemoveHeader(string name)
        {
            _headers.RemoveAll(h => h.Name == name);
        }

        public RequestBuilder()
        {
            _headers = new List<RequestHeader>();
        }

        public string Build()
        {
            var sb = new StringBuilder();
            sb = new StringBuilder();
            sb.Append(Method);
            sb.Append(' ');
            sb.Append(Uri);
            sb.Append(' ');
            sb.Append(Protocol);
            sb.Append('/');
            sb.Append(ProtocolVersion);
            sb.Append(CRLF);
            foreach (var h in _headers)
            {
                sb.Append(h.Name);
                sb.Append(": ");
                sb.Append(h.Value);
                sb.Append(CRLF);
            }
            sb.Append(CRLF);
            return sb.ToString();
        }
    }
}
