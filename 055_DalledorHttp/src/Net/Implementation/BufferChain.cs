using System;

namespace Dalledor.Http.Net.Implementation
{
   /// <summary>
   /// Предоставляет последовательность буферов.
   /// </summary>
   internal class BufferChain
   {
      #region BufferChainEntry

      /// <summary>
      /// Предоставляет элемент последовательности буферов.
      /// </summary>
      private class BufferChainEntry
      {
         /// <summary>
         /// Создает новый экземпляр класса <see cref="BufferChainEntry"/>.
         /// </summary>
         public BufferChainEntry(int capacity = EntryCapacity)
         {
            Buffer = new byte[capacity];
         }

         /// <summary>
         /// Возвращает буфер.
         /// </summary>
         /// <value>Буфер.</value>
         public byte[] Buffer { get; }

         /// <summary>
         /// Возвращает или задает смещение свободного блока.
         /// </summary>
         /// <value>Смещение свободного блока.</value>
         public int Offset { get; set; }

         /// <summary>
         /// Возвращает или задает размер свободного блока.
         /// </summary>
         /// <value>Размер свободного блока.</value>
         public int Count { get; set; }

         /// <summary>
         /// Возвращает размер свободного места в буфере.
         /// </summary>
         /// <value>Размер свободного места.</value>
         public int Free
         {
            get { return Buffer.Length - (Offset + Count); }
         }

         /// <summary>
         /// Возвращает или задает следующий элемент.
         /// </summary>
         /// <value>Следующий элемент.</value>
         public BufferChainEntry Next { get; set; }
      }

      #endregion

      private const int EntryCapacity = 4096;

      private BufferChainEntry _first;
      private BufferChainEntry _last;

      /// <summary>
      /// Копирует буфер.
      /// </summary>
      /// <param name="buffer">Буфер для копирования.</param>
      public void Write(ArraySegment<byte> buffer)
      {
         while (buffer.Count > 0)
         {
            var last = _last;
            if (last == null)
            {
               last = _last = _first = new BufferChainEntry(buffer.Count);
            }

            var free = last.Free;
            if (free == 0)
            {
               last = new BufferChainEntry(buffer.Count);
               _last.Next = last;
               _last = last;

               free = last.Free;
            }

            var count = System.Math.Min(free, buffer.Count);
            Array.Copy(buffer.Array, buffer.Offset, last.Buffer, last.Offset + last.Count, count);
            last.Count += count;
            buffer = new ArraySegment<byte>(buffer.Array, buffer.Offset + count, buffer.Count - count);
         }
      }

      /// <summary>
      /// Считывает указнное количество байт.
      /// </summary>
      /// <param name="buffer">Буфер.</param>
      /// <param name="offset">Смещение.</param>
      /// <param name="count">Количество байт для считывания.</param>
      /// <returns>Количество считанных байт.</returns>
      public int Read(byte[] buffer, int offset, int count)
      {
         var result = 0;
         while (count > 0)
         {
            if (_first == null)
            {
               return result;
            }

            var copy = System.Math.Min(_first.Count, count);
            Array.Copy(_first.Buffer, _first.Offset, buffer, offset, copy);
            _first.Count -= copy;
            _first.Offset += copy;

            count -= copy;
            offset += copy;
            result += copy;

            if (_first.Count == 0)
            {
               _first = _first.Next;
               if (_first == null)
               {
                  _last = null;
                  return result;
               }
            }
         }

         return result;
      }
   }
}
