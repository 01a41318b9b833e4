using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg;

/// <summary>Представляет обертку контрактов обратного вызова потоков, которая использует функциональность <see cref="Span{T}"/> для интеграции в операции. </summary>
public abstract class SpanIOContextCallbacks : IOContextCallbacks
{
    protected unsafe SpanIOContextCallbacks()
    {
        read_packet_callback = ReadPacket;
        write_packet_callback = WritePacket;
        seek_callback = Seek;
    }

    /// <summary>
    /// Entry point called from native code with the cdecl convention; exceptions must not escape
    /// into the native caller.
    /// </summary>
    private static unsafe int ReadPacket(void* opaque, byte* buf, int buf_size)
    {
        // Валидация параметров
        var callbacks = ThisFromOpaque<SpanIOContextCallbacks>(opaque);
        // A missing or disposed owner is reported to the native library as an error result of -1
        // instead of touching released state.
        if (callbacks is null || callbacks.IsDisposed)
        {
            return -1;
        }

        // Чтение пакета
        try
        {
            return callbacks.ReadPacket(new Span<byte>(buf, buf_size));
        }
        catch (Exception)
        {
            return -1;
        }
    }

    private static unsafe int WritePacket(void* opaque, byte* buf, int buf_size)
    {
        // Валидация параметров
        var callbacks = ThisFromOpaque<SpanIOContextCallbacks>(opaque);
        if (callbacks is null || callbacks.IsDisposed)
        {
            return -1;
        }

        // Запись пакета
        try
        {
            return callbacks.WritePacket(new ReadOnlySpan<byte>(buf, buf_size));
        }
        catch (Exception)
        {
            return -1;
        }
    }

    private static unsafe long Seek(void* opaque, long offset, int whence)
    {
        // Валидация параметров
        var callbacks = ThisFromOpaque<SpanIOContextCallbacks>(opaque);
        if (callbacks is null || callbacks.IsDisposed)
        {
            return -1;
        }

        try
        {
            // Валидация запрашиваемых действий
            if (whence == SEEK_LEN)
            {
                return callbacks.GetLength();
            }

            // SEEK_FORCE is a flag bit; it is masked off so the remainder maps onto SeekOrigin, and is
            // passed separately as force.
            return callbacks.Seek(offset, (SeekOrigin)(whence & ~SEEK_FORCE), (whence & SEEK_FORCE) != 0);
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>Вызывается при чтении пакетов.</summary>
    /// <param name="buffer">Буфер, в который должны быть прочитаны данные.</param>
    /// <returns>Возвращает число прочитанных байтов или <see cref="AVERROR_EOF"/>, если достигнут конец файла.</returns>
    protected virtual int ReadPacket(Span<byte> buffer) => AVERROR_EOF;

    /// <summary>Вызывается при записи пакетов.</summary>
    /// <param name="buffer">Буфер, из которого следует скопировать данные.</param>
    /// <returns>Возвращает число записанных байтов.</returns>
    protected virtual int WritePacket(ReadOnlySpan<byte> buffer) => 0;

    /// <summary>Вызывается при запросе на получение длины потока.</summary>
    /// <returns>Возвращает длину потока; в противном случае -1.</returns>
    protected virtual long GetLength() => -1;

    /// <summary>Вызывается при запросе на поиск позиции в потоке.</summary>
    /// <param name="offset">Смещение.</param>
    /// <param name="seekOrigin">Начало смещения.</param>
    /// <param name="force">Признак принудительного поиска.</param>
    /// <returns>Позицию в потоке.</returns>
    protected virtual long Seek(long offset, SeekOrigin seekOrigin, bool force) => -1;
}
