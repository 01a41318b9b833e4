/*
 * Collects one CRLF-terminated line from byte chunks that may split it anywhere. LineState decodes
 * bytes as ASCII into a StringBuilder held by ParserSharedResources, so several line states can
 * share one decoder, builder and char buffer. Complete empties the builder and resets the decoder
 * so the next line starts clean.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    internal sealed class LineState
    {
        public LineState(ParserSharedResources resources)
        {
            Resources = resources;
        }

        private ParserSharedResources Resources { get; }

        /// <summary>
        /// Consumes bytes up to the end of the current line and returns the unconsumed rest, or an
        /// empty segment when the chunk ends first; IsCompleted tells the two empty cases apart. A
        /// CR as the last byte sets _gotR, so that an LF at the start of the next chunk finishes
        /// the line. Feeding 'OK\r' then '\nX' yields Result 'OK' and returns a segment holding
        /// 'X'.
        /// </summary>
        public ArraySegment<byte> Feed(ArraySegment<byte> data)
        {
            var array = data.Array;
            var endOffset = data.Offset + data.Count;
            for (var offset = data.Offset; offset < endOffset; ++offset)
            {
                if (array[offset] == 0x0D)
                {
                    if (offset == endOffset - 1)
                    {
                        _gotR = true;
                        if (offset > data.Offset)
                            Append(new ArraySegment<byte>(array, data.Offset, offset - data.Offset));
                        return new ArraySegment<byte>();
                    }
                    else if (array[offset + 1] == 0x0A)
                    {
                        // The CR and LF themselves are never appended, so Result carries no line
                        // ending.
                        Append(new ArraySegment<byte>(array, data.Offset, offset - data.Offset));
                        Complete();
                        var nextOffset = offset + 2;
                        var remainingLength = data.Count - (nextOffset - data.Offset);
                        if (remainingLength <= 0)
                            return new ArraySegment<byte>();
                        return new ArraySegment<byte>(array, nextOffset, remainingLength);
                    }
                }

                if (_gotR)
                {
                    _gotR = false;
                    if (offset == data.Offset && array[offset] == 0x0A)
                    {
                        Complete();
                        var nextOffset = offset + 1;
                        var remainingLength = data.Count - (nextOffset - data.Offset);
                        if (remainingLength <= 0)
                            return new ArraySegment<byte>();
                        return new ArraySegment<byte>(array, nextOffset, remainingLength);
                    }
                }
            }

            Append(data);
            return new ArraySegment<byte>();
        }

        private void Append(ArraySegment<byte> data)
        {
            // The char count comes first so the shared buffer is large enough before GetChars
            // writes into it.
            var charCountMax = Resources.Decoder.GetCharCount(data.Array, data.Offset, data.Count, false);
            var chars = Resources.GetCharBuffer(charCountMax);
            var charCount = Resources.Decoder.GetChars(data.Array, data.Offset, data.Count, chars, 0);
            Resources.StringBuilder.Append(chars, 0, charCount);
        }

        private void Complete()
        {
            Result = Resources.StringBuilder.ToString();
            Resources.StringBuilder.Clear();
            Resources.Decoder.Reset();
            IsCompleted = true;
        }

        private static readonly char[] CRLF = new char[] {'\r', '\n'};

        public bool IsCompleted { get; private set; }
        public string Result { get; private set; }

        private bool _gotR;
    }

    internal sealed class ParserSharedResources
    {
        public ParserSharedResources()
        {
            Decoder = Encoding.ASCII.GetDecoder();
            StringBuilder = new StringBuilder();
        }

        public Decoder Decoder { get; }
        public StringBuilder StringBuilder { get; }

        /// <summary>
        /// Grows only, to at least 1024 chars, and returns the same array each time, so its
        /// contents hold only until the next Append.
        /// </summary>
        public char[] GetCharBuffer(int minLength)
        {
            if (_charBuffer == null || _charBuffer.Length < minLength)
            {
                if (minLength < 1024)
                    minLength = 1024;
                _charBuffer = new char[minLength];
            }

            return _charBuffer;
        }

        private char[] _charBuffer;
    }
}
