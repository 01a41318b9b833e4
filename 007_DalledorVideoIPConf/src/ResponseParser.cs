/*
 * Incrementally parses a response received in arbitrary byte chunks. It reads the status line
 * first, then header lines until an empty line, then a body of exactly Content-Length bytes.
 * IsCompleted becomes true at the end of the headers when there is no body, or when the body is
 * full. GetResult may be called only after that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Dalledor.Video.IPConf
{
    sealed class ResponseParser
    {
        /// <summary>
        /// One set of resources is passed to every line parser this instance creates.
        /// </summary>
        private readonly ParserSharedResources _resources;
        private string _statusLine;
        private Dictionary<string, List<string>> _headers;
        /// <summary>
        /// Holds the line being read across Feed calls, so a line split between chunks is joined;
        /// it is null between lines.
        /// </summary>
        private LineState _currentLine;
        /// <summary>
        /// This stays 0 unless a usable Content-Length header is found.
        /// </summary>
        private int ContentLength { get; set; }
        private int RemainingContentLength { get; set; }
        private MemoryStream _body;

        public ResponseParser()
        {
            _resources = new ParserSharedResources();
        }

        public void Feed(ArraySegment<byte> data)
        {
            // Each pass either finishes one line or writes body bytes. The segment returned by the
            // line parser becomes the data still to parse.
            while (data.Count > 0)
            {
                if (_body != null)
                {
                    // The body never takes more than the bytes still expected. Example: 10
                    // remaining and 4 fed writes 4, leaving 6.
                    var chunk = System.Math.Min(RemainingContentLength, data.Count);
                    _body.Write(data.Array, data.Offset, chunk);
                    RemainingContentLength -= chunk;
                    if (RemainingContentLength == 0)
                    {
                        IsCompleted = true;
                        break;
                    }
                    break;
                }
                if (_currentLine == null)
                {
                    _currentLine = new LineState(_resources);
                }
                data = _currentLine.Feed(data);
                if (_currentLine.IsCompleted)
                {
                    // The first completed line is always treated as the status line, and every
                    // later non-empty line as a header.
                    if (_statusLine == null)
                    {
                        _statusLine = _currentLine.Result;
                    }
                    else if (_currentLine.Result.Length == 0)
                    {
                        // An empty line ends the headers. With no usable Content-Length the
                        // response is complete at once and has no body.
                        CalculateContentLength();
                        if (ContentLength == 0)
                        {
                            IsCompleted = true;
                            break;
                        }
                        _body = new MemoryStream();
                    }
                    else
                    {
                        AddHeader(_currentLine.Result);
                    }                    
                    _currentLine = null;
                }
            }
        }

        /// <summary>
        /// Expects "Name: value" and takes the value from two characters after the first colon.
        /// Repeated names collect all their values in arrival order, and name lookups ignore case.
        /// </summary>
        private void AddHeader(string header)
        {
            var i = header.IndexOf(':');
            var name = header.Substring(0, i);
            var value = header.Substring(i + 2);
            if (_headers == null) _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            if (!_headers.TryGetValue(name, out var list))
            {
                list = new List<string>();
                _headers.Add(name, list);
            }
            list.Add(value);
        }

        /// <summary>
        /// Content-Length is used only if it appears exactly once, parses as an invariant integer
        /// and is not negative. Otherwise the length stays 0.
        /// </summary>
        private void CalculateContentLength()
        {
            if (_headers == null) return;
            if (!_headers.TryGetValue("Content-Length", out var header)) return;
            if (header.Count != 1) return;
            if (!int.TryParse(header[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)) return;
            if (value < 0) return;
            ContentLength = value;
            RemainingContentLength = value;
        }

        /// <summary>
        /// Splits the status line at the first '/' and the next two spaces. Example: "RTSP/1.0 200
        /// OK" gives "RTSP", version 1.0, 200 and "OK". Parse failures throw from Version.Parse or
        /// int.Parse.
        /// </summary>
        public RtspResponse GetResult()
        {
            Verify.State.IsTrue(IsCompleted, "Parsing is not finished.");

            // RTSP/1.0 200 OK
            var i = _statusLine.IndexOf('/');
            var j = _statusLine.IndexOf(' ', i + 1);
            var k = _statusLine.IndexOf(' ', j + 1);
            var protocol = _statusLine.Substring(0, i);
            var protocolVersionText = _statusLine.Substring(i + 1, j - i - 1);
            var statusCodeText = _statusLine.Substring(j + 1, k - j - 1);
            var statusDescription = _statusLine.Substring(k + 1);
            var protocolVersion = Version.Parse(protocolVersionText);
            var statusCode = int.Parse(statusCodeText, NumberStyles.Integer, CultureInfo.InvariantCulture);

            // The body is rewound so readers start at its first byte; it is null when there was no
            // body.
            _body?.Seek(0, SeekOrigin.Begin);

            return new RtspResponse(protocol,
                protocolVersion,
                statusCode,
                statusDescription,
                new RtspResponseHeaders(_headers),
                _body);
        }

        public bool IsCompleted
        {
            get;
            private set;
        }
    }
}
