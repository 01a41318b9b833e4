/*
 * Incrementally splits the start of an HTTP request into CRLF-terminated ASCII lines across
 * arbitrary buffer boundaries. Partial lines accumulate in a builder between calls. A CR arriving
 * as the last byte of a buffer is remembered, so its LF can be matched in the next buffer. The
 * first empty line ends the header block. Feed then returns true, sets IsFeeding, and exposes the
 * unconsumed rest of that buffer as Content, which is the start of the body. For "GET /
 * HTTP/1.1\r\nHost: a\r\n\r\nxy" the lines are the request line and "Host: a", and Content holds
 * "xy".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dalledor.Http.Net.Implementation
{
    internal sealed class HttpRequestParser
    {
        private readonly StringBuilder _builder;
        private readonly List<string> _headers;
        
        /// <summary>
        /// True when the previous buffer ended in CR, so a leading LF in the next buffer completes
        /// that line break.
        /// </summary>
        private bool _pendingEndLine;

        /// <summary>
        /// Becomes true when the blank line ending the headers is seen, and stays true afterwards.
        /// </summary>
        public bool IsFeeding { get; private set; }

        public IReadOnlyList<string> Headers
        {
            get { return _headers; }
        }

        /// <summary>
        /// A view into the caller's buffer. It is only valid until that buffer is reused by the
        /// next receive.
        /// </summary>
        public ArraySegment<byte> Content { get; private set; }
        

        public HttpRequestParser()
        {
            IsFeeding = false;

            _builder = new StringBuilder();
            _headers = new List<string>();
        }

        /// <summary>
        /// An empty builder at a line break means a blank line, the end of headers. The false
        /// result signals that to Feed.
        /// </summary>
        private bool AppendParsedLine()
        {
            if (_builder.Length == 0)
            {
                return false;
            }

            _headers.Add(_builder.ToString());
            _builder.Clear();

            return true;
        }

        /// <summary>
        /// Takes bytes from the segment's offset up to position as an ASCII string, then advances
        /// past them plus skip bytes. For offset 0, count 10, position 4 and skip 2, it returns
        /// bytes 0 to 3 and leaves offset 6, count 4.
        /// </summary>
        private static string CutString(ref ArraySegment<byte> segment, int position, int skip = 0)
        {
            var count = position - segment.Offset;
            var str = Encoding.ASCII.GetString(segment.Array, segment.Offset, count);
            segment = new ArraySegment<byte>(
                segment.Array,
                segment.Offset + count + skip,
                segment.Count - count - skip);

            return str;
        }

        public bool Feed(ArraySegment<byte> segment)
        {
            // Resolves a CR left over from the previous buffer before scanning the new one.
            if (_pendingEndLine && (segment.Count > 0))
            {
                if (segment.Array[segment.Offset] == 0x0A)
                {                    
                    segment = new ArraySegment<byte>(segment.Array, segment.Offset + 1, segment.Count - 1);

                    // The empty-line check is done here too, because a header block can end
                    // exactly on a buffer boundary.
                    if (!AppendParsedLine())
                    {
                        Content = segment;
                        return IsFeeding = true;
                    }
                }
                _pendingEndLine = false;
            }

            while (segment.Count > 0)
            {
                // Array.IndexOf searches only within the segment's window of the shared array.
                var position = Array.IndexOf(segment.Array, (byte) 0x0D, segment.Offset, segment.Count);

                if (position >= 0)
                {
                    // The byte after CR must lie inside this segment before it can be inspected.
                    if ((position + 1) < (segment.Offset + segment.Count))
                    {
                        // A CRLF ends a line. The CR and LF bytes are skipped, and the text before
                        // them is completed.
                        if (segment.Array[position + 1] == 0x0A)
                        {
                            // request first line or header is parsed
                            _builder.Append(CutString(ref segment, position, 2));
                            if (!AppendParsedLine())
                            {
                                Content = segment;
                                return IsFeeding = true;
                            }
                        }
                        else
                        {
                            // invalid line break, leave char 0x0D to append at end of buffer
                            _builder.Append(CutString(ref segment, position + 1, 0));
                        }                        
                    }
                    else
                    {
                        // 0x0D character is last letter, and trailing character is unknown
                        _builder.Append(CutString(ref segment, position, 1));
                        _pendingEndLine = true;
                        return false;
                    }
                }
                else
                {
                    // No CR remains, so the whole rest is a partial line kept in the builder for
                    // the next call.
                    _builder.Append(Encoding.ASCII.GetString(segment.Array, segment.Offset, segment.Count));
                    break;
                }
            }

            return false;
        }
    }
}
