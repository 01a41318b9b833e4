using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg;

/// <summary>Представляет реализацию интерфейса <see cref="IOContextCallbacks"/>, который записывает данные в интерфейс <see cref="IBufferWriter{T}"/>. Этот класс не может быть унаследован.</summary>
public sealed class BufferWriterIOContextCallbacks : IOContextCallbacks
{
    /// <summary>Возвращает интерфейс записи в буфер.</summary>
    private IBufferWriter<byte> BufferWriter { get; }

    public unsafe BufferWriterIOContextCallbacks(IBufferWriter<byte> bufferWriter)
    {
        Verify.Argument.IsNotNull(bufferWriter, nameof(bufferWriter));

        BufferWriter = bufferWriter;
        write_packet_callback = WritePacket;
    }

    /// <summary>
    /// Only writing is forwarded here; this type supplies no read or seek entry point.
    /// </summary>
    private static unsafe int WritePacket(void* opaque, byte* buf, int buf_size)
    {
        // Валидация параметров
        var callbacks = ThisFromOpaque<BufferWriterIOContextCallbacks>(opaque);
        if (callbacks is null || callbacks.IsDisposed)
        {
            return -1;
        }

        return WriteCore(callbacks, buf, buf_size);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe int WriteCore(BufferWriterIOContextCallbacks callbacks, byte* buf, int buf_size)
    {
        // Запрашиваем буфер на устройстве хранения
        var span = callbacks.BufferWriter.GetSpan(buf_size);
        // GetSpan may return more than requested; trimming keeps the copy and Advance to exactly
        // buf_size.
        if (span.Length > buf_size)
        {
            span = span.Slice(0, buf_size);
        }

        // Непосредственна запись
        new ReadOnlySpan<byte>(buf, buf_size).CopyTo(span);
        // Advance commits the bytes just copied, so it must follow the copy; the full buf_size is
        // always reported as written.
        callbacks.BufferWriter.Advance(buf_size);

        // Сообщаем о кол-ве записанных байтов
        return buf_size;
    }
}
