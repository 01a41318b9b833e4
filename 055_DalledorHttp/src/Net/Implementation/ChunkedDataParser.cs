/*
 * Decodes an HTTP chunked body step by step, copying only the payload bytes into the BufferChain
 * given to the constructor. Parse reads bytes from the caller's segment and moves the segment
 * forward through the ref argument. The state fields survive between calls, so input may be split
 * at any byte, even inside a size number. After the zero-size line, bytes up to the next CR are
 * skipped and the next LF sets IsCompleted. Any bytes after that LF stay in the caller's segment.
 * Reset returns the parser to its start before it decodes another body.
 */
using System;
using System.IO;

namespace Dalledor.Http.Net.Implementation
{
   /// <summary>
   /// Парсер блоков сообщения.
   /// </summary>
   internal class ChunkedDataParser
   {
      #region State

      /// <summary>
      /// Состояния.
      /// </summary>
      private enum State
      {
         /// <summary>
         /// ParsingLength reads hex size digits, WaitingCR skips chunk-extension text after ';',
         /// ExpectingCR and ExpectingLF match the line breaks, and ReadingData copies payload
         /// bytes.
         /// </summary>
         ParsingLength = 0,
         WaitingCR,
         ExpectingCR,
         ExpectingLF,
         ReadingData
      }

      #endregion

      /// <summary>
      /// Starts at ParsingLength because that is the enum's zero value.
      /// </summary>
      private State _state;

      /// <summary>
      /// Holds the chunk size while it is being parsed, then counts down the payload bytes still to
      /// copy.
      /// </summary>
      private int _length;

      /// <summary>
      /// Set after a payload's last byte, so the next CRLF closes the chunk instead of ending its
      /// size line.
      /// </summary>
      private bool _gotData;
      /// <summary>
      /// Set once a size line of zero has ended, so the next LF marks the body as finished.
      /// </summary>
      private bool _gotZeroLength;

      /// <summary>
      /// Создает новый экземпляр класса <see cref="ChunkedDataParser"/>.
      /// </summary>
      /// <param name="bufferChain">Буфер копирования данных.</param>
      public ChunkedDataParser(BufferChain bufferChain)
      {
         Verify.Argument.IsNotNull(bufferChain, "bufferChain");
         BufferChain = bufferChain;
      }

      /// <summary>
      /// Возвращает буфер копирования данных.
      /// </summary>
      [NotNull]
      private BufferChain BufferChain { get; }

      /// <summary>
      /// Accepts upper and lower case, so 'c' and 'C' both give 12.
      /// </summary>
      private static bool TryParseHexDigit(byte @byte, out int value)
      {
         if (@byte >= (byte) '0' && @byte <= (byte) '9')
         {
            value = @byte - '0';
            return true;
         }

         if (@byte >= (byte) 'a' && @byte <= (byte) 'f')
         {
            value = (@byte - (byte) 'a') + 10;
            return true;
         }

         if (@byte >= (byte) 'A' && @byte <= (byte) 'F')
         {
            value = (@byte - (byte) 'A') + 10;
            return true;
         }

         value = -1;
         return false;
      }

      /// <summary>
      /// The caller must pass a non-empty segment; the loop in Parse checks this before each call.
      /// </summary>
      private static byte PickByte(ref ArraySegment<byte> data)
      {
         var result = data.Array[data.Offset];
         data = new ArraySegment<byte>(data.Array, data.Offset + 1, data.Count - 1);
         return result;
      }

      private void AppendData(ArraySegment<byte> data)
      {
         BufferChain.Write(data);
      }

      /// <summary>
      /// Splits off the first count bytes and leaves the rest in data.
      /// </summary>
      private static ArraySegment<byte> Splice(ref ArraySegment<byte> data, int count)
      {
         var result = new ArraySegment<byte>(data.Array, data.Offset, count);
         data = new ArraySegment<byte>(data.Array, data.Offset + count, data.Count - count);
         return result;
      }

      /// <summary>
      /// Определяет, получены ли все блоки сообщения.
      /// </summary>
      /// <value>
      /// true, если получены все блоки сообщения; иначе, false.
      /// </value>
      public bool IsCompleted { get; private set; }

      /// <summary>
      /// Сбрасывает состояние парсера.
      /// </summary>
      public void Reset()
      {
         _state = State.ParsingLength;
         _length = 0;
         _gotData = false;
         _gotZeroLength = false;
         IsCompleted = false;
      }

      /// <summary>
      /// Обрабатывает данные.
      /// </summary>
      /// <param name="data">Данные.</param>
      /// <exception cref="InvalidDataException">Неверный формат данных.</exception>
      public void Parse(ref ArraySegment<byte> data)
      {
         while (data.Count > 0)
         {
            switch (_state)
            {
               case State.ParsingLength:
                  var @byte = PickByte(ref data);
                  int digit;
                  if (TryParseHexDigit(@byte, out digit))
                  {
                     // Rejects a size larger than int.MaxValue before it is multiplied. "7FFFFFFF"
                     // is accepted as int.MaxValue, but "80000000" throws at its last digit
                     // because 0x8000000 is greater than (int.MaxValue - 0) / 16.
                     if (_length > (int.MaxValue - digit)/16)
                     {
                        throw new InvalidDataException();
                     }
                     _length = _length*16 + digit;
                  }
                  else
                  {
                     switch (@byte)
                     {
                        case (byte) '\r':
                           // A size line with no digits, just CRLF, leaves _length at 0 and is
                           // treated as the last chunk.
                           _state = State.ExpectingLF;
                           break;

                        case (byte) ';':
                           _state = State.WaitingCR;
                           break;

                        default:
                           throw new InvalidDataException();
                     }
                  }
                  break;

               case State.WaitingCR:
                  if (PickByte(ref data) == (byte) '\r')
                  {
                     _state = State.ExpectingLF;
                  }
                  // else just ignore data until see the CR
                  break;

               case State.ExpectingCR:
                  if (PickByte(ref data) != (byte) '\r')
                  {
                     throw new InvalidDataException();
                  }
                  _state = State.ExpectingLF;
                  break;

               // The same LF ends a size line, a payload and the last chunk; the two flags tell
               // these cases apart.
               case State.ExpectingLF:
                  if (PickByte(ref data) != (byte) '\n')
                  {
                     throw new InvalidDataException();
                  }

                  if (_gotZeroLength)
                  {
                     // Last chunk
                     IsCompleted = true;
                     return;
                  }

                  if (_gotData)
                  {
                     _gotData = false;
                     _state = State.ParsingLength;
                  }
                  else
                  {
                     if (_length == 0)
                     {
                        _state = State.WaitingCR;
                        _gotZeroLength = true;
                     }
                     else
                     {
                        _state = State.ReadingData;
                     }
                  }
                  break;

               case State.ReadingData:
                  // If the segment holds fewer bytes than the chunk still needs, everything
                  // available is copied. For example, 4 of 10 remaining bytes leaves _length at 6,
                  // and the state stays ReadingData for the next call.
                  var len = System.Math.Min(data.Count, _length);
                  AppendData(Splice(ref data, len));
                  _length -= len;
                  if (_length == 0)
                  {
                     _gotData = true;
                     _state = State.ExpectingCR;
                  }
                  break;
            }
         }
      }
   }
}
